/*
 * Shows the administrator panel: an in-use slot, a scrolling list of the other administrators of
 * the current district, and buy and sell controls. Start caches the admin button, subscribes to
 * map and administrator-manager events and lays out the screen. Most events end in
 * UpdateAdminMainPanelInfo, which destroys every counter and rebuilds them from the district's
 * worker list, so counters hold no state across rebuilds. The sort list, the worker-to-counter map
 * and the worker chosen for selling are shared between the rebuild, scrolling, selection and sell
 * handlers. MainLoop is driven from outside and forwards the tick to each counter.
 */
using Spine.Unity;
using System;
using System.Collections.Generic;
using DigitalRuby.Tween;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The two static vectors are scratch buffers reused when setting transforms.
/// </summary>
public class UIAdminMain : UIBase {
	private static Vector3 vecTempPos;
	private static Vector3 vecTempScale;
	public GameObject _goUsingCounterLocation;
	public GameObject _goAnimationContainer;
	public GameObject _goMaskForAnimation;
	public ScrollRect _scrollRect;
	public GameObject m_preAdminCounter;
	// UpperPanel
	public GameObject _objGroupTop;
	public GameObject _objGroupNotUsing;
	public Button _btnBuy;
	public Button _btnClose;
	public GameObject _panelMain;
	public Image _imgSceneSkillIcon;
	public GameObject _subpanelUsing;
	public GameObject _containerNotUsing;
	public RectTransform _viewPort;
	public GameObject _subpanelNotUsing;
	public GameObject _containerUsing;
	public Image _imgMoneyIcon;
	public Image _imgSellMoneyIcon;
	public Text _txtCostNum;
	public Text _txtBuyPrice;
	public Text _txtTitle;
	public Text _txtCost;
	public Text _txtBuyButton;
	public GameObject m_containerRecycledCounters;
	public GameObject _subpanelSell;

	private List<UIAdministratorCounter> m_lstAllCounters = new List<UIAdministratorCounter>();
	private Dictionary<WorkerInfo, UIAdministratorCounter> m_dicWorkInfo2Counter = new Dictionary<WorkerInfo, UIAdministratorCounter>();
	/// <summary>
	/// Starts at -1 so the first MainLoop that finds a current planet always refreshes the coin
	/// icon.
	/// </summary>
	private int m_nPlanetId = -1;
	private List<UIAdministratorCounter> m_lstRecycledCounters = new List<UIAdministratorCounter>();

	private List<UIAdministratorCounter> lstTmp = new List<UIAdministratorCounter>();

	private List<UIAdministratorCounter> m_lstSortedCounters = new List<UIAdministratorCounter>();
	
	private UIAdminButton m_uiAdminButton;

	/// <summary>
	/// Set by ConfirmSellAdminPanel and read later by the sell handlers, so the confirm box must be
	/// opened before either sell button acts.
	/// </summary>
	private WorkerInfo m_modelCurOperatingWorker;
	
	// Use this for initialization
	void Start () {
		m_uiAdminButton =
			((UIRoot_Low) (UIManager.s_Instance.GetUI(UIManager.eUIId.homepage_main_low))).GetCPosButton()
			.GetAdminButton();
		
		// Several handlers subscribed below are empty; only dismiss, sell, buy, skill end and
		// cooldown begin change the panel.
		MapManager.s_Instance.eventOnEnterTrack += HandleEvent_OnEnterTrack;
		AdministratorManager.s_Instance.eventOnBuyAdminSucceed += OnEvent_BuySucceed;
		AdministratorManager.s_Instance.eventOnUse += OnEvent_Use;
		AdministratorManager.s_Instance.eventOnCastSkill += OnEvent_CastSkill;
		AdministratorManager.s_Instance.eventOnDismiss += OnEvent_OnDismiss;
		AdministratorManager.s_Instance.eventOnSkillEnd += OnEvent_OnSkillEnd;
		AdministratorManager.s_Instance.eventOnColdDownBegin += OnEvent_OnColdDownBegin;
		AdministratorManager.s_Instance.eventOnColdDownEnd += OnEvent_OnColdDownEnd;
		AdministratorManager.s_Instance.eventOnSellSucceed += OnEvent_OnSellSucceed;
		
		MatchScreen();
		UpdateTextInfo();
	}

