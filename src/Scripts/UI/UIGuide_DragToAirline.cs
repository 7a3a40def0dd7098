/*
 * Shows a periodic drag hint from the lot holding the highest-level idle plane toward the start
 * belt's arrow container. While no hint is shown and no button is held, it counts frame time
 * whenever the guide may show and the belt can run. After 10 seconds it picks a lot, spotlights
 * the screen-space midpoint between that lot and the arrow container, and marks itself active. The
 * next mouse press while the hint is active ends the guide for good via EndGuide.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGuideDragToAirline : UIGuideBase
{
	Vector2 vecPos = Vector2.zero;
	Vector2 vecSize = Vector2.zero;

	void Start()
	{
		base.Start();
        this.m_nBigStep = Models.GetInstance().GetUserInfo().GetGuide().GetGuideCount((int)this.m_eGuidId);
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

	/// <summary>
	/// Seconds accumulated toward the next hint; reset to 0 when a hint is shown or the guide ends.
	/// </summary>
	private float m_fTimeElaspe;

    private void MainLoop()
    {
		if (this.IsDoing())
		{
			// EndGuide persists -1, so one press after the hint appears finishes this guide
			// permanently.
			if (Input.GetMouseButtonDown(0))
			{
				this.m_fTimeElaspe = 0;
				this.EndGuide();
			}
			
		}

		// While the button is held nothing advances, so a drag in progress pauses the timer.
		if (Input.GetMouseButton(0))
		{
			return;
		}
        
		if (this.DoNotShowThisGuide(this.m_lstExclusive))
		{
			return;
		}

		if (!StartBelt.GetInstance().CheckIfCanRun())
		{
			return;
		}



		// Time accumulates only while no hint is showing; reaching 10 s takes about 600 frames at
		// 60 fps.
		if (!(this.IsDoing()))
		{
			this.m_fTimeElaspe += Time.deltaTime;
		}
		if (this.m_fTimeElaspe < 10)
		{
			return;
		}
		this.m_fTimeElaspe = 0;


        var aryLot = Main.GetInstance().GetLots();

		Lot canUseLotHighestLevel = null;
        for (var i = 0; i < aryLot.Length; i ++)
		{
			var lot = aryLot[i];
            if (lot == null)
            {
                continue;
            }
            if (!lot.IsVisible())
            {
                continue;
            }
            if (lot.GetPlane() == null)
			{
				continue;
			}
			// Only planes that are resting or merging qualify; among them the highest level wins,
			// and ties keep the earlier lot.
			if ((lot.GetPlane().GetPlaneStatus() == Main.ePlaneStatus.static_status) || (lot.GetPlane().GetPlaneStatus() == Main.ePlaneStatus.merging))
			{
				if (canUseLotHighestLevel == null)
				{
					canUseLotHighestLevel = lot;
				}
				else
				{
					if (lot.GetPlane().GetLevel() > canUseLotHighestLevel.GetPlane().GetLevel())
					{
						canUseLotHighestLevel = lot;
					}
				}
			}
		}

		if (canUseLotHighestLevel == null)
		{
			return;
		}

		// Midpoint of the lot centre and the arrow container in world space, converted to screen
		// coordinates. Both endpoints are converted as well and passed with the extra argument 2.
		var vCenter = (Vector3)((canUseLotHighestLevel.GetBoundCenter() + (Vector2)StartBelt.GetInstance().GetArrowContainerAbsolutePos()) * 0.5f);
		vCenter = Camera.main.WorldToScreenPoint(vCenter);

		var vLotCenter = Camera.main.WorldToScreenPoint(canUseLotHighestLevel.GetBoundCenter());
		var vStatBeltCenter = Camera.main.WorldToScreenPoint(StartBelt.GetInstance().GetArrowContainerAbsolutePos());

        this._uiFreshGuideMain.BeginSpotlightCircle(vCenter, 0, 0, this.m_nBigStep, canUseLotHighestLevel.gameObject, 2 ,vLotCenter, vStatBeltCenter);
        this.SetIsDoing();
    }
}
