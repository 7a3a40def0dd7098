/***
 * 用于缩放科技树
 * **/
using UnityEngine;
using UnityEngine.UI;
public class UIScienceTreeScaleController : MonoBehaviour
{
    /// <summary>
    /// Bounds for the content's uniform scale.
    /// </summary>
    private readonly float MIN_SCALE = 0.28f;
    private readonly float MAX_SCALE = 1f;

    private Canvas _Canvas;

    public GameObject _objScrollView;
    public GameObject _goContent;

    /// <summary>
    /// Touches from the previous pinch frame; they are compared with the current touches to get the
    /// change in finger distance.
    /// </summary>
    Touch oldTouch1;
    Touch oldTouch2;
    float oldDis;
    float newDis;
    float scaler;

    private ScrollRect m_scrollRect;
    private void Start()
    {
        m_scrollRect = _objScrollView.transform.GetComponent<ScrollRect>();
        _Canvas = UIManager.GetInstance().GetUI( UIManager.eUIId.homepage_main).gameObject.GetComponent<Canvas>();
    }

    private void Update()
    {
		UpdateScale();
    }

	//用于缩放 input.touchCount 大于0, 所以监听手势时，只能用于触屏,不能用于鼠标事件,鼠标只是模拟的点击事件
	public void ChangeScaleWithPoint(RectTransform rt, float scaleVal,Vector2 pos)
	{
        // pos is a point in rt's local space relative to its pivot. It is turned into a fraction
        // of the rect measured from the bottom-left. The rect is then shifted by size × (pivot −
        // fraction) × scale change, which equals −pos × scale change, so the point stays put.
        // Example: width 1000, pivot 0.5, pos.x 100, scale 1→1.1 gives fraction 0.6 and a shift of
        // −10, cancelling the point's growth from 100 to 110.
        Vector2 vec2RT = rt.rect.size;
        Vector2 vec2RTpivot = rt.pivot;
        Vector3 vec3RTScale = rt.localScale;
		Vector2 vec2TouchPointPos = new Vector2(pos.x + vec2RTpivot.x * vec2RT.x, pos.y + vec2RTpivot.y * vec2RT.y);

        float newPosx = vec2TouchPointPos.x / vec2RT.x;
        float newPosy = vec2TouchPointPos.y / vec2RT.y;

        float newOffestX = vec2RT.x * (vec2RTpivot.x - newPosx) * (scaleVal - vec3RTScale.x)
			+ rt.localPosition.x;
        float newOffestY = vec2RT.y * (vec2RTpivot.y - newPosy) * (scaleVal - vec3RTScale.y) 
			+ rt.localPosition.y;
        rt.localPosition = new Vector3(newOffestX, newOffestY, rt.localPosition.z);
        rt.localScale = new Vector3(scaleVal, scaleVal, scaleVal);
		
	}

	/// <summary>
	/// With no touches scrolling is re-enabled. One touch is left to the ScrollRect. Two or more
	/// touches turn scrolling off and pinch-scale.
	/// </summary>
	public void UpdateScale()
	{
       
        // Reads UIScienceTreeMain from the same GameObject, so both components must sit together.
        if (!gameObject.GetComponent<UIScienceTreeMain>().IsVisible() ) {
            return;
        }
            if ( Input.touchCount<=0)
        {
            m_scrollRect.horizontal = true;
            m_scrollRect.vertical = true;
            return;
        }
            else if ( 1 == Input.touchCount )
        {
            return;
        }
        else
        {
            m_scrollRect.horizontal = false;
            m_scrollRect.vertical = false;
        }
        
        Touch touch1 = Input.GetTouch(0) ;
        Touch touch2 = Input.GetTouch(1);
		
        // The frame the second finger lands only records a baseline, so the distance change is
        // measured from that moment.
        if (touch2.phase == TouchPhase.Began)
        {
            oldTouch2 = touch2;
            oldTouch1 = touch1;
            return;
        }
		
        oldDis = Vector2.Distance(oldTouch1.position, oldTouch2.position);
        newDis = Vector2.Distance(touch1.position, touch2.position);

        // Turns pixel change into scale change: fingers spreading from 400 to 600 px add 0.1.
        float a = (newDis - oldDis) / 2000;

        Vector3 oldScale = _goContent.transform.localScale;
        Vector3 newScale = new Vector3(oldScale.x + a , oldScale.y + a , oldScale.z + a);
        scaler = a;

        // A step that would drop to MIN_SCALE or below is ignored, not clamped; the top is clamped
        // to MAX_SCALE. Lerp with t = 1 returns the clamped target itself.
        if (newScale.x > MIN_SCALE && newScale.y > MIN_SCALE && newScale.z > MIN_SCALE)
        {
            Vector3 Lerp1 = Vector3.Lerp(_goContent.transform.localScale, new Vector3(
            Mathf.Clamp(oldScale.x + a, MIN_SCALE, MAX_SCALE),
            Mathf.Clamp(oldScale.y + a, MIN_SCALE, MAX_SCALE),
            Mathf.Clamp(oldScale.z + a, MIN_SCALE, MAX_SCALE)), MAX_SCALE);

            var vec1 = (RectTransform)_goContent.transform;
            var vec2 = GetMidPos(touch1.position, touch2.position);
            Vector2 vecScreen;
            // The midpoint of the two fingers, converted into the content's local space through
            // the canvas camera, becomes the fixed point of the zoom.
            RectTransformUtility.ScreenPointToLocalPointInRectangle( vec1, vec2 , _Canvas.worldCamera, out vecScreen);

            ChangeScaleWithPoint((RectTransform)_goContent.transform,Lerp1.x,vecScreen);

        }


        // Stored so the next frame measures only its own change.
        oldTouch1 = touch1;//move finger and update position.
        oldTouch2 = touch2;
    }

    private Vector2 GetMidPos(Vector2 pos1 , Vector2 pos2)
    {
         return new Vector2( (pos1.x+pos2.x   )/2  , (pos1.y+pos2.y )/2);
    }
}
