/*
 * Animates a floating popup showing an icon and a formatted money value. After the caller sets
 * start position, scales, value and icon, Begin precomputes the rates and FixedUpdate runs Loop
 * every physics step. Loop raises the object with constant acceleration while it first grows from
 * the initial to the maximum scale, then fades. When alpha reaches zero, the object is handed back
 * to ResourceManager. The scale speed is computed in Begin, so scale parameters should be set
 * before calling it.
 */
using UnityEngine;

public class RichTiaoZi : MonoBehaviour {
    
    // OBJ
    public SpriteRenderer _srIcon = null;
    public TextMesh _txtValue = null;
    public TextMesh _txtValue_Shadow = null;

    // value
    public float m_fInitScale = 1.0f;
    public float m_fMaxScale = 1.3f;
    public float m_fFirstSegDis = 1.0f;
    public float m_fFirstSegTime = 0.5f;
    public float m_fSecSegDis = 1.0f;
    public float m_fSecSegTime = 0.5f;

    // temp
    static Vector3 vecTempPos = Vector3.zero;
    static Vector3 vecTempScale = Vector3.zero;
    static Color colorTemp = Color.white;

    // game value
    float m_fAlpha = 1.0f;
    Vector2 m_vecStartPos = Vector2.zero;
    int m_nStatus = 0; // 0:stop 1:first 2:second
    float m_fScaleSpeed = 0.0f;
    float m_fFadeSpeed = 0.0f;
    float m_fRaiseAccelerate = 0.0f;
    float m_fRaiseSpeed = 0.0f;

    // Use this for initialization
    void Start () {
	    	
	}
	
	// Update is called once per frame
	void Update () {

	}

    void FixedUpdate()
    {
        Loop();
    }

    public void Begin()
    {
        // set for raise
        float total_distance = m_fFirstSegDis + m_fSecSegDis;
        float total_time = m_fFirstSegTime + m_fSecSegTime;
        // Chosen so that, starting from rest, the rise covers both segment distances in both
        // segment times (d = a·t²/2); with the defaults, 2·2 / (1·1) = 4 units/s².
        m_fRaiseAccelerate = (2.0f * total_distance) / (total_time * total_time);
        m_fRaiseSpeed = 0.0f;

        // rest set
        m_nStatus = 1;
        // Growth per second needed to reach the max scale within the first segment time; the
        // defaults give (1.3 − 1) / 0.5 = 0.6. A max at or below the initial scale ends the first
        // segment after one step.
        m_fScaleSpeed = (m_fMaxScale - m_fInitScale) / m_fFirstSegTime;
        // Alpha falls from 1 to 0 over the second segment time, e.g. −2 per second for 0.5 s.
        m_fFadeSpeed = -1.0f / m_fSecSegTime;
        SetScale( m_fInitScale );
        m_fAlpha = 1.0f;
    }

    void Loop()
    {
        // pos
        vecTempPos = GetPos();
        vecTempPos.y += m_fRaiseSpeed * Time.fixedDeltaTime;
        // Only x of the start position is used; y keeps integrating from the current local
        // position, and z is pinned to −100.
        vecTempPos.x = m_vecStartPos.x;
        vecTempPos.z = -100.0f;
        m_fRaiseSpeed += m_fRaiseAccelerate * Time.fixedDeltaTime;
        SetPos(vecTempPos);

        // first seg
        if (m_nStatus == 1)
        {
            float fScale = GetScale();
            fScale += m_fScaleSpeed * Time.fixedDeltaTime;
            SetScale(fScale);

            if (fScale >= m_fMaxScale)
            {
                m_nStatus = 2;
            }
        }
        // second seg
        else if (m_nStatus == 2)
        {
            m_fAlpha += m_fFadeSpeed * Time.fixedDeltaTime;
            SetAlpha(m_fAlpha);

            if ( m_fAlpha <= 0.0f )
            {
                End();
            }
        }
    }

    public void End()
    {
        ResourceManager.s_Instance.DeleteRichTiaoZi( gameObject );
    }

    public void SetAlpha( float fAlpha )
    {
    }
    
    public void SetStartPos( Vector2 pos )
    {
        m_vecStartPos = pos;
    }

    public void SetInitScale( float fInitScale )
    {
        m_fInitScale = fInitScale;
    }

    public void SetMaxScale( float fMaxScale )
    {
        m_fMaxScale = fMaxScale;
    }

    public void SetPos(Vector3 pos)
    {
        transform.localPosition = pos;
    }

    public Vector3 GetPos()
    {
        return transform.localPosition;
    }

    public float GetScale()
    {
        return transform.localScale.x;
    }

    public void SetScale(float fScale)
    {
        vecTempScale.x = fScale;
        vecTempScale.y = fScale;
        vecTempScale.z = 1.0f;
        transform.localScale = vecTempScale;
    }

    public void SetScaleChangeParams( float fMaxScale, float fInitScale )
    {
        m_fMaxScale = fMaxScale;
        m_fInitScale = fInitScale;
    }

    public void SetValue( double nValue )
    {
        _txtValue.text = GalsaRelMath.GetFormatMoney(nValue, true);
        _txtValue_Shadow.text = _txtValue.text;
    }

    public void SetIcon( Sprite spr )
    {
        _srIcon.sprite = spr;
    }
}