	/// <summary>
	/// Ticks every counter built by the last rebuild, then watches for a planet change.
	/// </summary>
	public void MainLoop()
	{
		foreach (var VARIABLE in m_dicWorkInfo2Counter)
		{
			VARIABLE.Value.MainLoop();
		}

		if (MapManager.GetInstance() && MapManager.GetInstance().GetCurPlanet())
		{
			int n = MapManager.GetInstance().GetCurPlanet().GetId();
			if (m_nPlanetId != n)
			{
				// The handler ignores its argument and reads the current planet itself, so passing
				// the previous id is harmless.
				this.HandleEvent_OnEnterTrack(m_nPlanetId);
			}
			m_nPlanetId = n;
		}
	}

	// Update is called once per frame
	void Update () {
	}

	public void MatchScreen()
	{

		// The list area gets the design height minus the top group's height, so both groups fill
		// the screen without overlap.
		float topHeight = _objGroupTop.transform.GetComponent<RectTransform>().sizeDelta.y;
		_objGroupNotUsing.transform.GetComponent<RectTransform>().sizeDelta =
			new Vector2(ScreenDesignWidth, GetDesignMatchHeight() - topHeight);
		MatchScreenTop(_objGroupTop);
		MatchScreenBottom(_objGroupNotUsing);
	}
	public void HandleEvent_OnEnterTrack(int nTrackId)
	{
		_imgMoneyIcon.sprite = ResourceManager.s_Instance.GetCoinSpriteByPlanetId_New(MapManager.s_Instance.GetCurPlanet().GetId(), false);
	}

	public void OpenAdminMainPanel()
	{
		SetVisible(true);
		UpdateAdminMainPanelInfo();
	}

	public void UpdateTextInfo()
	{
		_txtTitle.text = Configures.GetInfo(10043);
		_txtCost.text = Configures.GetInfo(10007);
		_txtBuyButton.text = Configures.GetInfo(10044);
	}

	public UIAdministratorCounter NewAdminCounter()
	{
		return null;
	}

	/// <summary>
	/// Reparenting first takes the counter out of its container at once, because Unity's Destroy
	/// only takes effect after the current frame.
	/// </summary>
	public void DeleteAdminCounter(UIAdministratorCounter counter)
	{
		counter.transform.SetParent(m_containerRecycledCounters.transform);
		
		Destroy(counter.gameObject);
	}

	public void OnEvent_OnPriceChanged(double dRealtimePrice)
	{
	}

	private void ClearAllCounters()
	{
		m_dicWorkInfo2Counter.Clear();

		lstTmp.Clear();
		// Children are copied to lstTmp first so enumeration of the transform is finished before
		// any counter is removed.
		foreach (Transform counterTransform in _containerNotUsing.transform)
		{
			lstTmp.Add(counterTransform.gameObject.GetComponent<UIAdministratorCounter>());
		}

		for (int i = 0; i < lstTmp.Count; i++)
		{
			lstTmp[i].DestroySelf();
		}

		UIAdministratorCounter counterUsing = _containerUsing.GetComponentInChildren<UIAdministratorCounter>();
		if (counterUsing)
		{
			counterUsing.DestroySelf();
		}
		
		m_lstSortedCounters.Clear();
	}

	public eWorkerColor GetColorById(int nId)
	{
		return (eWorkerColor)Configures.worker[nId].color;
	}

