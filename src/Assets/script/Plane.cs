/*
 * Controls one vehicle sprite through each stage of its life: parked on a lot, dragged by the
 * mouse, flying back to a lot, running laps around a rounded-rectangle airline, merging with a
 * same-level vehicle, and dropping in as a treasure box that shakes open. Update calls one loop
 * method per behaviour every frame, and each loop returns at once unless its own state
 * (m_ePlaneStatus, m_nTreasureBoxStatus or m_bOpeningTreasureBox) matches. SetPlaneStatus is the
 * single switch between stages: it sets the draw order, trail, box state and the model's running
 * or idle status, then refreshes the start belt's count. A lap is four straight segments joined by
 * four 90-degree arcs, and frame time left over at a segment end is carried into the next segment
 * by recursion. The static scratch vectors are shared by every instance, so they hold meaning only
 * within a single call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.Rendering;

public class Plane : MonoBehaviour {
	/// <summary>
	/// Drives draw order: SetLevel and GetSortingOrderByLevel use level * 10, so higher levels draw
	/// above lower ones.
	/// </summary>
	int m_nLevel = 1;		
	public static Vector2 MERGE_EFFECT_OFFSET = new Vector2(0, -0.2f);
	/// <summary>
	/// Both trail arrays are indexed by the current district index in SetTailStatus, so each needs
	/// an entry for every district index.
	/// </summary>
	public GameObject[] m_aryTailSlow;
	public GameObject[] m_aryTailFast;
	/// <summary>
	/// Overwritten with the current district's entries on every SetTailStatus call.
	/// </summary>
	public GameObject _tailSlow;
	public GameObject _tailFast;

	public SortingGroup _sortingGroup;
	public BaseScale _basescaleBox;

	public BaseScale _BaseScale;
	public BaseShake _BaseShake;

	/// <summary>
	/// Used while dragging, merging or flying to a lot, so the moving plane draws above parked
	/// planes, whose order is level * 10.
	/// </summary>
	public static int HIGHEST_SORTING_ORDER = 10000;

	const int TRAIL_STATUS_NOT_VISIBLE = 0;
	const int TRAIL_STATUS_VISIBLE_SLOW = 1;
	const int TRAIL_STATUS_VISIBLE_FAST = 2;

	/// <summary>
	/// Box lifecycle: dropping, then visible (BoxWaitingLoop counts 5 seconds there), then auto
	/// opened.
	/// </summary>
	const int TREASURE_STATUS_INVISIBLE = 0;
	const int TREASURE_STATUS_DROPPING = 1;
	const int TREASURE_STATUS_VISIBLE = 2;
	const int TREASURE_STATUS_AUTO_OPENED = 3;

	/// <summary>
	/// Scratch vectors shared by all instances; nothing may rely on their value between calls.
	/// </summary>
	static Vector3 vecTempPos = new Vector3();
	static Vector3 vecTempPos1 = new Vector3();

	Main.ePlaneStatus m_ePlaneStatus = Main.ePlaneStatus.idle;
	Main.ePosType m_ePosType = Main.ePosType.bottom;

	float m_fRunningSpeed = 0;									// 跑动速度。跑一圈的时间（秒）
	/// <summary>
	/// This value and fRunningSpeedPerFrame are identical copies made in CalculateRunningSpeed;
	/// despite the name, Run_NewVer multiplies them by deltaTime, so they are distance per second.
	/// </summary>
	float m_fRunningSpeedPerFrame = 0;
	float fRunningSpeedPerFrame = 0f;									// optimized float :m_fRunningSpeedPerFrame;
	float fAngleSpeedOfTheTurnPerFrame = 0f;                            // optimized float :m_fAngleSpeedOfTheTurnPerFrame;
	/// <summary>
	/// Degrees per second, computed so that a 90-degree arc takes as long as running LENGTH_OF_TURN
	/// at the straight speed.
	/// </summary>
	float m_fAngleSpeedOfTheTurnPerFrame = 0;							// 转弯时的角速度。度/秒

	/// <summary>
	/// Progress through the current arc, from 0 up to 90; reset to 0 whenever a straight segment
	/// hands over to a turn.
	/// </summary>
	float m_fCurAngle = 0;										// 转弯时的角度
	Lot m_Lot = null;											// 停在哪个停车位。每辆车泊车时都会指定停车位
	Lot m_FlyingDestLot = null;									// 正在飞往哪个位置
	public SpriteRenderer m_srMain;
	public SpriteRenderer m_srForMergeAnimation;
	public SpriteRenderer m_srBox;
	/// <summary>
	/// Velocity chosen in BeginRunToLot so that the remaining distance would be covered in 0.2
	/// seconds.
	/// </summary>
	Vector2 m_vecRunningToLotSpeed;
	public GameObject m_goEffectJet;
	public GameObject m_goContainerEffects;				// 粒子特效/动画特效均挂在这

	public GameObject m_gocontainerMain;
	Plane m_ToMergePlane = null;
	/// <summary>
	/// Merge animation phase: 1 sprites move apart, 2 hold, 3 move back together; Merging ignores
	/// any other value.
	/// </summary>
	int m_nMergingAnimationStatus = 0;
	float m_fMergingWaitTimeElapse = 0;

	Sprite m_sprRunningAvatar = null;
	Sprite m_sprParkingAvatar = null;

	public GameObject _containerTreasureBox;

	Vector3 m_vecStartPosOfSegment = Vector3.zero;		// 在每条边的起始点位置

	DateTime m_dtLastCollectCoinTime;					// 上次累积的收益

	AutomobileInfo m_modelAutomobileInfo = null;		

	/// <summary>
	/// -1 makes the next Run see a change against the district promote and recalculate the speed.
	/// </summary>
	float m_fCurSpeedPromote = -1;

	/// <summary>
	/// Gap between the grab point and the plane's world position, so the plane keeps its offset
	/// under the cursor while dragged.
	/// </summary>
	Vector3 m_vecOffsetWhenBeginDrag = Vector2.zero;

	Vector3 m_vecBeginDragPlanePos;			// 开始拖拽时飞机的位置
	Vector3 m_vecBeginDragMousePos;			// 开始拖拽时鼠标的位置

	float m_fRunToLotTime = 0;				// 飞到多久后停泊在停车位

	/// <summary>
	/// True means no money event is pending. The left segment clears it each frame and
	/// ProcessMoneyTrigger sets it after firing, which limits the event to one per lap.
	/// </summary>
	bool m_bMoneyTriggered = true;			// 是否已经触发掉钱事件
	public void SetLastCollectCoinTime(DateTime dtTime)
    {
		m_dtLastCollectCoinTime = dtTime;
    }

	public DateTime GetLastCollectCoinTime()
    {
		return m_dtLastCollectCoinTime;
    }

	public void SetModelInfo(AutomobileInfo auto_info)
    {
		m_modelAutomobileInfo = auto_info;
    }

	public AutomobileInfo GetModelAutomobileInfo()
    {
		return m_modelAutomobileInfo;
    }

	/// <summary>
	/// Effects parented to this plane by DelayPlayMergeSucceedAnimation.
	/// </summary>
	List<GameObject> m_lstBoundEffects = new List<GameObject>();
	public void ClearBoundEffects()
	{
		for( int i = 0;i < m_lstBoundEffects.Count;i++)
        {
			m_lstBoundEffects[i].SetActive(false);
        }
	}

	/// <summary>
	/// Returns the plane to a neutral parked state. It also clears the lot through SetLot(null), so
	/// SetLot must run before BeginRun, EndRunToLot or RecycleMe, which all dereference m_Lot.
	/// </summary>
	public void Reset()
    {
		ClearBoundEffects();

		m_bMoneyTriggered = true;

		m_fCurSpeedPromote = -1;
		m_fRunToLotTime = 0;
		ClearToMergeDic();
		SetLot(null);
		m_FlyingDestLot = null;
		_containerTreasureBox.SetActive(false);
		m_gocontainerMain.SetActive(true);
		_BaseShake.SetStatus(0);

		m_bOpeningTreasureBox = false;
		SetTreasureBoxStatus(TREASURE_STATUS_INVISIBLE);

		Rotate(0);

		m_fWaitingTimeElapse = 0;
		m_nTreasureBoxStatus = 0;
    }

    void Awake()
    {
    }

	void Start()
	{
	}
	// Update is called once per frame
	void Update ()
	{
		// OnMouseDrag is also called explicitly here each frame. ProcessTap runs first, so on
		// release the plane switches to running_to_lot and the drag step no longer moves it that
		// frame.
		BoxWaitingLoop();

		ProcessTap();
		OnMouseDrag();
		Run();
		TriggerMoney();
		RunningToLot();	
		Merging();
		TreasureBoxDropLoop();
		OpeningTreasureBoxLoop();
	}

    private void FixedUpdate()
    {
       
    }

    /// <summary>
    /// Faces the plane along its straight segment: left 0, top -90, right 180, bottom 90 degrees.
    /// Arc types match no case and leave the rotation unchanged.
    /// </summary>
    public void RotateByPosType()
    {
        switch (GetPosType())
        {
            case Main.ePosType.left:
                {
                    transform.localRotation = Quaternion.identity;
                }
                break;
            case Main.ePosType.top:
                {
                    transform.localRotation = Quaternion.identity;
                    transform.Rotate(0f, 0f, -90f);
                }
                break;
            case Main.ePosType.right:
                {
                    transform.localRotation = Quaternion.identity;
                    transform.Rotate(0f, 0f, 180f);
                }
                break;
            case Main.ePosType.bottom:
                {
                    transform.localRotation = Quaternion.identity;
                    transform.Rotate(0f, 0f, 90f);
                }
                break;
        }
    }

    /// <summary>
    /// Snaps position and heading to the start of the current straight segment, which discards any
    /// small error left by the arc calculation.
    /// </summary>
    public void SetInitPosAndRotateOfSeg()
    {
        RotateByPosType();
        SetPos(AirlineManager.GetInstance().GetStartPosOfSeg(GetPosType()));
    }

	static Vector3 vecCenter = new Vector3();
    /// <summary>
    /// Advances the plane along the lap by fDeltaTime, where zero means use this frame's
    /// Time.deltaTime. When a segment ends mid-frame, the remaining time is passed on recursively.
    /// Example: on the left segment with y 4.9, the corner at y 5, speed 2 and dt 0.1, the offset
    /// of 0.2 overshoots; the time to the corner is (5 - 4.9) / 2 = 0.05, and the other 0.05
    /// seconds is spent in left_top.
    /// </summary>
    public void Run_NewVer(float fDeltaTime = 0)
    {
        Main.ePosType eType = GetPosType();

		if(fDeltaTime == 0)
        {
			fDeltaTime = Time.deltaTime;
        }

		float fAngleSpeedPerFrame = fAngleSpeedOfTheTurnPerFrame * fDeltaTime;

		float fOffset = 0;

		vecTempPos = GetPos();

		switch (eType)
        {
			case Main.ePosType.left:
				{
					// Clearing the flag here arms the single money event that ProcessMoneyTrigger
					// fires later on the right segment.
					m_bMoneyTriggered = false;
					fOffset = fRunningSpeedPerFrame * fDeltaTime;
					if (vecTempPos.y + fOffset >= AirlineManager.s_Instance.m_vecLeftTop.y)
					{
						SetPosType(Main.ePosType.left_top);
						m_fCurAngle = 0;

						// Time needed to reach the corner at full speed; subtracting it from
						// fDeltaTime gives the time left for the arc.
						float fTimeItRest = (AirlineManager.s_Instance.m_vecLeftTop.y - vecTempPos.y) / fRunningSpeedPerFrame;

						float fTimeRunned = fDeltaTime - fTimeItRest;

						Run_NewVer(fTimeRunned);
					}
					else
					{
						vecTempPos.y += fOffset;
						SetPos(vecTempPos);
					}
				}
				break;
			case Main.ePosType.left_top:
				{
					// If this frame's angular step would reach 90 degrees, the arc is finished and
					// the plane snaps onto the start of the next straight.
					if (m_fCurAngle + fAngleSpeedPerFrame >= 90)
					{
						SetPosType(Main.ePosType.top);
						SetInitPosAndRotateOfSeg();

						float fTimeItRest = (90 - m_fCurAngle) / fAngleSpeedOfTheTurnPerFrame;

						float fTimeRunned = fDeltaTime - fTimeItRest;

						Run_NewVer(fTimeRunned);
					}
					else
					{
						m_fCurAngle += fAngleSpeedPerFrame;

						transform.localRotation = Quaternion.identity;
						// Heading turns from 0 toward -90, continuing into the top segment's fixed
						// -90.
						transform.Rotate(0f, 0f, -m_fCurAngle);

						{
							vecCenter = AirlineManager.s_Instance.m_vecCenterLeftTop;

							// Taking the angle in degrees as the 90 bound does: at 0 the point
							// lies TURN_RADIUS left of the arc center, and at 90 it lies
							// TURN_RADIUS above it, where the top segment begins.
							vecTempPos.x = vecCenter.x - GalsaRelMath.Cos(m_fCurAngle) * Main.s_Instance.TURN_RADIUS;
							vecTempPos.y = vecCenter.y + GalsaRelMath.Sin(m_fCurAngle) * Main.s_Instance.TURN_RADIUS;

							SetPos(vecTempPos);
						}
					}
				}
				break;
			case Main.ePosType.top:
				{
					vecTempPos = GetPos();
					fOffset = fRunningSpeedPerFrame * fDeltaTime;
					if (vecTempPos.x + fOffset >= AirlineManager.s_Instance.m_vecRightTop.x)
					{
						SetPosType(Main.ePosType.right_top);
						m_fCurAngle = 0;

						float fTimeItRest = (AirlineManager.s_Instance.m_vecRightTop.x - vecTempPos.x) / fRunningSpeedPerFrame;

						float fTimeRunned = fDeltaTime - fTimeItRest;

						Run_NewVer(fTimeRunned);
					}
					else
					{
						vecTempPos.x += fOffset;
						SetPos(vecTempPos);
					}
				}
				break;
			case Main.ePosType.right_top:
				{
					// Same finish test as the other arcs; the leftover time from (90 - angle) /
					// angular speed continues on the right segment.
					if (m_fCurAngle + fAngleSpeedPerFrame >= 90)
					{
						SetPosType(Main.ePosType.right);
						SetInitPosAndRotateOfSeg();

						float fTimeItRest = (90 - m_fCurAngle) / fAngleSpeedOfTheTurnPerFrame;

						float fTimeRunned = fDeltaTime - fTimeItRest;

						Run_NewVer(fTimeRunned);
					}
					else
					{
						m_fCurAngle += fAngleSpeedPerFrame;

						transform.localRotation = Quaternion.identity;
						// Heading continues from the top segment's -90 toward -180.
						transform.Rotate(0f, 0f, -90 - m_fCurAngle);

						{
							vecCenter = AirlineManager.s_Instance.m_vecCenterRightTop;

							// At 0 the point lies TURN_RADIUS above the center; at 90 it lies
							// TURN_RADIUS to the right, where the right segment starts.
							vecTempPos.x = vecCenter.x + GalsaRelMath.Sin(m_fCurAngle) * Main.s_Instance.TURN_RADIUS;
							vecTempPos.y = vecCenter.y + GalsaRelMath.Cos(m_fCurAngle) * Main.s_Instance.TURN_RADIUS;

							SetPos(vecTempPos);
						}
					}
				}
				break;
			case Main.ePosType.right:
				{
					fOffset = fRunningSpeedPerFrame * fDeltaTime;
					// The right segment runs downward, so the test and the remaining distance are
					// mirrored compared with the left segment.
					if (vecTempPos.y - fOffset <= AirlineManager.s_Instance.m_vecRightBottom.y)
					{
						SetPosType(Main.ePosType.right_bottom);
						m_fCurAngle = 0;

						float fTimeItRest = (vecTempPos.y - AirlineManager.s_Instance.m_vecRightBottom.y) / fRunningSpeedPerFrame;

						float fTimeRunned = fDeltaTime - fTimeItRest;

						Run_NewVer(fTimeRunned);
					}
					else
					{
						vecTempPos.y -= fOffset;
						SetPos(vecTempPos);
					}
				}
				break;
			case Main.ePosType.right_bottom:
				{
					if (m_fCurAngle + fAngleSpeedPerFrame >= 90)
					{
						SetPosType(Main.ePosType.bottom);
						SetInitPosAndRotateOfSeg();

						float fTimeItRest = (90 - m_fCurAngle) / fAngleSpeedOfTheTurnPerFrame;

						float fTimeRunned = fDeltaTime - fTimeItRest;

						Run_NewVer(fTimeRunned);
					}
					else
					{
						m_fCurAngle += fAngleSpeedPerFrame;

						transform.localRotation = Quaternion.identity;
						// Heading continues from -180 toward -270.
						transform.Rotate(0f, 0f, -180 - m_fCurAngle);

						{
							vecCenter = AirlineManager.s_Instance.m_vecCenterRightBottom;

							// At 0 the point lies TURN_RADIUS right of the center; at 90 it lies
							// TURN_RADIUS below it.
							vecTempPos.x = vecCenter.x + GalsaRelMath.Cos(m_fCurAngle) * Main.s_Instance.TURN_RADIUS;
							vecTempPos.y = vecCenter.y - GalsaRelMath.Sin(m_fCurAngle) * Main.s_Instance.TURN_RADIUS;

							SetPos(vecTempPos);
						}
					}
				}
				break;
			case Main.ePosType.bottom:
				{
					fOffset = fRunningSpeedPerFrame * fDeltaTime;
					// The bottom segment runs toward smaller x, ending at the left-bottom corner.
					if (vecTempPos.x - fOffset <= AirlineManager.s_Instance.m_vecLeftBottom.x)
					{
						SetPosType(Main.ePosType.left_bottom);
						m_fCurAngle = 0;

						float fTimeItRest = (vecTempPos.x - AirlineManager.s_Instance.m_vecLeftBottom.x) / fRunningSpeedPerFrame;

						float fTimeRunned = fDeltaTime - fTimeItRest;

						Run_NewVer(fTimeRunned);
					}
					else
					{
						vecTempPos.x -= fOffset;
						SetPos(vecTempPos);
					}
				}
				break;
			case Main.ePosType.left_bottom:
				{
					if (m_fCurAngle + fAngleSpeedPerFrame >= 90)
					{
						SetPosType(Main.ePosType.left);
						SetInitPosAndRotateOfSeg();

						float fTimeItRest = (90 - m_fCurAngle) / fAngleSpeedOfTheTurnPerFrame;

						float fTimeRunned = fDeltaTime - fTimeItRest;

						Run_NewVer(fTimeRunned);
					}
					else
					{
						m_fCurAngle += fAngleSpeedPerFrame;

						transform.localRotation = Quaternion.identity;
						// Heading continues from -270 toward -360, which matches the left
						// segment's 0.
						transform.Rotate(0f, 0f, -270f - m_fCurAngle);

						{
							vecCenter = AirlineManager.s_Instance.m_vecCenterLeftBottom;

							// At 0 the point lies TURN_RADIUS below the center; at 90 it lies
							// TURN_RADIUS to its left, where the left segment starts again.
							vecTempPos.x = vecCenter.x - GalsaRelMath.Sin(m_fCurAngle) * Main.s_Instance.TURN_RADIUS;
							vecTempPos.y = vecCenter.y - GalsaRelMath.Cos(m_fCurAngle) * Main.s_Instance.TURN_RADIUS;

							SetPos(vecTempPos);
						}
					}
				}
				break;
		}
    }

	/// <summary>
	/// Runs only while the plane is on the airline. Speed is recomputed only when the district's
	/// live speed promote differs from the value used at the last calculation, for example when a
	/// boost starts or ends.
	/// </summary>
	public void Run()
	{
		if(GetPlaneStatus() != Main.ePlaneStatus.running_on_airline)
        {
			return;
        }

		float fSpeedPromote = MapManager.GetInstance().GetCurDistrict().GetRealtimeSpeedPromote();
		if(m_fCurSpeedPromote != fSpeedPromote)
        {
			CalculateRunningSpeed();
		}

		ProcessMoneyTrigger();

		Run_NewVer();
	}

	/// <summary>
	/// Fires the money event once per lap. It waits until the plane is on the right segment, which
	/// moves downward, and its world y drops below the trigger point's y.
	/// </summary>
	private void ProcessMoneyTrigger()
    {
		if (m_bMoneyTriggered == true)
		{
			return;
		}

		if(GetPosType() != Main.ePosType.right)
        {
			return;
        }

		if(GetAbsolutePos().y < MoneyTrigger.GetInstance().GetTriggerPointAbsolutePos().y)
        {
			MoneyTrigger.GetInstance().TriggerMoney(this);

			m_bMoneyTriggered = true;
		}
	}

	public void EndRunOnAirline()
    {
		SetTailStatus(TRAIL_STATUS_NOT_VISIBLE);
    }

	/// <summary>
	/// Main chooses the position, segment type and arc angle. BeginRun(0) does not derive a segment
	/// type, so the type and angle are set straight after it. Only straight types are placed here;
	/// for an arc type the next Run_NewVer step computes the position from the angle.
	/// </summary>
	public void BeginRun_RandomPos()
    {
		float fPosX = 0;
		float fPosY = 0;
		Main.ePosType eType = Main.ePosType.left;
		float fAngle = 0;

		Main.s_Instance.RandomPlaneRunningPos( ref fPosX , ref fPosY , ref eType , ref fAngle );

		BeginRun(0);
		SetCurAngle(fAngle);
		SetPosType(eType);

		switch (eType)
        {
			case Main.ePosType.left:
			case Main.ePosType.right:
            case Main.ePosType.top:
            case Main.ePosType.bottom:
				{
					vecTempPos.x = fPosX;
					vecTempPos.y = fPosY;
					vecTempPos.z = -1;
					SetPos( vecTempPos );

					RotateByPosType();
				}
				break;

        }
    }

	// 开始在空中飞行
	public void BeginRun( int nLocationIndex = 0 )
	{
		// Suppresses the money event until the plane has passed through the left segment once.
		m_bMoneyTriggered = true;

		SetLastCollectCoinTime(Main.GetSystemTime());

		GetModelAutomobileInfo().SetStatus( AutomobileStatus.Running );

		// The lot shows the plane's avatar while the plane is away; EndRunToLot hides it again.
		m_Lot.SetBoundPlaneAvatarVisible( true );

		SetTailStatus(TRAIL_STATUS_VISIBLE_SLOW);

		Main.s_Instance.BeginRun(this);

		if(nLocationIndex == -1)
        {
			Main.ePosType eType = AirlineManager.s_Instance.CheckPosTypeByRealtimePos( GetPos() );
			SetPosType( eType );
			AirlineManager.s_Instance.CalculateAndSetStartMoveStatus( this , GetPos() , eType );
		}

		// Set before CalculateRunningSpeed, because SetPlaneStatus hides the trail for any other
		// status and this keeps the trail that CalculateRunningSpeed chooses.
		SetPlaneStatus(Main.ePlaneStatus.running_on_airline);

		CalculateRunningSpeed();

		m_Lot.SetFlyingMark(true);

		m_srMain.sprite = m_sprRunningAvatar; // 开始飞行时，换成飞行头像
	}

	/// <summary>
	/// Example: level 3 gives 30, always below HIGHEST_SORTING_ORDER for levels under 1000.
	/// </summary>
	public int GetSortingOrderByLevel()			// 根据等级决定渲染顺序
    {
		return GetLevel() * 10;
    }

	/// <summary>
	/// Every status change passes through here. Moving states draw on top, and leaving treasure_box
	/// cancels the shake and hides the box state. Only running_on_airline keeps a trail and marks
	/// the model as running. The start belt recounts running planes after each change.
	/// </summary>
	public void SetPlaneStatus( Main.ePlaneStatus eStatus )
	{
		EndShowCollisionEffect();

		m_ePlaneStatus = eStatus;

		if (m_ePlaneStatus == Main.ePlaneStatus.dragging || m_ePlaneStatus == Main.ePlaneStatus.merging || m_ePlaneStatus == Main.ePlaneStatus.running_to_lot)
        {
			m_srMain.sortingOrder = HIGHEST_SORTING_ORDER;
        }
		else
        {
			m_srMain.sortingOrder = GetSortingOrderByLevel();
        }

		if (m_ePlaneStatus != Main.ePlaneStatus.treasure_box)
        {
			_BaseShake.SetStatus(0);

			m_bOpeningTreasureBox = false;
			SetTreasureBoxStatus(TREASURE_STATUS_INVISIBLE);
		}

		if( m_ePlaneStatus != Main.ePlaneStatus.running_on_airline)
        {
			SetTailStatus(TRAIL_STATUS_NOT_VISIBLE);
		}

		if(m_ePlaneStatus == Main.ePlaneStatus.running_on_airline)
        {
			GetModelAutomobileInfo().SetStatus(AutomobileStatus.Running);
		}
		else
        {
			GetModelAutomobileInfo().SetStatus(AutomobileStatus.Idle);
		}

		StartBelt.GetInstance().UpdateRunningPlaneNum();
	}

	public Main.ePlaneStatus GetPlaneStatus()
	{
		return m_ePlaneStatus;
	}

	public float GetcurAngle()
    {
		return m_fCurAngle;
    }

	public void SetCurAngle(float fAngle)
    {
		m_fCurAngle = fAngle;
    }

	public Main.ePosType GetPosType()
    {
		return m_ePosType;
    }

	/// <summary>
	/// Forces z to fZ, -1 by default; dragging passes -100 to lift the plane in front of parked
	/// ones.
	/// </summary>
	public void SetAbsolutePos( Vector3 pos , float fZ = -1 )
    {
		pos.z = fZ;
		transform.position = pos;
	}

	public void SetPos(Vector3 pos, float fZ = -1)
    {
		pos.z = fZ;
		transform.localPosition = pos;
	}

	public void Rotate( float fAngle)
    {
		transform.localRotation = Quaternion.identity;
		transform.Rotate(0f, 0f, fAngle);
    }

	public Vector3 GetAbsolutePos()
    {
		return transform.position;
	}

	public Vector3 GetPos()
	{
		return transform.localPosition;
    }

	public float GetAngle()
    {
		return m_fCurAngle;
    }

	/// <summary>
	/// Base speed is PERIMETER divided by the model's base speed. Example: PERIMETER 20 and base 10
	/// give 2 units per second; with promote 1.5 this becomes 3 and the fast trail shows. With
	/// LENGTH_OF_TURN 1.5 a turn then takes 0.5 seconds, which is 180 degrees per second. A promote
	/// of 1 or less leaves the speed unchanged but is still stored.
	/// </summary>
	public void CalculateRunningSpeed()
	{
		m_fRunningSpeed = (float)(Main.s_Instance.PERIMETER / DataManager.GetInstance().GetAutoBaseSpeed(GetId()));

		float fSpeedPromote = MapManager.GetInstance().GetCurDistrict().GetRealtimeSpeedPromote();
		if( fSpeedPromote > 1)
        {
			SetTailStatus(TRAIL_STATUS_VISIBLE_FAST);

			m_fRunningSpeed *= (fSpeedPromote);
        }
		else
        {
			SetTailStatus(TRAIL_STATUS_VISIBLE_SLOW);
        }

		m_fCurSpeedPromote = fSpeedPromote;

		float fTimeToRunTheTurn = Main.s_Instance.LENGTH_OF_TURN / m_fRunningSpeed;
		m_fAngleSpeedOfTheTurnPerFrame = 90f / fTimeToRunTheTurn;

		m_fRunningSpeedPerFrame = m_fRunningSpeed;

		fRunningSpeedPerFrame = m_fRunningSpeedPerFrame;
		fAngleSpeedOfTheTurnPerFrame = m_fAngleSpeedOfTheTurnPerFrame;
	}

	/// <summary>
	/// Requires the model info to be set, because the parking avatar (variant 0) and running avatar
	/// (variant 1) are looked up by district and model id. Returns the district's UpdateTrackLevel
	/// result, which EndMerging uses to choose the vibration length.
	/// </summary>
	public bool SetLevel( int nLevel )
	{
		m_srMain.sortingOrder = nLevel * 10; // 根据等级设定先后顺序

		m_nLevel = nLevel;

		int nDistrict = MapManager.s_Instance.GetCurDistrict().GetId();
		m_sprParkingAvatar = 	ResourceManager.s_Instance.GetAutomobileSprite( nDistrict , GetModelAutomobileInfo().GetId() , 0 );
		m_sprRunningAvatar = 	ResourceManager.s_Instance.GetAutomobileSprite( nDistrict , GetModelAutomobileInfo().GetId() , 1 );

		SetSprite( m_sprParkingAvatar );

		return MapManager.s_Instance.m_CurDistrict.UpdateTrackLevel( nLevel, false );
	}

	public int GetId()
	{
		return m_modelAutomobileInfo.GetId();
	}

	public int GetLevel()
	{
		return m_nLevel;
	}

	public void SetPosType( Main.ePosType eType )
	{
		m_ePosType = eType;
	}

	/// <summary>
	/// A non-null lot also writes its id into the model's position index; null leaves that index
	/// unchanged.
	/// </summary>
	public void SetLot( Lot lot )
	{

		m_Lot = lot;
		if(m_Lot)
        {
			SetPosIndex(m_Lot.GetId());
		}
	}

	public void SetPosIndex( int nLotIndex )
	{
        m_modelAutomobileInfo.SetPosIndex(nLotIndex);
    }

	public Lot GetLot()
	{
		return m_Lot;
	}

	public Sprite GetAvatar()
    {
		return m_srMain.sprite;
    }

	/// <summary>
	/// Unity's click callback. A treasure box opens on click, and any other non-idle plane ignores
	/// the click. An idle plane records its grab offset, enters dragging, becomes Main's current
	/// dragged plane and asks Main to highlight lots it can merge with.
	/// </summary>
	public void OnMouseDown()
	{
		if(GetPlaneStatus() != Main.ePlaneStatus.idle)
        {
			if(GetPlaneStatus() == Main.ePlaneStatus.treasure_box)
            {
				BeginOpenTreasureBox();
            }
			return;

		}

		m_vecBeginDragMousePos = Camera.main.ScreenToWorldPoint( Input.mousePosition );
		m_vecBeginDragPlanePos = transform.localPosition;

		if( GetPlaneStatus() == Main.ePlaneStatus.idle && m_Lot )
        {
			m_Lot.SetBoundPlaneAvatarVisible( true );
		}

		m_vecOffsetWhenBeginDrag = m_vecBeginDragMousePos - GetAbsolutePos();

		SetPlaneStatus( Main.ePlaneStatus.dragging );
		Main.s_Instance.m_CurDraggingPlane = this;
		Main.s_Instance.ShowCanMergeLots(true, this);
	}

	public void RecycleMe()
    {
		m_Lot.SetPlane( null, true );
	}

	/// <summary>
	/// On left-button release, a dragged plane flies to whatever m_Lot holds at that moment.
	/// </summary>
	public void ProcessTap()
	{
		if( Input.GetMouseButtonUp(0) )
		{
			if( GetPlaneStatus() == Main.ePlaneStatus.dragging )
			{
				BeginRunToLot( m_Lot );
			}
		}
	}

	/// <summary>
	/// The cap comes from the current district, so the same level can be maximal in one district
	/// and not in another.
	/// </summary>
	public bool IsMaxLevel()
    {
		int nMaxLevel = DataManager.GetInstance().GetMaxAutomobileLevel(MapManager.s_Instance.GetCurDistrict().GetId());
		return GetLevel() >= nMaxLevel;
    }

	public void OnMouseUp()
	{
	}

	/// <summary>
	/// temp keeps other's lot from before SetPlane runs. Both planes then fly to their lots with
	/// the recommend_buy pop-in scale, and this plane's lot is reassigned last.
	/// </summary>
	public void SwapLot( Plane other )
	{
		Lot temp = other.GetLot();

		GetLot().SetPlane(other, false);
		other.BeginRunToLot(other.GetLot());
		other.SetBaseScaleParams(Def.eAutoBaseScaleType.recommend_buy);
		other._BaseScale.BeginScale(false, 0);

		SetBaseScaleParams(Def.eAutoBaseScaleType.recommend_buy);
		_BaseScale.BeginScale(false, 0);

		SetPlaneStatus(Main.ePlaneStatus.idle);
		temp.SetPlane(this, false);

		BeginRunToLot(GetLot());
	}

	public void BeginScale()
	{
		_BaseScale.m_fInitScale = Lot.PlaneScaleVec.x;
		_BaseScale.BeginScale(false , 0);
	}

	/// <summary>
	/// Target is Main's lot-local position. Example: 1 unit away gives a velocity of 5 units per
	/// second, arriving after about 0.2 seconds; the 0.25-second timer ends the flight in any case.
	/// </summary>
	public void BeginRunToLot( Lot lot )
	{
		m_FlyingDestLot = lot;

		SetPlaneStatus(Main.ePlaneStatus.running_to_lot);

		m_vecRunningToLotSpeed = (Main.s_Instance.GetLocalPosOnLot() - GetPos()) / 0.2f;

		m_srMain.sprite = m_sprParkingAvatar;

		m_fRunToLotTime = 0.25f;
	}
	
	/// <summary>
	/// Ends either on the timer or as soon as either axis reaches or passes the target. An axis
	/// with zero velocity counts as arrived, and because the test is bx || by the flight then ends
	/// that frame. EndRunToLot snaps to the exact spot either way.
	/// </summary>
	void RunningToLot()
	{
		if( GetPlaneStatus() != Main.ePlaneStatus.running_to_lot )
        {
			return;
        }

		m_fRunToLotTime -= Time.deltaTime;
		if( m_fRunToLotTime <= 0 )
		{
			EndRunToLot();
			return;
        }

		m_srMain.sortingOrder = HIGHEST_SORTING_ORDER ;
		vecTempPos = GetPos();

		vecTempPos.x += m_vecRunningToLotSpeed.x * Time.deltaTime;
		vecTempPos.y += m_vecRunningToLotSpeed.y * Time.deltaTime;

		vecTempPos.z = -100;

		SetPos(vecTempPos, -100);

		bool bx = false;
		bool by = false;
		if(m_vecRunningToLotSpeed.x > 0 )
        {
			if(vecTempPos.x >= Main.s_Instance.GetLocalPosOnLot().x)
            {
				bx = true;
			}
		}
		else if(m_vecRunningToLotSpeed.x < 0)
        {
			if (vecTempPos.x <= Main.s_Instance.GetLocalPosOnLot().x)
			{
				bx = true;
			}
		}
        else
        {
			bx = true;
        }

		if (m_vecRunningToLotSpeed.y > 0)
		{
			if (vecTempPos.y >= Main.s_Instance.GetLocalPosOnLot().y)
			{
				by = true;
			}
		}
		else if (m_vecRunningToLotSpeed.y < 0)
		{
			if (vecTempPos.y <= Main.s_Instance.GetLocalPosOnLot().y)
			{
				by = true;
			}
		}
		else
		{
			by = true;
		}

		if(bx || by)
        {
			EndRunToLot();
        }
	}

	/// <summary>
	/// Coroutine form of SetAsHighest that applies the order after fDelayTime seconds.
	/// </summary>
	IEnumerator SetAsHighest( bool bHighest , float fDelayTime = 0 )
	{
		yield return new WaitForSeconds( fDelayTime );
		SetAsHighest( bHighest ); 
	}

	public void SetAsHighest( bool bHighest )
	{
		if( bHighest )
		{
			m_srMain.sortingOrder = HIGHEST_SORTING_ORDER;
		}
		else
		{
			m_srMain.sortingOrder = GetSortingOrderByLevel();
		}
	}

	/// <summary>
	/// Needs a non-null m_Lot. It snaps to the exact lot position and scale, makes the plane idle,
	/// hides the lot's placeholder avatar and clears its flying mark.
	/// </summary>
	public void EndRunToLot( )
	{
		m_srMain.sortingOrder = GetLevel() * 10; // 根据等级决定渲染顺序

		SetPlaneStatus(Main.ePlaneStatus.idle);
		m_Lot.SetBoundPlaneAvatarVisible( false );

		m_Lot.SetFlyingMark(false);

		vecTempPos = Main.s_Instance.GetLocalPosOnLot();
		vecTempPos.z = -1;
		transform.localPosition = vecTempPos;
		transform.localScale = Lot.PlaneScaleVec;

		m_modelAutomobileInfo.SetPosIndex( m_Lot.GetId() );
	}

	/// <summary>
	/// If Main refuses a new runner, the configured message 10018 is shown and the plane flies back
	/// to its lot. Otherwise it starts from where it was dropped.
	/// </summary>
	public void OnDropOntoStartRunningBelt()
	{
		if( Main.s_Instance.CheckIfCanRun() == false )
		{
			UIMsgBox.s_Instance.ShowMsg( Configures.GetInfo( 10018 ) , NotificationCenter.eCallBackEventType.none , 1 );
			BeginRunToLot(GetLot());
			return;
		}

		BeginRun(-1);                                                                                                                               
	}

	/// <summary>
	/// Places the plane at the cursor's world point minus the grab offset, at z -100 so it draws in
	/// front.
	/// </summary>
	public void OnMouseDrag()
	{
		if (GetPlaneStatus() != Main.ePlaneStatus.dragging)
		{
			return;
		}

		vecTempPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		vecTempPos -= m_vecOffsetWhenBeginDrag;

		vecTempPos.z = -100;

		SetAbsolutePos(vecTempPos, -100);
	}

	public void BeginShowCollisionEffect()
	{

	}

	/// <summary>
	/// Restores the untinted colour; SetPlaneStatus calls it on every status change.
	/// </summary>
	public void EndShowCollisionEffect()
	{
		m_srMain.color = Color.white;
	}

	/// <summary>
	/// Candidate merge partners keyed by the id of the candidate's lot, which is why removal looks
	/// up other_plane's lot.
	/// </summary>
	Dictionary<int , Plane> m_dicToMerge = new Dictionary<int , Plane>();
	private void RemoveFromToMergeDic( Plane other_plane )
    {
		m_dicToMerge.Remove( other_plane.GetLot().GetId() );
	}

	private void ClearToMergeDic()
    {
		m_dicToMerge.Clear();
	}

	/// <summary>
	/// Returns the closest candidate that still exists and still has this plane's level, or null if
	/// there is none. Distance is measured in 2D, so z is ignored.
	/// </summary>
	private Plane GetNearestPlaneToMerge()
	{
		Plane otherPlane = null;
		float curDistance = 0;
		bool bFirst = true;
		float fDistanceToCur = 0;

		foreach (KeyValuePair<int, Plane> item in m_dicToMerge)
		{
			if( item.Value == null )
				continue;

			// 等级已改变，不叠合
			if( item.Value.GetLevel() != GetLevel() )
				continue;

			if (bFirst)
			{
				curDistance = Vector2.Distance(GetAbsolutePos(), item.Value.GetAbsolutePos());
				bFirst = false;
				otherPlane = item.Value;
			}

			fDistanceToCur = Vector2.Distance(GetAbsolutePos(), item.Value.GetAbsolutePos());
			if (fDistanceToCur < curDistance)
			{
				curDistance = fDistanceToCur;
				otherPlane = item.Value;
			}
		}

		return otherPlane;
	}

	/// <summary>
	/// The consumed plane's model is removed from the track info, and this plane's model takes an
	/// id for level + 1. m_nLevel is not raised yet: EndMerging calls SetLevel(GetLevel() + 1) when
	/// the animation ends. Example: two level-3 planes produce an id for level 4, and m_nLevel
	/// stays 3 until then.
	/// </summary>
	public void Merge(Plane plane)
	{
		// 先将老飞机从固定轨道模型信息里去除。。。
		MapManager.s_Instance.GetCurDistrict().GetModelTrackInfo().RemoveAutomobile(plane.GetModelAutomobileInfo());

		// 这要将本飞机的等级提高一级。。。
		// 根据合成后的等级，创建出飞机信息
		int nLevel = GetLevel() + 1;
		int nDistrict = MapManager.s_Instance.GetCurDistrict().GetId();
		int nAutoId = DataManager.s_Instance.GenerateAutomobileId(nDistrict, nLevel);

		// 然后将自己的model切成新飞机的，这样Player里跑动中的飞机的ID也会跟着一起变，就自动获得收益提升了
		
		GetModelAutomobileInfo().SetId(nAutoId);

		// 展示合成动画
		BeginMergeAnimation();
	}

	/// <summary>
	/// After 0.2 seconds, if the vehicle still exists, spawns the merge effect as its child at
	/// MERGE_EFFECT_OFFSET and half scale, plays its animation once at 2.5x speed and records it so
	/// ClearBoundEffects can hide it. An effect without a SkeletonAnimation is not positioned or
	/// recorded.
	/// </summary>
	IEnumerator DelayPlayMergeSucceedAnimation(GameObject goTheAuto)
    {
		yield return new WaitForSeconds(0.2f);

		if(goTheAuto != null)
        {
			GameObject go = EffectManager.s_Instance.NewEffect(EffectManager.eEffectType.merge_succeed);
			var skeleton = go.GetComponent<Spine.Unity.SkeletonAnimation>();

			if (skeleton != null)
			{
				go.transform.SetParent(goTheAuto.transform);
				skeleton.state.TimeScale = 2.5f;

				vecTempPos.x = MERGE_EFFECT_OFFSET.x;
				vecTempPos.y = MERGE_EFFECT_OFFSET.y;
				vecTempPos.z = 0;
				go.transform.localPosition = vecTempPos;

				vecTempPos1.x = 0.5f;
				vecTempPos1.y = 0.5f;
				vecTempPos1.z = 1;
				go.transform.localScale = vecTempPos1;

				skeleton.AnimationState.SetAnimation(0, "hc", false);
				go.SetActive(true);
				MeshRenderer meshRenderer = go.GetComponent<MeshRenderer>();
				if (meshRenderer)
                {
					meshRenderer.sortingOrder = 5;
				}
				else
                {
					Debug.LogError("mesh renderer null");
                }

				m_lstBoundEffects.Add(go);
			}
		}
	}
	/// <summary>
	/// The second renderer copies the current sprite, so two identical images can slide apart and
	/// back together in Merging.
	/// </summary>
	public void BeginMergeAnimation()
	{
		StartCoroutine(DelayPlayMergeSucceedAnimation(gameObject));

		SetPlaneStatus(Main.ePlaneStatus.merging);

		// 开始正在合成动画
		m_srForMergeAnimation.gameObject.SetActive(true);

		m_srForMergeAnimation.sprite = m_srMain.sprite;

		m_nMergingAnimationStatus = 1;
		m_fMergingWaitTimeElapse = 0;
	}

	static Vector3 vecTempScale = new Vector3();
	/// <summary>
	/// Moves the sprites by m_fMergeMoveSpeed each frame, not scaled by time. Phase 1 spreads them
	/// until one reaches MERGE_OFFSET, phase 2 waits MERGE_WAIT_TIME seconds, and phase 3 brings
	/// them back until one crosses 0.
	/// </summary>
	void Merging()
	{
		if (GetPlaneStatus() != Main.ePlaneStatus.merging)
			return;

		if (m_nMergingAnimationStatus == 1)
		{
			vecTempPos = m_srMain.transform.localPosition;
			vecTempPos.x -= Main.s_Instance.m_fMergeMoveSpeed;
			m_srMain.transform.localPosition = vecTempPos;

			vecTempPos = m_srForMergeAnimation.transform.localPosition;
			vecTempPos.x += Main.s_Instance.m_fMergeMoveSpeed;
			m_srForMergeAnimation.transform.localPosition = vecTempPos;

			if (m_srMain.transform.localPosition.x <= -Main.s_Instance.MERGE_OFFSET || m_srForMergeAnimation.transform.localPosition.x >= Main.s_Instance.MERGE_OFFSET)
			{
				m_nMergingAnimationStatus = 2;
			}

		}
		else if (m_nMergingAnimationStatus == 2)
		{
			m_fMergingWaitTimeElapse += Time.deltaTime;
			if (m_fMergingWaitTimeElapse >= Main.s_Instance.MERGE_WAIT_TIME)
			{
				m_nMergingAnimationStatus = 3;
			}
		}
		else if (m_nMergingAnimationStatus == 3)
		{
			vecTempPos = m_srMain.transform.localPosition;
			vecTempPos.x += Main.s_Instance.m_fMergeMoveSpeed;
			m_srMain.transform.localPosition = vecTempPos; ;

			vecTempPos = m_srForMergeAnimation.transform.localPosition;
			vecTempPos.x -= Main.s_Instance.m_fMergeMoveSpeed;
			m_srForMergeAnimation.transform.localPosition = vecTempPos;

			if (m_srMain.transform.localPosition.x >= 0 || m_srForMergeAnimation.transform.localPosition.x <= 0)
			{
				EndMerging();
			}
		}
	}

	/// <summary>
	/// Completes the level rise started in Merge. The vibration pulses are 80 when SetLevel reports
	/// a newly unlocked level and 15 otherwise. It also plays the merge sound and adds to task
	/// counter 101.
	/// </summary>
	private void EndMerging()
	{
		SetPlaneStatus(Main.ePlaneStatus.idle);

		m_srForMergeAnimation.gameObject.SetActive(false);
		// 恢复排版
		long _lVibrateTime = SetLevel(GetLevel() + 1) == true ? 80 : 15;		// 如果解锁了新的等级，则震动更久一些

		SetBaseScaleParams(Def.eAutoBaseScaleType.merge_succeeded);
		_BaseScale.BeginScale(false, 0f);
		m_Lot.SetBoundPlaneAvatarVisible(false);

		// 震动
		long[] thePattern = { 0, _lVibrateTime, 100, _lVibrateTime };
		IntenseVibration.Instance.Vibrate(thePattern, -1);

        AudioManager.s_Instance.PlaySE_New(AudioManager.eSe_New.saichehecheng );

		TaskManager.GetInstance().TriggerTaskCountAdd(101);
	}

	public void SetSprite( Sprite spr )
	{
		m_srMain.sprite = spr;
	}

	/// <summary>
	/// Skips the drop and goes straight to the visible state, so the 5-second auto-open wait starts
	/// at once.
	/// </summary>
	public void ShowTreasureBox()
    {
		m_nTreasureBoxStatus = TREASURE_STATUS_VISIBLE;

		_containerTreasureBox.SetActive(true);
		m_gocontainerMain.SetActive(false);
	}

	float m_fDropDistance;
	float m_fTreasureBoxDropSpeed;
	/// <summary>
	/// Drop speed is distance divided by BoxManager's drop time. Example: distance 3 and time 0.5
	/// give 6 units per second.
	/// </summary>
	public void ShowTreasureBox( float fDropDistance )
    {
		_containerTreasureBox.SetActive(true);
		m_gocontainerMain.SetActive(false);

		m_fDropDistance = fDropDistance;
		m_fTreasureBoxDropSpeed = m_fDropDistance / BoxManager.s_Instance.m_fDropTime;

		m_nTreasureBoxStatus = TREASURE_STATUS_DROPPING;
	}

	/// <summary>
	/// Lowers the box at constant speed until it reaches the lot's local y, then snaps onto the
	/// lot, plays the bounce scale and restores level draw order. Landing starts the auto-open
	/// wait.
	/// </summary>
	void TreasureBoxDropLoop()
    {
		if(m_nTreasureBoxStatus != TREASURE_STATUS_DROPPING)
        {
			return;
        }

		m_srBox.sortingOrder = HIGHEST_SORTING_ORDER;

		vecTempPos = GetPos();
		vecTempPos.y -= m_fTreasureBoxDropSpeed * Time.deltaTime;
		SetPos(vecTempPos);

		if(vecTempPos.y <= Main.s_Instance.GetLocalPosOnLot().y)
        {
			m_nTreasureBoxStatus = TREASURE_STATUS_VISIBLE;

			SetPos(Main.s_Instance.GetLocalPosOnLot());

			_basescaleBox.BeginScale(false);

			m_srBox.sortingOrder = GetLevel() * 10;
		}
	}

	public void SetTreasureBoxStatus( int nStatus )
    {
		m_nTreasureBoxStatus = nStatus;
    }

	float m_fWaitingTimeElapse = 0;
	bool m_bOpeningTreasureBox = false;
	int m_nTreasureBoxStatus = 0;
	/// <summary>
	/// Opens the box automatically once it has been visible for 5 seconds without a click.
	/// </summary>
	void BoxWaitingLoop()
    {
		if(m_nTreasureBoxStatus != TREASURE_STATUS_VISIBLE)
        {
			return;
        }

		m_fWaitingTimeElapse += Time.deltaTime;
		if(m_fWaitingTimeElapse < 5f)
        {
			return;
        }

		m_nTreasureBoxStatus = TREASURE_STATUS_AUTO_OPENED;

		BeginOpenTreasureBox();
    }

	/// <summary>
	/// Ignores repeat requests while a shake is already running, so a click and the auto-open
	/// cannot start it twice.
	/// </summary>
	public void BeginOpenTreasureBox()
    {
		if(m_bOpeningTreasureBox == true )
        {
			return;
        }

		_BaseShake.BeginShake();
		m_bOpeningTreasureBox = true;
	}

	/// <summary>
	/// Polls the shake each frame and opens the box once the shake's status reads 2.
	/// </summary>
	void OpeningTreasureBoxLoop()
    {
		if(m_bOpeningTreasureBox == false )
        {
			return;
        }

		if (_BaseShake.GetStatus() == 2)
		{
			DoOpenTreasureBox();

			m_bOpeningTreasureBox = false;
		}
	}

	/// <summary>
	/// Returns to an idle parked vehicle: the main visuals come back, the box hides, and the plane
	/// snaps to the lot position and scale.
	/// </summary>
	void DoOpenTreasureBox()
    {
		SetPlaneStatus(Main.ePlaneStatus.idle);

		m_gocontainerMain.SetActive(true);
		_containerTreasureBox.SetActive(false);

		vecTempPos.x = 0;
		vecTempPos.y = 0;
		vecTempPos.z = -10;
		transform.localPosition = Main.s_Instance.GetLocalPosOnLot();
		transform.localScale = Lot.PlaneScaleVec;

		AudioManager.s_Instance.PlaySE_New(AudioManager.eSe_New.DaKaiBaoXiang);

	}

    public void SetTrailColor(Color color)
    {
	}

	/// <summary>
	/// Hides every trail in both arrays first, so trails from other districts never stay visible,
	/// and then enables at most one trail of the current district's pair.
	/// </summary>
	public void SetTailStatus(int nStatus)
    {
		int nDistrictIndex;

		for (int i = 0; i < m_aryTailFast.Length; i++)
		{
			m_aryTailFast[i].SetActive(false);
		}
		for (int i = 0; i < m_aryTailSlow.Length; i++)
		{
			m_aryTailSlow[i].SetActive(false);
		}

		nDistrictIndex = MapManager.GetInstance().GetCurDistrict().GetIndex();

		_tailSlow = m_aryTailSlow[nDistrictIndex];
		_tailFast = m_aryTailFast[nDistrictIndex];

		if (nStatus == TRAIL_STATUS_NOT_VISIBLE)
		{
			_tailFast.SetActive(false);
			_tailSlow.SetActive(false);
		}
		else if(nStatus == TRAIL_STATUS_VISIBLE_SLOW)
        {
			_tailFast.SetActive(false);
			_tailSlow.SetActive(true);
		}
		else if (nStatus == TRAIL_STATUS_VISIBLE_FAST)
		{
			_tailFast.SetActive(true);
			_tailSlow.SetActive(false);
		}
	}

	public void SetBoxType( AddAutomobileSrcType src_type)
    {
		m_srBox.sprite = BoxManager.s_Instance.GetBoxSpr( src_type );
	}

	public double GetBaseCps()
    {
		return DataManager.GetInstance().GetBaseCps(m_modelAutomobileInfo.GetId());
	}

	/// <summary>
	/// Configured profit per round times the district's live coin promote; for example 100 with a
	/// promote of 2 gives 200.
	/// </summary>
	public double GetRealtimeGainPerRound()
    {
		return Configures.automobile[m_modelAutomobileInfo.GetId()].profit * MapManager.GetInstance().GetCurDistrict().GetRealtimeCoinPromote();
    }

    /// <summary>
    /// Places the box at world x 0 and BoxManager's start height, then zeroes the local x. The
    /// remaining local y becomes the drop distance from which the drop speed is derived.
    /// </summary>
    public void SetAsBox(AddAutomobileSrcType src_type)
    {
		// 把盲盒飞机顶到上方，不正方块才不会拖着跑
		vecTempPos.x = 0;
		vecTempPos.y = BoxManager.GetInstance().m_fDropStartPosY;
		vecTempPos.z = 0;
		this.transform.position = vecTempPos;

		// local 的位置可以正常
		vecTempPos = GetPos();
		vecTempPos.x = 0;
		vecTempPos.z = -1;
		SetPos(vecTempPos);

		// 方块掉落的距离，可以动态计算。不然，会盒子会弹飞
		// 是放在空中的停靠点的高度
		float fDropDistance;
		fDropDistance = vecTempPos.y;

		ShowTreasureBox(fDropDistance);
		// Called after ShowTreasureBox because SetPlaneStatus resets the box state for any status
		// other than treasure_box.
		SetPlaneStatus(Main.ePlaneStatus.treasure_box);
		SetBoxType(src_type);
	}

	void TriggerMoney()
    {
	}

	/// <summary>
	/// Both presets start from the lot's plane scale. recommend_buy pops in from a near-zero scale
	/// and zero alpha to a 1.2 peak in 0.05 seconds. merge_succeeded starts fully visible with a
	/// 1.6 peak after a 0.01 wait, passing -1 for the forced start scale and the scale time.
	/// </summary>
	public void SetBaseScaleParams( Def.eAutoBaseScaleType eType )
	{
		_BaseScale.m_fInitScale = Lot.PlaneScaleVec.x;
		if (eType == Def.eAutoBaseScaleType.recommend_buy )
		{
			_BaseScale.m_fStartAlpha = 0;
			_BaseScale.m_fForceStartScale = 0.01f;
			_BaseScale.m_fMaxScale = 1.2f;
			_BaseScale.m_fScaletime_Second = 0.05f;
			_BaseScale.m_fWaitTime = 0;
		}
		else if( eType == Def.eAutoBaseScaleType.merge_succeeded )
        {
			_BaseScale.m_fForceStartScale = -1f;
			_BaseScale.m_fStartAlpha = 1;
			_BaseScale.m_fMaxScale = 1.6f;
			_BaseScale.m_fScaletime_Second = -1;
			_BaseScale.m_fWaitTime = 0.01f;
		}
	}
}
