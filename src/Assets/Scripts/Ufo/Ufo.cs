/*
 * Handles taps on the UFO and sizes and mirrors its two glow objects. On each frame with a left
 * mouse release that is not over UI, Update rebuilds a square hit area from the collider bounds.
 * It then tests the pointer's world position against that area and, on a hit, forwards the click
 * to UfoAnimaitonController.
 */
using UnityEngine;

public class Ufo : MonoBehaviour {
    
    // OBJ
    public Collider2D _collider = null;
    public SpriteRenderer _srMain = null;

    Vector2 m_vecLeftTop;
    Vector2 m_vecRightBottom;

    public GameObject _goGlow1 = null;
    public GameObject _goGlow2 = null;

    // value
    public float m_fGlow1BaseScale = 1.3f;
    public float m_fGlow2BaseScale = 1.2f;

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonUp(0) == false)
        {
            return;
        }

        if (UIManager.IsPointerOverUI())
        {
            return;
        }

        CalculateMyClickArea();

        // 检测是否点击到ufo
        if (CheckIfClickOnMe() == true)
        {
            OnClickUfo();
        }
    }

    void CalculateMyClickArea()
    {
        // The square uses the bounds width for both axes, so the collider's height is ignored.
        float fHalfSize = _collider.bounds.size.x / 2;
        m_vecLeftTop.x = _collider.bounds.center.x - fHalfSize;
        m_vecLeftTop.y = _collider.bounds.center.y + fHalfSize;
        m_vecRightBottom.x = _collider.bounds.center.x + fHalfSize;
        m_vecRightBottom.y = _collider.bounds.center.y - fHalfSize;
    }

    /// <summary>
    /// Compares only x and y of the pointer's world point with the area from CalculateMyClickArea,
    /// which must run first; points on the edges count as inside.
    /// </summary>
    public bool CheckIfClickOnMe()
    {
        // clicking where
        Vector3 vecClickPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        // within me?
        if (vecClickPos.x < m_vecLeftTop.x)
        {
            return false;
        }
        if (vecClickPos.y > m_vecLeftTop.y)
        {
            return false;
        }
        if (vecClickPos.x > m_vecRightBottom.x)
        {
            return false;
        }
        if (vecClickPos.y < m_vecRightBottom.y)
        {
            return false;
        }

        return true;
    }

    // 角色点击UFO回调
    public void OnClickUfo()
    {
        UfoAnimaitonController.GetInstance().OnClickUfo();
    }


    public float GetBoundSize()
    {
        // Width of the sprite's world-space bounds.
        return _srMain.bounds.size.x;
    }

    public void AdjustGlowScale(float fAdjustScale)
    {
        float nScaleX = m_fGlow1BaseScale * fAdjustScale;
        float nScaleY = m_fGlow1BaseScale * fAdjustScale;

        // Each axis gets the same value; for glow1, base 1.3 and factor 2 give 2.6. Assigning a
        // fresh scale drops any earlier mirroring until ReverseGlow runs again.
        Vector3 vecScale = Vector3.zero;
        vecScale.x = nScaleX;
        vecScale.y = nScaleY;
        vecScale.z = nScaleX;
        _goGlow1.transform.localScale = vecScale;

        
        nScaleX = m_fGlow1BaseScale * fAdjustScale;
        nScaleY = m_fGlow1BaseScale * fAdjustScale;
        vecScale.x = nScaleX;
        vecScale.y = nScaleY;
        vecScale.z = nScaleX;
        _goGlow2.transform.localScale = vecScale;
    }

    public void ReverseGlow(bool bPositive)
    {
        Vector3 vecScale = Vector3.zero;
        // glow1
        vecScale = _goGlow1.transform.localScale;
        // Taking the absolute value first makes the call idempotent: the sign comes only from
        // bPositive, not from the previous state.
        vecScale.x = Mathf.Abs(vecScale.x);
        if (bPositive == false)
        {
            vecScale.x = -vecScale.x;
        }
        _goGlow1.transform.localScale = vecScale;

        vecScale = _goGlow2.transform.localScale;
        vecScale.x = Mathf.Abs(vecScale.x);
        if (bPositive == false)
        {
            vecScale.x = -vecScale.x;
        }
        _goGlow2.transform.localScale = vecScale;
    }
}