	/// <summary>
	/// Keeps m_lstSortedCounters ordered: counters not in cooldown come before those in cooldown,
	/// and within each group a higher color value comes first; equal entries keep arrival order
	/// because the new one is inserted only before a strictly lower color. Example: list [Idle
	/// color 3, Colddown color 5] with a new Idle color 2 fails 2 &gt; 3 at index 0, then meets the
	/// cooldown entry at index 1 and is inserted there, giving [Idle 3, Idle 2, Colddown 5].
	/// </summary>
	private void InsertSortCounterByColor(UIAdministratorCounter counter)
	{
		for (int i = 0; i < m_lstSortedCounters.Count; i++)
		{
			
			WorkStatus statusNew = counter.GetInfo().GetStatus();
			WorkStatus statusOld = m_lstSortedCounters[i].GetInfo().GetStatus();
			
			eWorkerColor colorNew = GetColorById(counter.GetInfo().GetId());
			eWorkerColor colorOld = GetColorById(m_lstSortedCounters[i].GetInfo().GetId());
			
			if (statusNew != WorkStatus.Colddown && statusOld == WorkStatus.Colddown)
			{
				m_lstSortedCounters.Insert(i, counter);
				
				return;
			}
			else if(statusNew == WorkStatus.Colddown && statusOld != WorkStatus.Colddown)
			{
				// A counter in cooldown never goes ahead of one that is not, so it moves past
				// them.
				continue;
			}
			else
			{
				if (colorNew > colorOld)
				{
					m_lstSortedCounters.Insert(i, counter);

					return;
				}
			}
		}
		
		m_lstSortedCounters.Add(counter);
	}

	/// <summary>
	/// new_add_worker marks which counter shows the new flag and where the list scrolls;
	/// bDonNotSetPosition keeps the current scroll position.
	/// </summary>
	public void UpdateAdminMainPanelInfo(WorkerInfo new_add_worker = null, bool bDonNotSetPosition = false)
	{
		ClearAllCounters();
		LinkedList<WorkerInfo> listWorkers = MapManager.GetInstance().GetCurDistrict().GetWorkerList();
		
		WorkerInfo workerUsing = null;
		int nCounterIndex = -1;
		
		foreach (WorkerInfo workerCur in listWorkers)
		{
			UIAdministratorCounter counter = ResourceManager.s_Instance.NewAdminCounter().GetComponent<UIAdministratorCounter>();
			counter.SetInfo(workerCur);

			// Filled for every worker, in use or not, so MainLoop also ticks the in-use counter.
			m_dicWorkInfo2Counter[workerCur] = counter;

			if (workerCur.GetUsing())
			{
                AddCounterToUsingList(counter);
                counter.SetNewFlagVisible(workerCur == new_add_worker);
                // If several workers report in use, each goes to the using container and the last
                // one is passed to the admin button.
                workerUsing = workerCur;
			}
			else
			{
				InsertSortCounterByColor(counter);
			}
		}

		for (int i = 0; i < m_lstSortedCounters.Count; i++)
		{
			// Reference comparison; with new_add_worker null no counter matches and the list
			// scrolls to the first entry.
			if (new_add_worker == m_lstSortedCounters[i].GetInfo())
			{
				nCounterIndex = i;
				
				m_lstSortedCounters[i].SetNewFlagVisible(true);
			}
			else
			{
				m_lstSortedCounters[i].SetNewFlagVisible(false);
			}
			
			AddCounterToNotUsingList(m_lstSortedCounters[i]);
		}
		
        m_uiAdminButton.SetInfo(workerUsing);

		bool bTemp = false;
		// The flag filled by GetRealtimePrice is not used here.
		_txtCostNum.text = GalsaRelMath.GetFormatMoney(AdministratorManager.s_Instance.GetRealtimePrice(ref bTemp), true);
		
		// Ticks the freshly built counters once so they show current state before the next frame.
		MainLoop();
		
		if (!bDonNotSetPosition)
		{
			if (nCounterIndex >= 0)
			{
				// SetScrollPosition takes a 1-based position, hence the +1.
				SetScrollPosition(nCounterIndex + 1);
			}
			else
			{
				SetScrollPosition(0);	
			}
		}
	}

	public void LocateCounter(int nIndex)
	{
		_scrollRect.gameObject.SetActive(false);
		_scrollRect.gameObject.SetActive(true);
		Vector2 pos = Vector2.zero;
		// Maps the index to a fraction of the child count, e.g. index 2 of 8 children gives 0.25.
		pos.y = ((float)(nIndex)) / ((float)_containerNotUsing.transform.childCount);
		Debug.Log(nIndex+"_"+pos.y);
		_scrollRect.normalizedPosition = pos;
	}

