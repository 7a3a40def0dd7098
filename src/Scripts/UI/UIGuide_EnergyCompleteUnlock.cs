/*
 * Leads the player to finish the first energy lock on the first configured track, as a companion
 * to the begin-unlock guide. MainLoop proceeds only when that lock is can_complete, or is
 * unlocking with an end time no later than Main.GetSystemTime(). At step 0 it spotlights the
 * button that opens the window. With the window open, it scrolls once to the matching row and
 * spotlights the first counter's complete button. A release inside the legal area calls that
 * button's handler, and completing ends the guide.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class UIGuideEnergyCompleteUnlock : UIGuideBase
{
	Vector2 vecPos = Vector2.zero;
	Vector2 vecSize = Vector2.zero;
    UICPosButtonsContainer _uiCPos;
    UITanGeCheMain _uiTanGeChe;
    /// <summary>
    /// Last scroll index applied; -1 means none yet, so the first visible frame always scrolls.
    /// </summary>
    private int m_nCurLocateIndex = -1;

    // Use this for initialization
    void Start()
	{
        base.Start();
        this.m_nBigStep = Models.GetInstance().GetUserInfo().GetGuide().GetGuideCount((int)this.m_eGuidId);

		this.m_lstExclusive.Add(UIManager.eUIId.tangeche_main);
    }

	// Update is called once per frame
	public override void Update()
	{
		base.Update();
		this.MainLoop();
	}

	public override void EndGuide()
	{
		base.EndGuide();
	}

	private void MainLoop()
	{
		if (this.DoNotShowThisGuide(this.m_lstExclusive))
		{
			return;
		}
		var nTrackId = Configures.track.Keys.ToList()[0];
		var track = MapManager.GetInstance().GetCurDistrict();
		if (track == null || track.GetId() != nTrackId)
		{
			return;
		}

		var dicEneryLockInfo = track.GetModelTrackInfo().GetEnergyLockInfos();
		var nContainerId = dicEneryLockInfo.Keys.ToList()[0];
		var data = dicEneryLockInfo[nContainerId];
        

        var lTimeStamp = data.GetUnlockEndTime();
        var eStatus = data.GetStaus();

        if (eStatus != EnergyLockStatus.unlocking && eStatus != EnergyLockStatus.can_complete)
        {
            return;
        }

        // With an end time of 1000 and a system time of 990 it still waits; at 1000 or later the
        // hint shows.
        if (eStatus == EnergyLockStatus.unlocking && data.GetUnlockEndTime() > Main.GetSystemTime())
        {
            return;
        }



        this.SetIsDoing();
        this._uiFreshGuideMain.SetBgMaskEnable(true);
        var nBigStep = this.m_nBigStep;
        switch (nBigStep)
        {
            case 0:
                {
                    if (UIManager.GetInstance() == null)
                    {
                        break;
                    }
                    this._uiCPos = UIManager.GetInstance().GetUI(UIManager.eUIId.cpos_container) as UICPosButtonsContainer;
                    this._uiTanGeChe = UIManager.GetInstance().GetUI(UIManager.eUIId.tangeche_main) as UITanGeCheMain;

                    if (!this._uiCPos || !this._uiTanGeChe)
                    {
                        break;
                    }

                    if (this._uiTanGeChe.IsVisible())
                    {
						// Row index is the container id plus one: with id 3 the list scrolls to 4
						// once, and it is not re-applied while the index stays the same.
						var nSuitableIndex = nContainerId + 1;
						if (this.m_nCurLocateIndex != nSuitableIndex)
						{
                            this._uiTanGeChe.SetScrollPosition(nSuitableIndex);
                            this.m_nCurLocateIndex = nSuitableIndex;
						}


                        var firstEnergy = this._uiTanGeChe.GetEnergyCounter(0);
                        if (firstEnergy == null)
                        {
                            return;
                        }
						var btnComplete = firstEnergy.GetButtonFinallyCompleted();

                        this._uiFreshGuideMain.CalculateUILegalClickArea(btnComplete.gameObject, ref this.vecPos, ref this.vecSize, true);
                        // Uses 0.6 of the button's width as the smaller spotlight size and four
                        // times that as the larger.
                        var fMin2 = vecSize.x * 0.6f;
                        var fMax2 = fMin2 * 4;
                        this._uiFreshGuideMain.BeginSpotlightCircle(this.vecPos, fMax2, fMin2, this.m_nBigStep, btnComplete.gameObject);
                        if (Input.GetMouseButtonUp(0))
                        {
							if (this._uiFreshGuideMain.CheckIfMouseInLegalUIClickArea())
							{
								// Complete runs first; EndGuide then persists -1 so the guide does
								// not return.
								firstEnergy.OnClickButton_Complete();
								this.EndGuide();
								return;
							}
                        }
                    }
                    else
                    {
                        // With the window closed, the guide points at the opener. The click opens
                        // the window and scrolls to 6, and on the next visible frame the list
                        // rescrolls to the computed row if m_nCurLocateIndex differs.
                        var btnTangeChe = this._uiCPos.GetOpenTanGeCheButton();
                        this._uiFreshGuideMain.CalculateUILegalClickArea(btnTangeChe.gameObject, ref this.vecPos, ref this.vecSize, false);

                        var fMin3 = vecSize.x;
                        var fMax3 = fMin3 * 4;
                        this._uiFreshGuideMain.BeginSpotlightCircle(this.vecPos, fMax3, fMin3, this.m_nBigStep, btnTangeChe.gameObject);
                        if (Input.GetMouseButtonUp(0))
                        {
							if (this._uiFreshGuideMain.CheckIfMouseInLegalUIClickArea())
							{
								this._uiTanGeChe.OpenTanGeCheMain();
								this._uiTanGeChe.SetScrollPosition(6);
								return;
							}
                        }
                    }
                }
                break;

            default:
                break;
        }
    }

    private void StepToNext(int nSmallStep = 0)
    {
        this.m_nBigStep += 1;
        this.m_nSmallStep = nSmallStep;
        this.InitForStep();
    }

    public void InitForStep()
    {
        var nBigStep = this.m_nBigStep;
        var nSmallStep = this.m_nSmallStep;
        switch (nBigStep)
        {
            case 1:
                switch (nSmallStep)
                {
                    
                }
                break;

            default:
                break;
        }
    }


}
