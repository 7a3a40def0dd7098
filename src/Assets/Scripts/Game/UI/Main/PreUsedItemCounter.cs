/*
 * Shows one timed item that is in effect. A caller sets the item's runtime info and its config,
 * then calls UpdateTxtDuration or UpdateProgressBar to show the time left. Time left is the item's
 * end time minus Main.GetSystemTime(), floored at zero. The pointer handlers do nothing, and Start
 * and Update only defer to the base counter.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PreUsedItemCounter : PreItemCounterBase, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    public Text _txtDuration;
    public Image _txtForever;
    public Text _txtName;
    public GameObject _containerStatus;
    public UIProgressBar _progressBar;

    /// <summary>
    /// Threshold of 172,800,000, compared against the seconds left in UpdateTxtDuration; above it
    /// the forever image is shown instead of a countdown.
    /// </summary>
    private int BIG_TIME_VALUE = 2 * 24 * 60 * 60 * 1000;
    StoreCfg _cfg;
    ItemCfg _itemCfg;

    // Use this for initialization
    public new void Start()
    {
        base.Start();
    }

    public new void Update()
    {
        base.Update();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
    }

    public void OnPointerUp(PointerEventData eventData)
    {
    }

    public void OnPointerExit(PointerEventData eventData)
    {
    }

    public void SetItemCfg(ItemCfg cfg)
    {
        _itemCfg = cfg;
    }

    public override void SetItemInfo(ItemInfo info)
    {
        _itemInfo = info;
    }

    public void SetTxtName(string text)
    {
        _txtName.text = text;

    }

    public void UpdateTxtDuration()
    {
        System.TimeSpan ts = _itemInfo.GetEndTime() - Main.GetSystemTime();
        double seconds = ts.TotalSeconds;
        if (seconds<0)
        {
            seconds = 0;
        }

        _txtDuration.text = "";

        if (seconds>BIG_TIME_VALUE)
        {
            _txtForever.gameObject.SetActive(true);
            return;
        }
        
        _txtDuration.text = GalsaRelMath.FormatTime((int)seconds);
    }

    public void UpdateProgressBar()
    {
        System.TimeSpan ts = _itemInfo.GetEndTime() - Main.GetSystemTime();
        double seconds = ts.TotalSeconds;
        if (seconds < 0)
        {
            seconds = 0;
        }

        // Share of the effect time left: 30 seconds left of an effectTime of 120 gives 0.25.
        // SetItemCfg must have been called first, since _itemCfg supplies the divisor.
        float percent = (float)seconds / (float)_itemCfg.effectTime;        
        _progressBar.SetPercent(percent);
        _progressBar.SetTextContent(GalsaRelMath.FormatTime((int)seconds));
 
    }

    public UIProgressBar GetProgressBar()
    {
        return _progressBar;
    }

}
