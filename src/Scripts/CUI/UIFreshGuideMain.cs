/*
 * Drives the tutorial overlay. It combines a full-screen mask whose material cuts out a circular
 * spotlight, a pointing finger, a finger group that can be parented onto a target object, and a
 * screen rectangle where clicks count as legal. Callers place the spotlight through a
 * ShowSpotLight or BeginSpotlightCircle entry point, which sets a target and a start and end
 * radius. Update then moves the radius each frame and shows the finger once the end radius is
 * reached. The guides found under _groupGuide at Start are queried to tell which guide is running
 * and whether another one blocks it.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class UIFreshGuideMain : UIBase
{
    public InputField _inputPosX = null;
    public InputField _inputPosY = null;
    public InputField _inputRadius = null;
    public UIFinger _Finger = null;
    public UIFinger _FingerLocal = null;
    public GameObject _groupLocalFinger = null;
    public GameObject _preGroupLocalFinger = null;
    public GameObject _groupArrow = null;

    public Image _imgBgMask = null;
    public Material _matBgMask = null;
    public Vector2 m_vecLegalUIClickAreaLeftTop = Vector2.zero;
    public Vector2 m_vecLegalUIClickAreaRightBottom = Vector2.zero;
    /// <summary>
    /// Horizontal shift added to spotlight x so that a screen position lines up with the square
    /// mask, which is Screen.height wide. It is set in Start.
    /// </summary>
    float m_fCirclePosOffset = 0f;
    /// <summary>
    /// Side length in pixels of the square mask, used to turn positions and radii into fractions of
    /// the mask.
    /// </summary>
    float m_fMaskSize = 0f;
    public float m_fSpotLightStartRadius = 0f;
    public float m_fSpotLightRadiusChangeTime = 0.5f;
    public float m_fSpotLightEndRadius = 0f;
    float m_fSpotLightRadiusChangeSpeed = 0f;
    /// <summary>
    /// Inverse of the homepage root's x scale, set in Start. The mask is scaled by it, and UI
    /// spotlight radii are divided by it.
    /// </summary>
    float m_fScale = 1.44f;
    bool m_bIsUI = false;
    public Vector2 m_vecThingPos = Vector2.zero;
    public Vector2 m_vecThingSize = Vector2.zero;
    bool m_bSpotLightAnimating = false;
    /// <summary>
    /// Windows to keep closed during a guide. This field holds the caller's list itself, so later
    /// changes to that list show here too.
    /// </summary>
    List<UIManager.eUIId> m_lstExclusive = new List<UIManager.eUIId>();

    /// <summary>
    /// Every UIGuideBase under _groupGuide, gathered once in Start.
    /// </summary>
    UIGuideBase[] m_aryGuides = null;
    public GameObject _groupGuide = null;
    UIGuideBase _curDoingGuide = null;

    public enum eGuideId
    {
        first_in = 0,
        energy_unlock_begin = 1,
        energy_unlock_completed = 2,
    }

    public struct sGuideInfo
    {
        public int small_step;
        public bool done;
    }

    void Start()
    {
        UIRoot uiRootMain = (UIManager.GetInstance().GetUI(UIManager.eUIId.homepage_main) as UIRoot);
        // Cancels the root's scaling: a root x scale of 0.5 gives m_fScale 2.
        m_fScale = 1f / uiRootMain.transform.localScale.x;
        // The mask is a square whose side is the screen height, for example 1920 on a 1080x1920
        // portrait screen.
        m_fMaskSize = Screen.height;

        Vector2 vecSize = Vector2.zero;
        vecSize.x = m_fMaskSize;
        vecSize.y = m_fMaskSize;
        _imgBgMask.GetComponent<RectTransform>().sizeDelta = vecSize;

        Vector3 vecScale = Vector3.zero;
        vecScale.x = m_fScale;
        vecScale.y = m_fScale;
        vecScale.z = 1f;
        _imgBgMask.transform.localScale = vecScale;

        // Centres the screen inside the wider square: (1920 - 1080) * 0.5 = 420 pixels in the
        // example above.
        m_fCirclePosOffset = (m_fMaskSize - Screen.width) * 0.5f;
        m_fSpotLightRadiusChangeSpeed = 1f / m_fSpotLightRadiusChangeTime;

        _matBgMask.SetFloat("_Radius", 1000f);

        _Finger.SetVisible(false, false);

        // Passing true also collects guides on inactive children, so guides that start hidden are
        // still tracked.
        m_aryGuides = _groupGuide.GetComponentsInChildren<UIGuideBase>(true);
    }

    //指明当前正在做的 UIGuideBase
    public void SetCurDoing(UIGuideBase uiGuide)
    {
        // Passing the guide that is already current does not end it. Only a different guide forces
        // EndDoing on the previous one.
        if (_curDoingGuide != null &&  _curDoingGuide != uiGuide)
        {
            //强制结束上一个
            _curDoingGuide.EndDoing();
        }
        _curDoingGuide = uiGuide;
    }

    private void Update()
    {

        SpotlightCircleLoop();
    }


    //做引导的时候, 要求暂时关掉的窗口
    public void SetPopWindowExclusive(ref List<UIManager.eUIId> lstExclusive)
    {
        m_lstExclusive = lstExclusive;
    }

    public void SetLegalClickArea(Vector3 vecLeftTop, Vector3 vecRightBottom)
    {
        m_vecLegalUIClickAreaLeftTop = vecLeftTop;
        m_vecLegalUIClickAreaRightBottom = vecRightBottom;
    }

    /// <summary>
    /// Tests Input.mousePosition in screen pixels, where y grows upward, so the left-top corner has
    /// the larger y. Edges count as inside: with left-top (400,850) and right-bottom (600,750), the
    /// point (400,800) passes and (399,800) fails.
    /// </summary>
    public bool CheckIfMouseInLegalUIClickArea()
    {
        Vector3 vecMousePos = Input.mousePosition;
        if (vecMousePos.x < m_vecLegalUIClickAreaLeftTop.x)
        {
            return false;
        }
        if (vecMousePos.y > m_vecLegalUIClickAreaLeftTop.y)
        {
            return false;
        }
        if (vecMousePos.x > m_vecLegalUIClickAreaRightBottom.x)
        {
            return false;
        }
        if (vecMousePos.y < m_vecLegalUIClickAreaRightBottom.y)
        {
            return false;
        }
        return true;
    }

    public void ShowSpotLightBetweenTwoThings(Vector3 pos1, Vector3 pos2, float fScale, bool bIsUI = false)
    {
        m_vecThingPos = Camera.main.WorldToScreenPoint((pos1 + pos2) * 0.5f);
        pos1 = Camera.main.WorldToScreenPoint(pos1);
        pos2 = Camera.main.WorldToScreenPoint(pos2);
        // The end radius is 70% of the on-screen distance and the start radius is four times that,
        // so the circle closes in. Points 200 pixels apart give an end of 140 and a start of 560.
        m_fSpotLightEndRadius = Vector2.Distance(pos1, pos2) * 0.7f;
        m_fSpotLightStartRadius = m_fSpotLightEndRadius * 4f;
        BeginSpotlightCircle(bIsUI);
    }

    public void ShowSpotLightOnLot(Lot lot)
    {
        Vector3 vecTmp = Vector3.zero;

        // The centre is the lot's bound centre on screen. The radius is the screen x distance to a
        // point one full bound width to its left.
        m_vecThingPos = lot.GetBoundCenter();
        m_vecThingPos = Camera.main.WorldToScreenPoint(m_vecThingPos);
        
        vecTmp = lot.GetBoundCenter();
        vecTmp.x -= lot.GetBoundSize().x;
        vecTmp = Camera.main.WorldToScreenPoint(vecTmp);

        m_fSpotLightEndRadius = m_vecThingPos.x - vecTmp.x;

        m_fSpotLightStartRadius = m_fSpotLightEndRadius * 4f;
        BeginSpotlightCircle();
    }

    /// <summary>
    /// Converts pixel values to fractions of the mask side and writes them to the material. For a
    /// UI target the radius is also divided by m_fScale; for other targets the divide and multiply
    /// cancel. With mask 1920, scale 2 and radius 480, a UI target gives 0.125 and a non-UI target
    /// gives 0.25.
    /// </summary>
    public void UpdateSpotlightCircle(float posX, float posY, float fRadius)
    {
        posX += m_fCirclePosOffset;
        float fX = posX / m_fMaskSize;
        float fY = posY / m_fMaskSize;
        float fR = fRadius / m_fMaskSize / m_fScale;

        if (!m_bIsUI)
        {
            fR *= m_fScale;
        }

        _matBgMask.SetFloat("_X", fX);
        _matBgMask.SetFloat("_Y", fY);
        _matBgMask.SetFloat("_Radius", fR);
    }

    public void HideBgMask()
    {
        // A 10000-pixel radius makes the circle far larger than the whole mask.
        UpdateSpotlightCircle(0f, 0f, 10000f);
    }


    public void ClearSpotLightCircle()
    {
        UpdateSpotlightCircle(0f, 0f, 0f);
    }

    /// <summary>
    /// Resets the bound target and big step, so the next composite BeginSpotlightCircle call is not
    /// skipped as a repeat.
    /// </summary>
    public void ClearBoundObj()
    {
        m_Go = null;
        m_nBigStep = 0;
    }


    /// <summary>
    /// 组合动画
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="fStartRadius"></param>
    /// <param name="fEndRadius"></param>
    /// <param name="vecFingerStartPos"></param>
    /// <param name="vecFingerEndPos"></param>
    public void BeginSpotlightCircle(Vector3 pos, float fStartRadius, float fEndRadius, int nBigStep, GameObject go, int nFingerStatus = 1, Vector2 vecFingerStartPos = default(Vector2), Vector2 vecFingerEndPos = default(Vector2))
    {
        // Position and radii are stored before the repeat check. A repeated call with the same
        // object and big step therefore updates the target and radii without restarting the
        // animation or the finger.
        m_vecThingPos = pos;
        m_fSpotLightStartRadius = fStartRadius;
        m_fSpotLightEndRadius = fEndRadius;

        // m_Go uses Unity's object test, so a destroyed object never counts as a repeat.
        if (m_Go && m_Go == go && m_nBigStep == nBigStep)
        {
            return;
        }

        SetAsLastSibling();

        m_Go = go;
        m_nBigStep = nBigStep;

        BeginSpotlightCircle(true);

        // Finger status 1 or 3 clicks on the spotlight centre, and 2 slides from vecFingerStartPos
        // to vecFingerEndPos. Any other value shows no finger. SpotlightCircleLoop keeps the
        // finger hidden until the radius animation ends.
        if (nFingerStatus == 1 || nFingerStatus == 3)
        {
            ShowFinger(nFingerStatus, m_vecThingPos, vecFingerEndPos);
        }
        else if(nFingerStatus == 2)
        {
            ShowFinger(nFingerStatus, vecFingerStartPos, vecFingerEndPos);
        }
    }

    public void SetFingerVisible(bool bVisible)
    {
        _Finger.SetVisible(bVisible, false);
    }

    public void SetLocalFingerVisible(bool bVisible)
    {
        GetGroupLocalFinger().SetActive(bVisible);
    }

    public void ShowFinger(int nFingerStatus, Vector2 vecFingerStartPos, Vector2 vecFingerEndPos)
    {
        SetAsLastSibling();
        // Only one finger shows at a time: the local finger is hidden whenever the global one is
        // used.
        SetLocalFingerVisible(false);

        if (nFingerStatus == 1 || nFingerStatus == 3)
        {
            // Statuses 1 and 3 share the click path and differ only in the type passed to SetType.
            _Finger.SetType(nFingerStatus);
            _Finger.BeginClick();
            _Finger.SetPos(vecFingerStartPos);
        }
        else if(nFingerStatus == 2)
        {
            _Finger.BeginMoveBetweenTwoPoints(vecFingerStartPos, vecFingerEndPos);
        }
    }

    public void BeginSpotlightCircle(bool bIsUI = true)
    {
        // Starts from an empty circle, so the previous spotlight is gone before the new one
        // animates.
        ClearSpotLightCircle();

        m_bIsUI = bIsUI;

        // Signed rate that reaches the end radius in m_fSpotLightRadiusChangeTime seconds. With
        // start 560, end 140 and 0.5 s, it is -840 pixels per second.
        m_fSpotLightRadiusChangeSpeed = (m_fSpotLightEndRadius - m_fSpotLightStartRadius) / m_fSpotLightRadiusChangeTime;
        m_fRadius = m_fSpotLightStartRadius;
        m_bSpotLightAnimating = true;
    }

    /// <summary>
    /// Current animated radius in pixels, moved by SpotlightCircleLoop from the start radius toward
    /// the end radius.
    /// </summary>
    float m_fRadius = 0f;

    void SpotlightCircleLoop()
    {
        if (!m_bSpotLightAnimating)
        {
            return;
        }

        // While a loading, level-unlock or dialog window is visible, the circle is cleared and the
        // finger hidden. The radius does not advance meanwhile, so the animation resumes after
        // those windows close.
        if (IfPauseSpotlightCircleLoop())
        {
            ClearSpotLightCircle();
            _Finger.SetVisible(false, false);
            return;
        }

        _Finger.SetVisible(false, false);
        m_fRadius += Time.deltaTime * m_fSpotLightRadiusChangeSpeed;
        UpdateSpotlightCircle(m_vecThingPos.x, m_vecThingPos.y, m_fRadius);

        // When start is above end, the loop stops on the first frame the radius is at or below the
        // end. That frame's radius may overshoot by one step and stays drawn as is; equal radii
        // stop on the first frame.
        if (m_fRadius <= m_fSpotLightEndRadius)
        {
            EndSpotlightCircle();
        }

    }

    public void Test_UpdateSpotLightCircle(float fRadius)
    {
        UpdateSpotlightCircle(m_vecThingPos.x, m_vecThingPos.y, fRadius);
    }

    //让 spotlight 停下来需要满足某些条件--------
    bool IfPauseSpotlightCircleLoop()
    {
        // Each window is checked only if it exists and is visible, and any one of the three is
        // enough to pause.
        UILoading loading = UIManager.GetInstance().GetUI(UIManager.eUIId.loading_main) as UILoading;
        if (loading && loading.IsVisible())
        {
            return true;
        }

        UIUnlockNewLevel uiUnlock = UIManager.GetInstance().GetUI(UIManager.eUIId.unlock_new_level) as UIUnlockNewLevel;
        if (uiUnlock && uiUnlock.IsVisible())
        {
            return true;
        }

        UIDialogMain uiDialog = UIManager.GetInstance().GetUI(UIManager.eUIId.dialog_main) as UIDialogMain;
        if (uiDialog && uiDialog.IsVisible())
        {
            return true;
        }

        return false;
    }

    void EndSpotlightCircle()
    {
        // Clearing the flag also stops SpotlightCircleLoop from hiding the finger again.
        m_bSpotLightAnimating = false;
        _Finger.SetVisible(true, false);
    }

    public void SetBgMaskEnable(bool bEnabled)
    {
        _imgBgMask.gameObject.SetActive(bEnabled);
    }

    /// <summary>
    /// Stores the target's on-screen rectangle as the legal click area and returns its centre and
    /// size through the ref parameters. Size is sizeDelta times local scale, and the position is
    /// projected to the screen only when bAlreadyScreenPos is false. Centre (500,800) with size
    /// (200,100) gives left-top (400,850) and right-bottom (600,750).
    /// </summary>
    public void CalculateUILegalClickArea(GameObject go, ref Vector2 vecPos, ref Vector2 vecSize, bool bAlreadyScreenPos = true)
    {
        m_vecThingSize.x = go.GetComponent<RectTransform>().sizeDelta.x * go.transform.localScale.x;
        m_vecThingSize.y = go.GetComponent<RectTransform>().sizeDelta.y * go.transform.localScale.y;
        vecSize = m_vecThingSize;

        m_vecThingPos = go.GetComponent<RectTransform>().position;
        if (!bAlreadyScreenPos)
        {
            m_vecThingPos = Camera.main.WorldToScreenPoint(m_vecThingPos);
        }

        vecPos = m_vecThingPos;
        m_vecLegalUIClickAreaLeftTop.x = m_vecThingPos.x - m_vecThingSize.x * 0.5f;
        m_vecLegalUIClickAreaLeftTop.y = m_vecThingPos.y + m_vecThingSize.y * 0.5f;
        m_vecLegalUIClickAreaRightBottom.x = m_vecThingPos.x + m_vecThingSize.x * 0.5f;
        m_vecLegalUIClickAreaRightBottom.y = m_vecThingPos.y - m_vecThingSize.y * 0.5f;
    }

    //将本地手指放置在 obj 下--------
    GameObject m_Go = null;
    /// <summary>
    /// Together with m_Go, identifies the current composite spotlight target so that repeated calls
    /// are skipped. ClearBoundObj and ClearAll reset both.
    /// </summary>
    int m_nBigStep = 0;
    /// <summary>
    /// Hides the global finger and parents the local finger group onto obj at its local origin, so
    /// the group follows obj. Its scale is 1 divided by obj's x scale (0.5 under a scale of 2), so
    /// the finger keeps its size. Only m_Go is updated here, not m_nBigStep.
    /// </summary>
    public void PutLocalFingerOn(GameObject obj)
    {
        SetFingerVisible(false);

        m_Go = obj;

        SetLocalFingerVisible(true);

        GetGroupLocalFinger().transform.SetParent(obj.transform);

        Vector3 vecPos = Vector3.zero;
        GetGroupLocalFinger().transform.localPosition = vecPos;

        Vector3 vecScale = Vector3.zero;
        vecScale.x = 1f;
        vecScale.y = 1f;
        vecScale.z = 1f;
        vecScale /= obj.transform.localScale.x;
        GetGroupLocalFinger().transform.localScale = vecScale;
    }

    /// <summary>
    /// Creates the group from _preGroupLocalFinger on the first call and reuses it afterwards.
    /// Every local-finger method in this class goes through here.
    /// </summary>
    public GameObject GetGroupLocalFinger()
    {
        if (_groupLocalFinger == null)
        {
            _groupLocalFinger = Instantiate(_preGroupLocalFinger);
        }

        return _groupLocalFinger;
    }

    public void RecycleLocalFiinger()
    {
        // Moves the group back under _containerUI, detaching it from the object it was put on.
        GetGroupLocalFinger().transform.SetParent(_containerUI.transform);
    }

    public void ClearAll()
    {
        m_bSpotLightAnimating = false;
        SetBgMaskEnable(false);
        _Finger.SetVisible(false, false);
        GetGroupLocalFinger().SetActive(false);
        m_Go = null;
        m_nBigStep = 0;
    }

    /// <summary>
    /// The first non-null guide with a matching id decides the result; later guides with that id
    /// are not checked.
    /// </summary>
    public bool IsDoing(Def.eGuideId eId)
    {
        for (int i = 0; i < m_aryGuides.Length; i++)
        {
            UIGuideBase guide = m_aryGuides[i];
            if (guide == null)
            {
                continue;
            }

            if (guide.m_eGuidId == eId)
            {
                if (guide.IsDoing())
                {
                    return true;
                }
                return false;
            }
        }

        return false;
    }

    //当正在做 guide 的时候, 有时候要阻断其他 guide 的行为------------
    public bool CheckIfOtherGuideDoing(UIGuideBase guideMe)
    {
        UIGuideBase guide = null;
        for (int i = 0; i < m_aryGuides.Length; i++)
        {
            guide = m_aryGuides[i];
            if (guideMe == guide)
            {
                continue;
            }

            // A forced guide is blocked only by other forced guides that are running. A non-forced
            // guide is blocked by any other running guide.
            if (guide.m_bForce || !guideMe.m_bForce)
            {
                if (guide.IsDoing())
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// True when any non-null guide reports that it is running.
    /// </summary>
    public bool CheckIsGuideDoing()
    {
        for (int i = 0; i < m_aryGuides.Length; i++)
        {
            UIGuideBase guide = m_aryGuides[i];
            if (guide == null)
            {
                continue;
            }

            if (guide.IsDoing())
            {
                return true;
            }
        }

        return false;
    }
}
