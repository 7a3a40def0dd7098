/*
 * Drives a per-frame hint that steers the player toward buying an administrator, appointing one or
 * casting an administrator skill. Each Update, MainLoop collects every reason to stay hidden into
 * one flag, and any of them ends a hint that is showing. The reasons are: another guide or pop-up
 * is up, there is no current district, the district has been prestiged, its level is outside
 * m_nMinLevel..m_nMaxLevel, or no admin action is available. Otherwise the guide registers itself
 * as active on the shared UIFreshGuideMain overlay and picks a target. Inside the admin main
 * window it points at the assign button of the best appointable admin, or else at the buy button.
 * Outside the window it spotlights the skill button or the button that opens the window.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGuideAdmin : UIGuideBase
{
	Vector2 vecPos = Vector2.zero;
	Vector2 vecSize = Vector2.zero;

    private UIAdminMain _uiAdminMain;
    private UIAdminButton _uiAdminButton;
    private UIAdministratorCounter _counterCurCanAppoint;

	// Use this for initialization
	public override void Start()
	{
		base.Start();
        // Saved progress decides IsDone, so a stored -1 or a value above m_nEndStep keeps this
        // guide hidden from the first frame.
        this.m_nBigStep = Models.GetInstance().GetUserInfo().GetGuide().GetGuideCount((int)this.m_eGuidId);
	}

	// Update is called once per frame
	public override void Update()
	{
		base.Update();
		this.MainLoop();
	}
    /// <summary>
    /// Inclusive district level range for the hint: with 8 and 15, a district at level 7 or 16
    /// suppresses it, while 8 through 15 allow it.
    /// </summary>
    public int m_nMinLevel = 8;
    public int m_nMaxLevel = 15;
	public override void EndGuide()
	{
		base.EndGuide();
	}

    private void MainLoop()
    {
		// Every check below only clears this flag instead of returning, so the window lookups
		// still run each frame and the single exit further down can tear down a hint that was
		// already showing.
		var bContinue = true;
		if (this.DoNotShowThisGuide(this.m_lstExclusive))
		{
			bContinue = false;
		}

		var track = MapManager.GetInstance().GetCurDistrict();
		if (track == null)
		{
			bContinue = false;
		}

        // The admin windows are looked up lazily and cached once found; until both exist the hint
        // stays off.
        if (this._uiAdminMain == null)
		{
            this._uiAdminMain = UIManager.GetInstance().GetUI(UIManager.eUIId.admin_main) as UIAdminMain;
		}

        if (this._uiAdminButton == null)
		{
            this._uiAdminButton = UIManager.GetInstance().GetUI(UIManager.eUIId.admin_button) as UIAdminButton;
		}

        if (this._uiAdminMain == null || this._uiAdminButton == null)
		{
			bContinue = false;
		}
        

		// A district that has been prestiged at least once never gets this hint.
		if (track != null && track.GetPrestigeTimes() > 0)
        {
			//没得继承
			bContinue = false;
		}

		if (track != null && (track.GetLevel() < this.m_nMinLevel || track.GetLevel() > this.m_nMaxLevel))
		{
			bContinue = false;
		}

        var workerCurUsing = AdministratorManager.GetInstance().GetCurUsingWorker();


        //获取是否能购买管理员
        var bCanBuy = AdministratorManager.GetInstance().CheckIfCanBuy();

        //获取是否能任命管理员
        var bCanAppoint = AdministratorManager.GetInstance().CheckIfCanAppoint();
        

        //获取是否能释放管理员技能
        WorkerInfo workerReadyToCastSkill = null;
        var bCanCast = AdministratorManager.GetInstance().CheckIfCanCast(ref workerReadyToCastSkill);
        


		
		// With nothing to buy, appoint or cast there is nothing to point at.
		if (!bCanBuy && !bCanAppoint && !bCanCast)
        {
			bContinue = false;
		}

		
		// Only a hint that is currently showing is torn down; EndDoing clears the overlay and
		// resets the status to idle.
		if (!bContinue)
		{
			if (this.IsDoing())
			{
				this.EndDoing();
			}
			return;
		}
		// SetIsDoing does nothing once the guide is done; otherwise it registers this guide as the
		// overlay's current one.
		this.SetIsDoing();

        this._uiFreshGuideMain.SetBgMaskEnable(this.m_bBlackMask);		


        {
            //在爱该管理员与购买管理员界面
            if (_uiAdminMain.IsVisible())
            {
                // Appointing takes priority over buying while the window is open.
                if (bCanAppoint)
                {
                    int nIndex = 0;
                	//获取目前最高级且可任命的管理员
					var targetAdminCounter = _uiAdminMain.GetHighestAndAvailableAdmin(ref nIndex);
                    if (targetAdminCounter == null)
                    {
                        this.EndDoing();
                        return;
                    }


                    // The list is re-scrolled and the finger re-placed only when the target
                    // counter changes, not every frame. Because _counterCurCanAppoint is kept
                    // after a click, a later frame with the same target does not place the finger
                    // again.
                    if (this.CheckIfNotTheSameCounter(this._counterCurCanAppoint, targetAdminCounter))
                    {
                        this._uiAdminMain.SetScrollPosition(nIndex + 1);
                        var btnAssign = targetAdminCounter.GetButtonAssign();


                        this._counterCurCanAppoint = targetAdminCounter;

                        this.PutLocalFingerOnIt(btnAssign.gameObject);
                    }
                    

					// Any left click, anywhere, removes the finger and ends the hint for this
					// frame; the next frame re-evaluates all conditions.
					if (UnityEngine.Input.GetMouseButtonDown(0))
					{
						this._uiFreshGuideMain.RecycleLocalFiinger();
						this.EndDoing();
						return;
					}
                }
                else
                {
                    if (bCanBuy)
                    {
                        var btnbuyAdmin = _uiAdminMain.GetButtonBuy();
                        this.FocusOnObj(btnbuyAdmin.gameObject);
                    }
                    else
                    {
                        //关闭界面
						this.EndDoing();
						return;
                    }
                }
            }
            else
            {
                // Outside the window, casting the skill takes priority over opening the window.
                if (bCanCast)
                {

					var btnSkillCast = this._uiAdminButton.GetButtonCastSkill();
                    this.FocusOnObj(btnSkillCast.gameObject, false);
                }
                else if ((bCanBuy | bCanAppoint))
                {
					// The open-window button is only highlighted when no worker is ready to cast,
					// or that worker is cooling down.
					if (workerReadyToCastSkill == null || workerReadyToCastSkill.GetStatus() == WorkStatus.Colddown)
					{
                        var btnAppoint = this._uiAdminButton.GetButtonOpenAdminMain();
                        this.FocusOnObj(btnAppoint.gameObject, false);
					}
					else
					{
						this.EndDoing();
						return;
					}
                }
				else
                {
					//关闭界面
					this.EndDoing();
					return;
                }

				
            }
        }     
    }

    private Vector3 ConvertLocalPosToWorldPos(RectTransform target)
	{
		// Offset from the pivot to the rect's centre in local units: a pivot of (0,0) on a 100x40
		// rect gives (50,20), and a centred pivot gives zero. Adding it to localPosition and
		// transforming through the parent yields the rect's centre in world space.
		Vector3 vLocalPos = new Vector3((0.5f - target.pivot.x) * target.rect.size.x, (0.5f - target.pivot.y) * target.rect.size.y, 0);
        Vector3 vResultPos = target.localPosition + vLocalPos;
		return target.parent.TransformPoint(vResultPos);
	}

	/// <summary>
	/// Reference comparison, so a null cached counter against a found one counts as different; this
	/// is how the first target gets the finger.
	/// </summary>
	public bool CheckIfNotTheSameCounter(UIAdministratorCounter counter1, UIAdministratorCounter counter2)
	{
		return (counter1 != counter2);
	}

	public void PutLocalFingerOnIt(GameObject obj)
	{
        this._uiFreshGuideMain.PutLocalFingerOn(obj);
	}
}
