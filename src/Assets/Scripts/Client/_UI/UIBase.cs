/*
 * Base for screen panels: it tracks visibility, puts a shown panel on top of its siblings and a
 * hidden one at the bottom, and reports pop-up windows to UIManager's visible list. It also holds
 * layout offsets shared by all panels for notched phones, set in Start through MatchDiffPhone and
 * used to pin groups to the screen's top or bottom edge, and it plays a short scale tween on open.
 */
using System;
using DigitalRuby.Tween;
using UnityEngine;
using UnityEngine.UI;

public class UIBase : MonoBehaviour
{
    /// <summary>
    /// Starts true, so a panel counts as visible until SetVisible changes it.
    /// </summary>
    private     bool                                    m_bVisible                  = true;
    private     bool                                    m_bLoaded                   = false;
    private     Tween<Vector3>                          _uiTween;
    public      GameObject                              _containerUI;
    private     UIManager.eUIId                         m_eId;

    /// <summary>
    /// Portrait design resolution that GetHeightRatio compares the real screen against.
    /// </summary>
    public static float ScreenDesignHeight = 1920;
    public static float ScreenDesignWidth = 1080;

    /// <summary>
    /// Static and shared by every panel; any panel's Start may set them for all.
    /// </summary>
    public static float _topOffsetY = 0.0f;
    public static float _bottomOffsetY = 0.0f;

    public void SetId(UIManager.eUIId eId)
    {
        m_eId = eId;
    }

    public UIManager.eUIId GetId()
    {
        return m_eId;
    }
    // Start is called before the first frame update
    void Start()
    {
        MatchDiffPhone();
        m_bLoaded = true;
    }

    public bool IsLoaded()
    {
        return m_bLoaded;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public GameObject GetContainerUI()
    {
        return _containerUI;
    }

    public void SetSiblingIndex(int nOrder)
    {
        transform.SetSiblingIndex(nOrder);
    }
    public void SetAsLastSibling()
    {
        transform.SetAsLastSibling();
    }
    public void SetAsFirstSibling()
    {
        transform.SetAsFirstSibling();
    }

    public bool IsVisible()
    {
        return m_bVisible;
    }

    public void Open()
    {
        SetVisible(true);
        SetAsLastSibling();
    }

    public void Close()
    {
        SetVisible(false, true);
    }

    public void SetVisible(bool bVisible, bool bJustUI = false)
    {
        m_bVisible = bVisible;

        // With bJustUI, hiding only turns off the container and leaves this object active, while
        // showing also activates the object.
        if (bJustUI)
        {
            if (_containerUI)
            {
                _containerUI.SetActive(bVisible);
            }

            if (bVisible)
            {
                gameObject.SetActive(bVisible);
            }
        }
        else
        {
            if (_containerUI)
            {
                _containerUI.SetActive(bVisible);
            }
            gameObject.SetActive(bVisible);
        }
        // Sibling order sets drawing order: the last sibling draws on top.
        if (bVisible)
        {
            SetAsLastSibling();

            if (UIManager.GetInstance().IsPopWindow(GetId()))
            {
                UIManager.GetInstance().AddToCurVisiblePopWindowList(GetId());
            }
        }
        else
        {
            SetAsFirstSibling();

            if (UIManager.GetInstance().IsPopWindow(GetId()))
            {
                UIManager.GetInstance().RemoveFromCurVisiblePopWindowList(GetId());
            }
        }
    }

    public void ShowOpenAnimaiton(GameObject gameObject)
    {
        // A call while the tween is running jumps it to its end and returns instead of restarting.
        if (_uiTween != null && _uiTween.State != TweenState.Stopped)
        {
            _uiTween.Stop(TweenStopBehavior.Complete);
            Debug.Log("stop behavior.");
            return;
        }

        Vector3 initScale = gameObject.transform.localScale;
        // Scales from 90% up to 108% in 0.1 s, then back to the start scale in 0.06 s.
        Vector3 startValue = 0.9f * initScale;
        Vector3 halfValue = 1.08f * initScale;
        Vector3 endValue = initScale;

        System.Action<ITween<Vector3>> func = (t) =>
        {
            gameObject.transform.localScale = t.CurrentValue;
        };

        System.Action<ITween<Vector3>> completion = (t) =>
        {
            // On completion the scale is set to (1,1,1), whatever the starting scale was.
            gameObject.transform.localScale = new Vector3(1, 1, 1);
            _uiTween = null;
            Debug.Log("animation scale completed");
        };
        _uiTween = gameObject.Tween("uiScale", startValue, halfValue, 0.1f, TweenScaleFunctions.CubicEaseOut, func)
            .ContinueWith(new Vector3Tween().Setup(halfValue, endValue, 0.06f, TweenScaleFunctions.Linear, func, completion));
    }

    /// <summary>
    /// 通过判断是否IphoneX型号来处理各横竖屏界面适配
    /// </summary>
    public void MatchDiffPhone()
    {
        if (UIManager.GetInstance().CheckIPhoneX())
        {
            _topOffsetY = 88.0f;
            _bottomOffsetY = 50.0f;
        }
    }

    public void MatchScreenTop(GameObject @object, float offsetY = 0.0f)
    {
        Vector3 objectPos = @object.transform.position;
        // Screen-space y measured from the bottom: a 2436 px tall screen with a top offset of 88
        // places the object at y = 2348.
        objectPos.y = Screen.height - _topOffsetY - offsetY;
        @object.transform.position = objectPos;
    }

    public void MatchScreenBottom(GameObject @object, float offsetY = 0.0f)
    {
        Vector3 objectPos = @object.transform.position;
        objectPos.y = _bottomOffsetY + offsetY;
        @object.transform.position = objectPos;
    }

    public float GetHeightRatio()
    {
        // Screen aspect relative to 1080x1920: a 1125x2436 screen gives 2436*1080/(1125*1920) =
        // 1.218.
        return Screen.height * ScreenDesignWidth / (Screen.width * ScreenDesignHeight);
    }

    public float GetDesignMatchHeight()
    {
        // Usable design height after both offsets: 1.218 * 1920 - (88 + 50) = 2200.6.
        return GetHeightRatio() * ScreenDesignHeight - (_topOffsetY + _bottomOffsetY);
    }

    public bool IsLastSibling()
    {
        // Requires a parent transform.
        return transform.GetSiblingIndex() == transform.parent.childCount - 1;
    }
}
