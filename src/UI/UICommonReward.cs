/*
 * Displays rewards one item at a time from a queue keyed by item id. BeginCollectReward merges new
 * entries into the queue and starts the display chain only if the queue was empty. ShowNext takes
 * one entry, fills the icon, amount and description, and starts a scale tween whose completion
 * calls ShowNext again. Once the queue is empty, ShowNext hides the panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DigitalRuby.Tween;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class UICommonReward : UIBase
{
    public Image _imgRewardAvatar;
    public Text _txtRewardNum;
    public Text _txtItemDesc;
    public GameObject _groupReward;
    public Text _txtTitle;
    private Dictionary<int, double> m_dicReward = new Dictionary<int, double>();
    /// <summary>
    /// Reused buffer for the int overload, cleared on each call.
    /// </summary>
    private Dictionary<int, double> dicRewardDouble = new Dictionary<int, double>();
    private Vector3 _rewardInitVector;
    //数字增加变化动画

    private Tween<Vector3> _uiTween;

    private static UICommonReward s_Instance;

    public SkeletonGraphic _skeeffectItemBg;

    void Awake()
    {
        s_Instance = this;
    }

    public static UICommonReward GetInstance()
    {
        return s_Instance;
    }

    void Start()
    {
        this._rewardInitVector = this._groupReward.transform.localScale;
        this._txtTitle.text = Configures.GetInfo(10114);
    }

    /// <summary>
    /// Only scale-end events tagged common_reward advance the queue.
    /// </summary>
    private void _basescaleRewardShow_EventScaleEnd(Def.eScaleEndType eType)
    {
        if (Def.eScaleEndType.common_reward != eType)
        {
            return;
        }
        ShowNext();
    }

    void Update()
    {

    }

    public void BeginCollectReward(Dictionary<int, int> dicReward)
    {
        dicRewardDouble.Clear();
        foreach (int one in dicReward.Keys)
        {
            dicRewardDouble[one] = (double)dicReward[one];
        }
        BeginCollectReward(dicRewardDouble);
    }

    public void BeginCollectReward(Dictionary<int, double> dicReward)
    {
        //必须前置设定为可见。因为这个ShowNext 里面需要可见。
        SetVisible(true);
        SetAsLastSibling();

        Debug.Log("=========BeginCollectReward:");
        // Only an empty queue starts a new display chain. Otherwise a chain is already running and
        // will reach the new entries when its current animation completes.
        bool bAutoPop = false;
        if(m_dicReward.Count == 0)
        {
            //原始为空，后续肯定要手动弹出
            bAutoPop = true;
        }
        // A repeated item id overwrites the pending amount instead of adding to it.
        foreach(int one in dicReward.Keys)
        {
            m_dicReward[one] = dicReward[one];
        }

        if(true == bAutoPop)
        {
            ShowNext();
        }
    }

    public void EndCollectReward()
    {
        //强制隐藏
        SetVisible(false, true);
        Debug.Log("=========EndCollectReward");
    }

    //动画
    private void StartScale(GameObject gameObject)
    {
        // A running tween is stopped before a new one starts, so two scale sequences do not drive
        // the group at once.
        if (this._uiTween != null && this._uiTween.State != TweenState.Stopped)
        {
            this._uiTween.Stop(TweenStopBehavior.Complete);
            Debug.Log("stop behavior.");
        }
        // Scales are multiples of the scale captured in Start. The group rises from 1.5× to 2.3×
        // in 0.3 s with cubic ease-out, settles to 2× in 0.2 s, and holds for 1 s. It then resets
        // and shows the next reward, about 1.5 s per item.
        Vector3 initVector3 = this._rewardInitVector;
        Vector3 startScale = 1.5f * initVector3;
        Vector3 peakScale = 2.3f * initVector3;
        Vector3 endScale = 2f * initVector3;

        Action<ITween<Vector3>> updateScale = (ITween<Vector3> t) =>
        {
            gameObject.transform.localScale = t.CurrentValue;
        };
        Action<ITween<Vector3>> scaleCompleted = (ITween<Vector3> t) =>
        {
            this._uiTween = null;
            gameObject.transform.localScale = initVector3;
            this.ShowNext();
            Debug.Log("animation scale completed");
        };

        this._uiTween = gameObject.Tween("itemScale", startScale, peakScale, 0.3f, TweenScaleFunctions.CubicEaseOut, updateScale, null)
            .ContinueWith<Vector3>(new Vector3Tween().Setup(peakScale, endScale, 0.2f, TweenScaleFunctions.Linear, updateScale, null))
            .ContinueWith<Vector3>(new Vector3Tween().Setup(endScale, endScale, 1f, TweenScaleFunctions.Linear, updateScale, scaleCompleted));
    }

    private void ShowNext()
    {
        // An empty queue ends collection with a forced hide.
        if ((null == m_dicReward) || m_dicReward.Count == 0)
        {
            EndCollectReward();
            return;
        }

        //背景恢复默认图片。
        this._skeeffectItemBg.AnimationState.SetAnimation(0, "bj", false);

        // Takes the first key of the dictionary and removes it, so each call consumes one entry.
        int nItemId = m_dicReward.Keys.ToList()[0];
        double nItemNum = m_dicReward[nItemId];
        m_dicReward.Remove(nItemId);

        ItemCfg cfg = Configures.item[nItemId];

        this._imgRewardAvatar.sprite = ResourceManager.GetInstance().GetItemIconSpriteById(nItemId);
        this._imgRewardAvatar.SetNativeSize();
        UIManager.GetInstance().SetImagePreferSize(_imgRewardAvatar);
        // The amount uses default double formatting, for example 'x100' or 'x2.5'.
        this._txtRewardNum.text = "x" + nItemNum;
        this._txtItemDesc.text = cfg.desc;

        //开始一波动画
        this.StartScale(this._groupReward);
    }
}
