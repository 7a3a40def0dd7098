/*
 * Steps through m_aryFrameSprites each Update, showing one sprite every m_fFrameInterval seconds
 * on either a UI Image or a SpriteRenderer. A pass ends when the index runs off the array. EndPlay
 * then either restarts, possibly after waiting m_fLoopInterval via LoopIntervalWaiting, or hides
 * the target. With m_bReverse, each pass flips direction, so looping plays back and forth.
 */
using UnityEngine;
using UnityEngine.UI;

public class CFrameAnimationEffect : MonoBehaviour {
    public Sprite[] m_aryFrameSprites;

    public Image _imgMain;

    public SpriteRenderer _sprMain;

    public bool m_bUI = true;
    public float m_fFrameInterval;

    private float m_fTimeCount;

    /// <summary>
    /// True means the next pass runs forward. EndPlay flips it after every pass, but it is only
    /// read when m_bReverse is set.
    /// </summary>
    private bool m_bCurDir = true;

    private bool m_bPlaying;

    private int m_nFrameIndex;

    public bool m_bLoop;

    public bool m_bReverse;

    public float m_fLoopInterval;

    private bool m_bWaiting;

    private float m_fWaitingTimeCount;

    public bool m_bPlayAuto;

    private int m_nLoopTimes;

    public bool m_bHideWhenEnd = true;

    public bool m_bDestroyWhenEnd = false;

    private int m_nId = 0;

	// Use this for initialization
	void Start ()
	{
	    if (m_bPlayAuto)
	    {
	        this.BeginPlay(m_bLoop);
	    }
	}

    public void SetId(int nId)
    {
        m_nId = nId;
    }

    // Update is called once per frame
    void Update () {
        Playing();
        LoopIntervalWaiting();
    }

    /// <summary>
    /// m_bUI picks whether _imgMain or _sprMain is used; only the picked one is touched.
    /// </summary>
    public void SetVisible(bool bVisible)
    {
        if (m_bUI)
        {
            this._imgMain.gameObject.SetActive(bVisible);
        }
        else
        {
            this._sprMain.gameObject.SetActive(bVisible);
        }
    }

    /// <summary>
    /// Unlike SetFrameAnimationEffect, which tints both targets, this tints only the sprite
    /// renderer.
    /// </summary>
    public void SetColor(Color Color)
    {
        
        if (_sprMain != null)
        {
            this._sprMain.color = Color;
        }
    }

    public void SetSprite(Sprite sprite)
    {
        if (m_bUI)
        {
            this._imgMain.sprite = sprite;
        }
        else
        {
            this._sprMain.sprite = sprite;
        }
    }

    public void SetFrameInterval(float fFrameInterval)
    {
        m_fFrameInterval = fFrameInterval;
    }

    public void SetFrameAnimationEffect(Color color)
    {
        if (_imgMain != null)
        {
            this._imgMain.color = color;
        }
        if (_sprMain != null)
        {
            this._sprMain.color = color;
        }
    }

    public void SetReverse(bool bReverse)
    {
        m_bReverse = bReverse;
    }

    public void BeginPlay(bool bLoop, float fLoopInterval = 0, bool bDestroyWhenEnd = false)
    {
        SetVisible(true);
        m_bLoop = bLoop;
        m_nFrameIndex = 0;
        if (m_bReverse)
        {
            if (!m_bCurDir)
            {
                m_nFrameIndex = GetTotalFrameCount() - 1;
            }
        }
        m_bPlaying = true;
        m_fTimeCount = 0;
        // Presetting the timer to a full interval lets the Playing call below show the first frame
        // at once instead of after one interval.
        m_fTimeCount = m_fFrameInterval;
        Playing();
    }

    int GetTotalFrameCount()
    {
        return m_aryFrameSprites.Length;
    }

    public int GetLoopTimes()
    {
        return m_nLoopTimes;
    }

    public void SetLoopTimes(int val)
    {
        m_nLoopTimes = val;
    }

    /// <summary>
    /// With m_bReverse and looping, the flip gives a back-and-forth cycle: 4 frames play 0,1,2,3
    /// then 3,2,1,0.
    /// </summary>
    public void EndPlay()
    {
        m_bCurDir = !m_bCurDir;

        m_bPlaying = false;
        if (m_bLoop)
        {
            if (m_fLoopInterval > 0)
            {
                BeginLoopInterval();
            }
            else
            {
                this.BeginPlay(true);
            }
        }
        else
        {
            if (m_bHideWhenEnd)
            {
                this.SetVisible(false);
            }
        }
    }

    public bool isEnd()
    {
        if (m_bPlaying)
        {
            return false;
        }
        return true;
    }

    void BeginLoopInterval()
    {
        m_bWaiting = true;
        m_fWaitingTimeCount = 0;
    }

    void LoopIntervalWaiting()
    {
        if (!m_bWaiting)
        {
            return;
        }
        m_fWaitingTimeCount += Time.deltaTime;
        if (m_fWaitingTimeCount < m_fLoopInterval)
        {
            return;
        }
        m_fWaitingTimeCount = 0;
        EndLoopInterval();
    }

    void EndLoopInterval()
    {
        m_bWaiting = false;
        BeginPlay(true, m_fLoopInterval);
    }

    void Playing()
    {
        if (!m_bPlaying)
        {
            return;
        }

        // The end is checked before the timer, so a pass finishes on the Update after its last
        // sprite is set. A forward pass ends when the index reaches the array length; a backward
        // pass ends when it drops below zero.
        bool bEnd = false;
        if (m_bReverse)
        {
            if (!m_bCurDir)
            {
                if (m_nFrameIndex < 0)
                {
                    bEnd = true;
                }
            }
            else if (m_nFrameIndex >= m_aryFrameSprites.Length)
            {
                bEnd = true;
            }
        }
        else
        {
            if (m_nFrameIndex >= m_aryFrameSprites.Length)
            {
                bEnd = true;
            }
        }
        
        if (bEnd)
        {
            // Counts finished passes; BeginPlay never resets it.
            ++m_nLoopTimes;
            EndPlay();
            return;
        }
        m_fTimeCount += Time.deltaTime;
        if (m_fTimeCount < m_fFrameInterval)
        {
            return;
        }
        m_fTimeCount = 0;
        SetSprite(m_aryFrameSprites[m_nFrameIndex]);

        if (m_bReverse)
        {
            if (!m_bCurDir)
            {
                --m_nFrameIndex;
                return;
            }
        }
        
        ++m_nFrameIndex;
    }

    void SetFrame(int nFrameIndex)
    {
        SetSprite(m_aryFrameSprites[nFrameIndex]);
    }
}
