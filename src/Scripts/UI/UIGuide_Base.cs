/*
 * Holds shared state and lifecycle for the tutorial guides, which are MonoBehaviours that
 * subclasses poll every frame. Progress is a per-guide big step persisted through the user model
 * under m_eGuidId. It is loaded in Start and written back by ChangeBigStep, StepToNext and
 * EndGuide, where -1 marks a finished guide. IsDone combines that step with a runtime status (0
 * idle, 1 showing, 2 done), and DoNotShowThisGuide adds checks on the shared UIFreshGuideMain
 * overlay and on open pop-ups. Subclasses call base.Update so the overlay is fetched before they
 * use it, and FocusOnObj turns a target object into a spotlight on that overlay.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class UIGuideBase : MonoBehaviour
{
	Vector2 vecPos = Vector2.zero;
	Vector2 vecSize = Vector2.zero;

	protected Dictionary<int, int> m_dicInited = new Dictionary<int, int>();

	/// <summary>
	/// 强制性的引导, 即顶层引导
	/// </summary>
	public bool m_bForce;

    /// <summary>
    /// 完成本引导的阶段数
    /// </summary>
    public int m_nEndStep = 1;

    /// <summary>
    /// 与本引导互斥的窗口
    /// </summary>
    public UIManager.eUIId[] m_aryExclusive;

	/// <summary>
	/// Matches the -1 that EndGuide stores and IsDone tests for.
	/// </summary>
	public const int END_VALUE = -1;

	/// <summary>
	/// 本引导独特的id
	/// </summary>
	public Def.eGuideId m_eGuidId;

	/// <summary>
	/// 是否循环周期提示本引导
	/// </summary>
	public bool m_bLoop;

	/// <summary>
	/// 是否显示整体的黑幕
	/// </summary>
	public bool m_bBlackMask;

	/// <summary>
	/// 大阶段
	/// 每个阶段由一个引导组成
	/// </summary>
	protected int m_nBigStep;

	/// <summary>
	/// 小阶段
	/// 小阶段为本引导的详细环节
	/// </summary>
	protected int m_nSmallStep;

	/// <summary>
	/// 0:未激活
	/// 1:激活
	/// 2:完成
	/// </summary>
	protected int m_nStatus;

    /// <summary>
    /// 顶层引导提示
    /// </summary>
    public UIFreshGuideMain _uiFreshGuideMain;


	#region 阶段管理
	private void Awake()
	{
	}

    /// <summary>
    /// Filled in Start from m_aryExclusive plus the overlay's own id; subclasses may append more
    /// ids after calling base.Start.
    /// </summary>
    protected List<UIManager.eUIId> m_lstExclusive = new List<UIManager.eUIId>();

	/// <summary>
	/// 变更引导大阶段
	/// </summary>
	/// <param name="nStep"></param>
	public void ChangeBigStep(int nStep)
	{
		this.m_nBigStep = nStep;
        Models.GetInstance().GetUserInfo().GetGuide().SetGuideCount((int)this.m_eGuidId, this.m_nBigStep);
		// Resetting the small step makes each new big step start from its first sub-step.
		this.m_nSmallStep = 0;
	}
	#endregion

	// Use this for initialization
	virtual public void Start()
    {
        this.m_nBigStep = Models.GetInstance().GetUserInfo().GetGuide().GetGuideCount((int)this.m_eGuidId);
		// ToList throws on a null array, so m_aryExclusive needs a value; an empty array is
		// enough.
		this.m_lstExclusive = this.m_aryExclusive.ToList();
        // This list goes to IsPopWindowShowing in DoNotShowThisGuide and always includes the
        // overlay's own id.
        this.m_lstExclusive.Add(UIManager.eUIId.fresh_guide_main);
    }

	// Update is called once per frame
	virtual public void Update()
	{
        // The overlay is fetched lazily until it exists; before then DoNotShowThisGuide reports
        // true, so subclasses do not touch it.
        if (this._uiFreshGuideMain == null)
		{
			this._uiFreshGuideMain = UIManager.GetInstance().GetUI(UIManager.eUIId.fresh_guide_main) as UIFreshGuideMain;
		}
    }

    /// <summary>
    /// 是否要显示本引导
    /// </summary>
    /// <returns>true:不要显示 false:显示</returns>
    public bool DoNotShowThisGuide(List<UIManager.eUIId> lstPopWindowExclude)
    {
        // Checks run in order and the first hit hides the guide: no overlay yet, already done,
        // another guide holds the overlay, or a pop-up is showing.
        if (this._uiFreshGuideMain == null)
        {
            return true;
        }

        if (this.IsDone())
        {
            return true;
        }

        if (this._uiFreshGuideMain.CheckIfOtherGuideDoing(this))
        {
            return true;
        }
        if (UIManager.GetInstance().IsPopWindowShowing(lstPopWindowExclude))
        {
            return true;
        }
        
        return false;
    }

    /// <summary>
    /// 检查是否顶层窗口是否处于开启状态
    /// </summary>
    public bool CheckIfSpecialPopUpUIShowing()
	{
		// Either the loading screen or the unlock-level window being visible counts; a missing
		// window counts as not showing.
		var uiLoading = UIManager.GetInstance().GetUI(UIManager.eUIId.loading_main) as UILoading;
		if (uiLoading)
		{
			if (uiLoading.IsVisible())
			{
				return true;
			}
		}

        var uiUnlockNewWindow = UIManager.GetInstance().GetUI(UIManager.eUIId.unlock_new_level) as UIUnlockNewLevel;
        if (uiUnlockNewWindow)
        {
            if (uiUnlockNewWindow.IsVisible())
            {
                return true;
            }
        }

        return false;
	}

	public bool IsDoing()
	{
		return this.m_nStatus == 1;
	}

	public void SetIsDoing()
	{
		// A finished guide never becomes active again.
		if (this.IsDone())
		{
			return;
		}
		this.m_nStatus = 1;

		this._uiFreshGuideMain.SetBgMaskEnable(this.m_bBlackMask);
		this._uiFreshGuideMain.SetCurDoing(this);
	}

	public bool IsDone()
	{
		// Done by status 2, by the -1 end marker, or by having stepped past m_nEndStep: with
		// m_nEndStep 1, steps 0 and 1 are still live and 2 is done.
		return this.m_nStatus == 2 || this.m_nBigStep == -1 || this.m_nBigStep > this.m_nEndStep;
	}

	virtual public void EndGuide()
	{
        this._uiFreshGuideMain.ClearAll();
		this.EndDoing();
		// Persisting -1 keeps IsDone true for this guide on later runs as well.
		this.m_nBigStep = -1;
		Models.GetInstance().GetUserInfo().GetGuide().SetGuideCount((int)this.m_eGuidId, this.m_nBigStep);
	}

	public void EndDoing()
	{
        this._uiFreshGuideMain.ClearAll();
		// Status returns to idle rather than done, so the guide may show again on a later frame.
		this.m_nStatus = 0;
	}

	public void StepToNext()
	{
        this._uiFreshGuideMain.ClearAll();
		// Saved after incrementing, so stepping past m_nEndStep makes IsDone true from then on.
		this.m_nBigStep++;
		this.m_nSmallStep = 0;
		Models.GetInstance().GetUserInfo().GetGuide().SetGuideCount((int)this.m_eGuidId, this.m_nBigStep);
	}

	/// <summary>
	/// 将引导镜头置于指定按钮
	/// </summary>
	/// <param name="obj"></param>
    public void FocusOnObj(GameObject obj, bool AlreadyUI = true)
	{
        this._uiFreshGuideMain.CalculateUILegalClickArea(obj, ref this.vecPos, ref this.vecSize, AlreadyUI);

        // Spotlight sizes come from the target's width: a 50-wide button passes 50 as the smaller
        // value and 200 as the larger.
        var fMin = vecSize.x;
		var fMax = fMin * 4;
        this._uiFreshGuideMain.BeginSpotlightCircle(this.vecPos, fMax, fMin, this.m_nBigStep, obj);
    }
}