	public void AddCounterToNotUsingList(UIAdministratorCounter counter)
	{
		counter.transform.SetParent(_containerNotUsing.transform);

		vecTempScale.x = 1;
		vecTempScale.y = 1;
		vecTempScale.z = 1;
		counter.transform.localScale = vecTempScale;
	}

	public UIAdministratorCounter GetFirstCounterOfList()
	{
		foreach (Transform counterTransform in _containerNotUsing.transform)
		{
			// Returns the first child, or null when the list is empty.
			return counterTransform.GetComponent<UIAdministratorCounter>();
		}
		
		return null;
	}

	public void AddCounterToUsingList(UIAdministratorCounter counter)
	{
		counter.transform.SetParent(_containerUsing.transform);

		vecTempScale.x = 1;
		vecTempScale.y = 1;
		vecTempScale.z = 1;
		counter.transform.localScale = vecTempScale;

		vecTempPos.x = 0;
		vecTempPos.y = 0;
		vecTempPos.z = 0;
		// The in-use slot holds one counter at its container's origin.
		counter.transform.localPosition = vecTempPos;
	}

	public void OnEvent_Use(WorkerInfo worker)
	{
	}

	public void OnEvent_CastSkill(WorkerInfo worker)
	{
	}

	public void OnEvent_OnSkillEnd(WorkerInfo worker)
	{
		// Clears the remaining-time text and shows the avatar mask once the skill stops.
		m_uiAdminButton.GetLeftTime().text = "";
		m_uiAdminButton.GetAvatarMask().gameObject.SetActive(true);
	}

	public void OnEvent_OnColdDownBegin(WorkerInfo worker)
	{
		m_uiAdminButton.GetAvatarMask().gameObject.SetActive(true);
	}

	public void OnEvent_OnColdDownEnd(WorkerInfo worker)
	{
	}

	public void OnEvent_OnDismiss(WorkerInfo worker, bool bNotUpdateList = false)
	{
		// Callers can pass true to skip the rebuild.
		if (!bNotUpdateList)
		{
			UpdateAdminMainPanelInfo(null, true);
		}
	}

	public void OnEvent_OnSellSucceed(WorkerInfo worker)
	{
		SetSellPanelVisible(false);

		// Rebuilds without moving the scroll so the list stays where the player was.
		UpdateAdminMainPanelInfo(null, true);

		AudioManager.s_Instance.PlaySE_New(AudioManager.eSe_New.ChuShouGuanLiYuan);
	}

	public void OnEvent_BuySucceed(WorkerInfo worker)
	{
		// Passing the bought worker flags its counter as new and scrolls to it.
		UpdateAdminMainPanelInfo(worker);
	}
	
	public void SetSellPanelVisible(bool bVisible)
	{
		_subpanelSell.SetActive(bVisible);
	}

	public void OnClickButton_CloseSellPanel()
	{
		Debug.Log("close sell panel");
		SetSellPanelVisible(false);
	}

	// 卖出按钮（全价+半价）

	public void ConfirmSellAdminPanel(WorkerInfo worker)
	{
		m_modelCurOperatingWorker = worker;

		UICommonConfirm ui = UIManager.GetInstance().GetUI(UIManager.eUIId.common_confirm) as UICommonConfirm;

		// The confirm box shows the worker's price with the current coin icon; its first callback
		// sells at full price and the second at half price.
		ui.OpenAdminBox(GalsaRelMath.GetFormatMoney(worker.GetPrice(), true), _imgMoneyIcon.sprite,
			() =>
			{
				OnClickButton_FullPriceSell();
			},
			() =>
			{
				OnClickButton_HalfPriceSell();
			});
	}

	public void OnClickButton_HalfPriceSell()
	{
		Controllers.stats.Event(14007, StatsActionType.Click,m_modelCurOperatingWorker.GetId(), 0, 0);
		AdministratorManager.s_Instance.OnClickButton_HalfPrice(m_modelCurOperatingWorker);
	}

