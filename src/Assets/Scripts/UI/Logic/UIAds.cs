/*
 * Drives a timed loading bar. BeginProgress shows the panel on top and starts the clock,
 * FixedUpdate advances it by the fixed time step, and SetPercent fills the bar and slides a flag
 * image to the matching x position. The panel hides itself once elapsed time reaches the total.
 * The static instance is whichever one ran Awake last.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILoading : UIBase
{
    public static UILoading s_Instance;
    public GameObject _progressBar;
    public Image _imgProgressBar;
    public Image _imgFlag;

    /// <summary>
    /// Bar size from its RectTransform; only x is used, as the width that flag positions scale
    /// against.
    /// </summary>
    Vector3 _imgWidth;
    Vector3 _imgInitPos;
    private float m_fTotalTime;
    private float m_fCurTime;
    private bool m_bProgressing;
    // Start is called before the first frame update

    private void Awake()
    {
        s_Instance = this;
    }
    void Start()
    {
        _imgWidth = _progressBar.GetComponent<RectTransform>().sizeDelta;
        _imgInitPos = _imgFlag.transform.localPosition;
        // The flag's start x is forced to 0 so a percent maps straight to an offset: at 0.5 on a
        // 600-wide bar the flag sits at x = 300.
        _imgInitPos.x = 0;
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Fixed updates make the progress rate independent of frame rate.
    /// </summary>
    private void FixedUpdate()
    {
        Progressing();
    }

    public void BeginProgress(float fTotalTime)
    {
        // The panel is shown and moved to the end of its siblings so it draws above them.
        SetVisible(true, false);
        SetAsLastSibling();
        m_bProgressing = true;
        m_fTotalTime = fTotalTime;
        m_fCurTime = 0;
        _imgFlag.transform.localPosition = _imgInitPos;
    }

    private void Progressing()
    {
        if (m_bProgressing == false)
        {
            return;
        }
        // The percent is applied before time advances, so the first tick shows 0 and the panel
        // hides before 1 is drawn: with a 1 s total and a 0.02 s step, the last value shown is
        // about 0.98.
        float fPercent = m_fCurTime / m_fTotalTime;
        SetPercent(fPercent);
        m_fCurTime += Time.fixedDeltaTime;
        if (m_fCurTime >= m_fTotalTime)
        {
            EndProgress();
        }
    }

    private void EndProgress()
    {
        m_bProgressing = false;
        SetVisible(false, true);
    }

    public void SetPercent(float fPercent)
    {
        _imgProgressBar.fillAmount = fPercent;
        Vector3 v3Pos = _imgInitPos;
        v3Pos.x = _imgWidth.x * fPercent;
        _imgFlag.transform.localPosition = v3Pos;
    }
}