	public void OnClickButton_FullPriceSell()
	{
		Controllers.stats.Event(14008, StatsActionType.Click, m_modelCurOperatingWorker.GetId());

		Controllers.stats.Event(14101, StatsActionType.Click);
		// Only a Rewarded result completes the full-price sale; Ready is recorded as a failure and
		// any other state does nothing.
		Controllers.ads.Show(107, state =>
		{
			if (state == AdsState.Rewarded)
			{
				AdministratorManager.s_Instance.OnClickButton_WatchAdsFullPrice(m_modelCurOperatingWorker);
				
				Controllers.stats.Event(14101, StatsActionType.Success);
				
			}else if(state == AdsState.Ready)
			{
				Controllers.stats.Event(14101, StatsActionType.Fail);
			}
		});
		
		
	}

	public void OnClickButton_Buy()
	{
		int nWorkerId = AdministratorManager.s_Instance.TryBuyOneAdmin();

		// Stats are sent only for a positive id; the panel itself is refreshed by the
		// buy-succeeded event.
		if (nWorkerId > 0)
		{
			Controllers.stats.Event(14002, StatsActionType.Click, AdministratorManager.GetInstance().GenerateteStatsInfo(nWorkerId));
		}
	}

	public void OnClickButton_CloseMainPanel()
	{
		SetVisible(false, true);
	}

	public Button GetButtonBuy()
	{
		return _btnBuy;
	}

	public Button GetButtonClose()
	{
		return _btnClose;
	}

	public void ListGoToTop()
	{
		_scrollRect.gameObject.SetActive(false);
		_scrollRect.gameObject.SetActive(true);
		Vector2 pos = Vector2.zero;
		pos.y = 0;
		_scrollRect.normalizedPosition = pos;
	}

	/// <summary>
	/// nIndex is 1-based; values below 1 or above the child count fall back to the first child, and
	/// an empty list leaves the scroll untouched.
	/// </summary>
	public void SetScrollPosition(int nIndex)
	{
		// Forces layout so child positions and sizes are current before they are measured.
		Canvas.ForceUpdateCanvases();
		_containerNotUsing.SetActive(false);
		_containerNotUsing.SetActive(true);
		
		if (nIndex - 1 < 0 || nIndex > _containerNotUsing.transform.childCount)
		{
			nIndex = 1;
		}

		if (_containerNotUsing.transform.childCount == 0)
		{
			return;
		}
		
		RectTransform targetPos = _containerNotUsing.transform.GetChild(nIndex-1).GetComponent<RectTransform>();
		Vector3 offset1 =  _scrollRect.GetComponent<RectTransform>().InverseTransformVector(ConvertLocalPosToWorldPos(targetPos));
		// InverseTransformVector ignores translation, so the difference of the two transformed
		// points equals the local offset from the target's center to the viewport's center.
		Vector3 offset2 = _scrollRect.GetComponent<RectTransform>().InverseTransformVector(ConvertLocalPosToWorldPos(_viewPort)) - offset1;
		offset2.z = 0;
		// Divides the offset by the scrollable range (content size minus viewport size) to turn it
		// into a normalized change. Example: content height 1000, viewport 400 gives range 600; a
		// target 300 units below the viewport center yields 0.5, so a position of 1 becomes 0.5.
		Vector2 moveDirection = new Vector2(offset2.x / (_containerNotUsing.GetComponent<RectTransform>().rect.width - _viewPort.rect.width), offset2.y / (_containerNotUsing.GetComponent<RectTransform>().rect.height - _viewPort.rect.height));
		moveDirection = _scrollRect.GetComponent<ScrollRect>().normalizedPosition - moveDirection;
		moveDirection.x = Mathf.Clamp01(moveDirection.x);
		// Clamping keeps targets near the ends from pushing the position outside 0 to 1.
		moveDirection.y = Mathf.Clamp01(moveDirection.y);
		_scrollRect.normalizedPosition = moveDirection;
	}

	private Vector3 ConvertLocalPosToWorldPos(RectTransform target)
	{
		// Moves the pivot-based local position to the rect's center: with pivot y 1 and height 200
		// the offset is -100.
		Vector3 offset = new Vector3((0.5f - target.pivot.x) * target.rect.size.x, (0.5f - target.pivot.y) * target.rect.size.y, 0);
		Vector3 newPos = target.localPosition + offset;
		return target.parent.TransformPoint(newPos);
	}

	/// <summary>
	/// The list is sorted, so the first Idle counter is the highest-colored one available;
	/// nCounterIndex is left unchanged when none is found.
	/// </summary>
	public UIAdministratorCounter GetHighestAndAvailableAdmin(ref int nCounterIndex)
	{
		for (int i = 0; i < m_lstSortedCounters.Count; i++)
		{
			UIAdministratorCounter counter = m_lstSortedCounters[i];

			if (counter.GetInfo().GetStatus() == WorkStatus.Idle)
			{
				nCounterIndex = i;
				
				return counter;
			}
		}

		return null;
	}

	public void BeginUseAdminAnimation(UIAdministratorCounter counter)
	{
		// The mask stays on until EndUseAdminAnimation hides it.
		_goMaskForAnimation.SetActive(true);

		Vector3 posFormer = counter._containerAll.transform.position;
		UIManager.GetInstance().SetParent(counter._containerAll.gameObject, _goAnimationContainer);
		// Restoring the world position after reparenting keeps the counter from jumping when it
		// enters the animation container.
		counter._containerAll.transform.position = posFormer;

		// Splits the vertical distance to the in-use slot into four steps; from y 100 to y 500 the
		// waypoints are y 200, 300, 400 and then the slot, with x shifted left by 40, 80 and 40
		// before the last leg ends at the slot's x.
		float fDistance = (_goUsingCounterLocation.transform.position.y - posFormer.y) / 4;
		
		Vector3 pos1 = Vector3.zero;
		pos1.x = posFormer.x - 40;
		pos1.y = posFormer.y + fDistance;
		
		Vector3 pos2 = Vector3.zero;
		pos2.x = posFormer.x - 80;
		pos2.y = posFormer.y + 2 * fDistance;
		
		Vector3 pos3 = Vector3.zero;
		pos3.x = posFormer.x - 40;
		pos3.y = posFormer.y + 3 * fDistance;
		
		Action<ITween<Vector3>> onUpdate = (t1) =>
		{
			// The counter may be destroyed by a rebuild while the tween runs, so each update
			// checks it first.
			if (counter)
			{
				counter._containerAll.gameObject.transform.position = t1.CurrentValue;
			}
		};

		Action<ITween<Vector3>> onComplete = t2 =>
		{
			EndUseAdminAnimation();
		};

		// Four legs of 0.125 seconds make the run last 0.5 seconds, and only the last leg calls
		// onComplete.
		float fDurationPerMove = 0.125f;

		
		counter._containerAll.gameObject.Tween("AdminCounterRun", posFormer, pos1, fDurationPerMove, TweenScaleFunctions.Linear, onUpdate, null)
			.ContinueWith(new Vector3Tween().Setup(pos1, pos2, fDurationPerMove, TweenScaleFunctions.Linear, onUpdate))
			.ContinueWith(new Vector3Tween().Setup(pos2, pos3, fDurationPerMove, TweenScaleFunctions.Linear, onUpdate))
			.ContinueWith(new Vector3Tween().Setup(pos3, _goUsingCounterLocation.transform.position, fDurationPerMove, TweenScaleFunctions.Linear, onUpdate, onComplete));
	}

	private List<GameObject> m_lstTemp = new List<GameObject>();
	
	/// <summary>
	/// Destroys everything moved into the animation container, then rebuilds the list without
	/// scrolling.
	/// </summary>
	private void EndUseAdminAnimation()
	{
		_goMaskForAnimation.SetActive(false);

		m_lstTemp.Clear();
		foreach (Transform counterTransform in _goAnimationContainer.transform)
		{
			m_lstTemp.Add(counterTransform.gameObject);
		}

		for (int i = 0; i < m_lstTemp.Count; i++)
		{
			Destroy(m_lstTemp[i]);
		}
		
		UpdateAdminMainPanelInfo(null, true);
	}
}
