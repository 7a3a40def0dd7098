/*
 * Drives the parking board scene. It owns the slot array, routes pointer press and release to
 * slots, and holds shared values that Lot reads through the static s_Instance: the on-lot offset,
 * the ghost alpha and the timing tables. On release, a dragged plane is tested first against the
 * start belt, then against each visible slot, then against the recycle box. With no drag, the slot
 * under the pointer gets the release. Update feeds a one-second tick to DataManager and sizes the
 * recycle box by whether a drag is active.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Main : MonoBehaviour {
    public Collider2D _colliderRecycleBox;
    public TweenRecycleBox _tweenRecycleBox;

    public GameObject m_goContainerEffects; 

    public GameObject _containerDebugButtons;

    public GameObject _goStartPos;
    public GameObject[] m_aryNodeStart;
    public GameObject[] m_aryNodeCenter;
    public GameObject[] m_aryNodeEnd;
    public UnityEngine.UI.Text _txtOfflineDetailDebug;
    public MoneyTrigger _moneyTrigger;
    public GameObject _goMoneyTriggerCoinAnimation;
    public Sprite[] m_aryMoneyTrigger;

    /// <summary>
    /// standby and static_status share idle's value, so any comparison against idle matches them as
    /// well.
    /// </summary>
    public enum ePlaneStatus {
        idle,
        running_on_airline,
        dragging,
        running_to_lot,
        merging,
        treasure_box,
        standby = idle,       // old name: waiting on a lot
        static_status = idle, // old name: waiting on a lot
    }
    const float PARAM1 = 0.4f;
    
    /// <summary>
    /// Eight positions around the airline in the order left, top, right, bottom with the diagonals
    /// between them; count sizes the per-position arrays below.
    /// </summary>
    public enum ePosType {
        left,
        left_top,
        top,
        right_top,
        right,
        right_bottom,
        bottom,
        left_bottom,
        count,
    }

    /// <summary>
    /// World-space corners of the recycle box, taken from its collider in Start and read by
    /// CheckIfOnRecycleBox.
    /// </summary>
    Vector2 m_vecRecycleBoxLeftTop = Vector2.zero;
    Vector2 m_vecRecycleBoxRightBottom = Vector2.zero;

    /// <summary>
    /// Local offset of a plane parked on its slot. Lot uses it for the plane, the ghost avatar and
    /// the raised sprite in ocean or air districts.
    /// </summary>
    public Vector3 m_vecLocalPosOnLot = new Vector3(0, 0.5f);

    /// <summary>
    /// Assigned in Awake, so it is null for anything that reads it before this component's Awake
    /// has run.
    /// </summary>
    public static Main s_Instance;

    public GameObject _goRecycleBox;

    public static Vector3 vecTempPos;
    public static Vector3 vecTempScale;
    public static Color colorTemp;

    public float DISTANCE_UNIT = 3;
    public Vector2 START_POS = Vector2.zero;
    /// <summary>
    /// Alpha of the faded avatar that a slot shows while its plane is away.
    /// </summary>
    public float m_fRunningAutoLotAvatarAlpha = 0.4f;


    public float TURN_RADIUS;
    public float LENGTH_OF_TURN;
    public float PERIMETER;
    public GameObject _containerRunningPlanes;

    List<Plane> m_lstRunningPlanes = new List<Plane>();

    public float m_fMergeMoveSpeed;

    public float MERGE_OFFSET = 0.5f;
    public float MERGE_TIME = 0.2f;
    public float MERGE_WAIT_TIME = 0.2f;

    /// <summary>
    /// The natural, maximum and minimum slot counts are all 14.
    /// </summary>
    public const int MAX_LOT_NUM_NATURAL = 14; 
    public const int MAX_LOT_NUM = 14;
    public const int MIN_LOT_NUM = 14;

    public Lot[] m_aryLots;
    public GameObject m_aryLotsPositionPointsContainers;

    public float[] m_aryPosThreshold = new float[(int)ePosType.count];
    public Vector2[] m_aryStartPosOfEachSegment = new Vector2[(int)ePosType.count];
    public Vector2[] m_aryCircleCenterOfTurn = new Vector2[(int)ePosType.count];

    public StartBelt m_StartBelt;

    public float[] m_aryRoundTimeByLevel;

    public Vector3 m_vecStartPos;
    public float m_fRadius;
    public float m_fVertLineLen;
    public float m_fHoriLineLen;
    public float m_fRoundLen;
    public float m_fPosAdjustDistance;

    List<Plane> m_lstAllPlanes = new List<Plane>();

    public Vector3[] m_vecNodeStartPos = new Vector3[4];
    public Vector3[] m_vecNodeCenterPos = new Vector3[4];
    public Vector3[] m_vecNodeEndPos = new Vector3[4];

    /// <summary>
    /// Keyed by the number of children in a position container; each value holds that container's
    /// child local positions after adjustment. Filled by AdjustSomePosition.
    /// </summary>
    Dictionary<int, List<Vector2>> m_dicLotPosOfLevel = new Dictionary<int, List<Vector2>>();

    public Vector3 GetLocalPosOnLot() {
        return this.m_vecLocalPosOnLot;
    }

    static public float GetTime() {
        return Time.time;
    }

    static public DateTime GetSystemTime() {
        return DateTime.Now;
    }

    /// <summary>
    /// Sets the singleton, caps the frame rate at 60 and turns off multi-touch. Merge speed is
    /// distance per fixed step: with MERGE_OFFSET 0.5, MERGE_TIME 0.2 and a 0.02 fixed step it is
    /// 0.5 / 0.2 * 0.02 = 0.05 units. Round time falls 0.2 per level from 6, so level 0 is 6 and
    /// level 10 is 4.
    /// </summary>
    void Awake () {
        Input.multiTouchEnabled = false;
        Application.targetFrameRate = 60;
        s_Instance = this;
        this.m_fMergeMoveSpeed = this.MERGE_OFFSET / this.MERGE_TIME * Time.fixedDeltaTime;
        this.m_aryRoundTimeByLevel = new float[32];
        for (var i = 0; i < this.m_aryRoundTimeByLevel.Length; ++i) {
            this.m_aryRoundTimeByLevel[i] = 6f - i * 0.2f;
        }

        // Slot ids follow array order, which is what GetLotById indexes by and what SetPlane gives
        // planes as position index.
        for (var nLot = 0; nLot < this.m_aryLots.Length; ++nLot) {
            Lot lot = this.m_aryLots[nLot];
            lot.SetId(nLot);
        }
    }

    public static Main GetInstance() {
        return s_Instance;
    }

    // Use this for initialization
    void Start () {
        // Corners are read once from the collider bounds, then the collider is disabled so drops
        // on the box are tested by CheckIfOnRecycleBox and not by physics.
        float fHalfWidth = this._colliderRecycleBox.bounds.size.x * 0.5f;
        m_vecRecycleBoxLeftTop.x = this._colliderRecycleBox.bounds.center.x - fHalfWidth;
        m_vecRecycleBoxLeftTop.y = this._colliderRecycleBox.bounds.center.y + fHalfWidth;
        m_vecRecycleBoxRightBottom.x = this._colliderRecycleBox.bounds.center.x + fHalfWidth;
        m_vecRecycleBoxRightBottom.y = this._colliderRecycleBox.bounds.center.y - fHalfWidth;
        this._colliderRecycleBox.enabled = false;
    }

    bool m_bCheatFirst = true;
    /// <summary>
    /// Hidden debug toggle. The first tap only records the time. After that, a tap less than 0.5 s
    /// after the previous one shows the debug buttons and a slower tap hides them. Example: taps at
    /// 10.0 and 10.3 show them, and a further tap at 11.0 hides them.
    /// </summary>
    public void OnClickButton_ShowMeTheCheat() {
        if ( m_bCheatFirst ) {
            this._dtLastTapTime = Time.time;
            m_bCheatFirst = false;
            return;
        }
        float dt = Time.time - _dtLastTapTime;
        if (dt < 0.5f) {
            SetCheatVisible(true);
        } else {
            SetCheatVisible(false);
        }
        this._dtLastTapTime = Time.time;
    }

    private void SetCheatVisible(bool bVisible) {
        _containerDebugButtons.SetActive(bVisible);
    }

    void Update () {
        this.Loop_1_Sec();
        ProcessTap();
    }
    
    private float _dtLastTapTime;
    
    private float m_f10SecLoopElapse = 0f;
    /// <summary>
    /// Adds frame time and fires DataManager's OneSecLoop once the total reaches 1 s, then resets
    /// the total to 0. Example: frames of 0.4 give 0.4, 0.8, then 1.2, which fires, and the extra
    /// 0.2 is discarded.
    /// </summary>
    private void Loop_1_Sec() {
        m_f10SecLoopElapse += Time.deltaTime;

        if (m_f10SecLoopElapse < 1f) {
            return;
        }

        m_f10SecLoopElapse = 0;

        // Unity's object truth test skips the tick while DataManager has no live instance.
        if ( DataManager.s_Instance ) {
            DataManager.s_Instance.OneSecLoop();
        }        
    }

    void FixedUpdate() {
    }
    
    /// <summary>
    /// Non-null while a plane is being dragged; Lot.ProcessMouseUp reads it to choose between tap
    /// and drop handling.
    /// </summary>
    public Plane m_CurDraggingPlane = null;
    public Plane GetDraggingAuto() {
        return m_CurDraggingPlane;
    }

    /// <summary>
    /// With bIgnoreUI false, presses over UI are dropped. The pointer is converted to world space
    /// and the press goes to the first visible slot containing it. Slots are checked in id order,
    /// so where bounds overlap the lower id wins.
    /// </summary>
    public void DoMouseDown(bool bIgnoreUI = true) {
        if (!bIgnoreUI && UIManager.IsPointerOverUI()) {
            return;
        }
        Vector3 vecClickPos = Vector3.zero;
        vecClickPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        
        for (var i = 0; i < this.m_aryLots.Length; ++i) {
            Lot lot = this.m_aryLots[i];
            if ( lot.IsVisible() &&  lot.CheckClickPosInLot(vecClickPos)) {
                lot.ProcessMouseDown();
                break;
            }
        }
    }

    /// <summary>
    /// Range-checked wrapper: an invalid id logs an error and returns false.
    /// </summary>
    public bool CheckClickPosInLot(int nLotId, Vector3 vecClickPos) {
        if (nLotId < 0 || nLotId >= this.m_aryLots.Length) {
            Debug.LogError("error");
            return false;
        }
        return this.m_aryLots[nLotId].CheckClickPosInLot(vecClickPos);
    }

    /// <summary>
    /// Same range check as above, and a null plane is also logged and treated as not on the slot.
    /// </summary>
    public bool CheckIfAutoOnLot(int nLotId, Plane auto) {
        if (nLotId < 0 || nLotId >= this.m_aryLots.Length) {
            Debug.LogError("error");
            return false;
        }
        if (auto == null) {
            Debug.LogError("error");
            return false;
        }
        return this.m_aryLots[nLotId].CheckClickPosInLot(auto);
    }

    /// <summary>
    /// Merge highlights are cleared first, even when the release lands over UI. A dragged plane on
    /// the start belt begins running if the belt allows it, and otherwise a message is shown.
    /// Elsewhere, the first visible slot under the plane handles the drop. Failing that, the
    /// recycle box removes the plane's model from the district track, and if nothing applies the
    /// drag is just cleared. Without a drag, the release goes to the slot under the pointer.
    /// </summary>
    public void DoMouseUp(bool bIgnoreUI = true) {
        this.ShowCanMergeLots(false);

        if ( !bIgnoreUI && UIManager.IsPointerOverUI()) {
            return;
        }
        Vector3 vecClickPos = Vector3.zero;
        
        if (this.m_CurDraggingPlane) {
            ePosType eType = ePosType.left;
            if (StartBelt.GetInstance().CheckIfPlaneOn(Main.GetInstance().m_CurDraggingPlane.GetAbsolutePos(), ref eType)) {
                if (this.CheckIfCanRun()) {
                    AudioManager.s_Instance.PlaySE(AudioManager.eSE.e_begin_run_on_airline);
                    this.m_CurDraggingPlane.BeginRun(-1);
                    this.m_CurDraggingPlane = null;
                } else {
                    NotificationCenter.GetInstance().ShowMsgBox(Configures.GetInfo(10018), NotificationCenter.eCallBackEventType.none, 1);
                }

                return;
            } else {
                for (var i = 0; i < this.m_aryLots.Length; ++i) {
                    Lot lot = this.m_aryLots[i];                    
                    // Slots are tested at the plane's position rather than at the pointer, so the
                    // drop is judged by where the plane is drawn.
                    if (lot.IsVisible() && lot.CheckClickPosInLot(this.m_CurDraggingPlane)) {
                        lot.ProcessMouseUp();

                        this.m_CurDraggingPlane = null;

                        return;
                    }
                }

                if (this.CheckIfOnRecycleBox(m_CurDraggingPlane)) {
                    // Removal goes through the current district's track model, using the plane's
                    // model info.
                    MapManager.s_Instance.GetCurDistrict().GetModelTrackInfo().RemoveAutomobile(this.m_CurDraggingPlane.GetModelAutomobileInfo());
                    this.m_CurDraggingPlane = null;
                    AudioManager.s_Instance.PlaySE_New(AudioManager.eSe_New.ZaiJuShanChu);
                    return;
                }
            }
        } else {
            // No drag, so this is a tap, resolved at the pointer position.
            vecClickPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            for (var i = 0; i < this.m_aryLots.Length; ++i) {
                Lot lot = this.m_aryLots[i];
                if (lot.IsVisible() && lot.CheckClickPosInLot(vecClickPos)) {
                    lot.ProcessMouseUp();
                    break;
                }
            }

        }
        
        this.m_CurDraggingPlane = null;
    }

    /// <summary>
    /// Runs every frame. The box grows while a drag is active and returns to normal otherwise;
    /// while the pointer is over UI the box keeps its last state.
    /// </summary>
    public void ProcessTap() {
        if (UIManager.IsPointerOverUI()) {
            return;
        }
        if (this.m_CurDraggingPlane) {
            _tweenRecycleBox.SetBoxStatus(TweenRecycleBox.TweenRecycleBoxStatus.Bigger);
        } else {
            _tweenRecycleBox.SetBoxStatus(TweenRecycleBox.TweenRecycleBoxStatus.Normal);
        }
    }

    /// <summary>
    /// Inclusive box test: x lies between the left and right corners, and y lies between the bottom
    /// and the top, where top is the larger y.
    /// </summary>
    public bool CheckIfOnRecycleBox(Plane plane) {
        Vector3 vecPos = plane.GetAbsolutePos();
        if (vecPos.x < this.m_vecRecycleBoxLeftTop.x || vecPos.x > m_vecRecycleBoxRightBottom.x) {
            return false;
        }

        if (vecPos.y > this.m_vecRecycleBoxLeftTop.y || vecPos.y < m_vecRecycleBoxRightBottom.y) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Logs an error both for an invalid id and for an empty slot, and returns null in both cases.
    /// </summary>
    public Plane GetAutoByLotId(int nLotId) {
        Plane planeRet = null;
        Lot lot = GetInstance().GetLotById(nLotId);
        if (lot) {
            planeRet = lot.GetPlane();
            if (planeRet == null) {
                Debug.LogError("error");
            }
        } else {
            Debug.LogError("error");
        }

        return planeRet;
    }

    /// <summary>
    /// Out-of-range ids give null without logging.
    /// </summary>
    public Lot GetLotById(int nId) {
        if (nId < 0 || nId >= m_aryLots.Length) {
            return null;
        } else {
            return m_aryLots[nId];
        }
    }

    public Lot[] GetLots() {
        return this.m_aryLots;
    }

    /// <summary>
    /// Scans only the first GetCurLotNum slots in id order and returns the first visible empty one.
    /// Example: with a count of 6 and slots 0 to 2 taken, slot 3 is returned. When none is found
    /// and bShowMsg is true a message box is shown; the result is null either way.
    /// </summary>
    public Lot GetAvailableLot(bool bShowMsg = true) {
        Lot lotRet = null;
        var nCurLotNum = ParkingLotManager.GetInstance().GetCurLotNum();
        for (var i = 0; i < nCurLotNum; ++i) {
            if (this.m_aryLots[i].IsVisible() && !this.m_aryLots[i].IsTaken()) {
                lotRet = this.m_aryLots[i];
                break;
            }
        }

        if (lotRet == null && bShowMsg) {
            UIMsgBox.s_Instance.ShowMsg(Configures.GetInfo(11003), NotificationCenter.eCallBackEventType.none, 1);
            return null;
        }
        
        return lotRet;
    }

    /// <summary>
    /// Only reparents the plane under the running-planes container.
    /// </summary>
    public void BeginRun(Plane plane) {
        plane.transform.SetParent(this._containerRunningPlanes.transform);
    }

    public bool CheckIfCanRun() {
        return this.m_StartBelt.CheckIfCanRun();
    }

    /// <summary>
    /// Hiding clears the effect on every slot. Showing lights each slot whose idle plane has the
    /// dragged plane's level, skipping the dragged plane itself, so planeDragging must be non-null
    /// then. Highlights already on are not cleared by the show path.
    /// </summary>
    public void ShowCanMergeLots(bool bVisible, Plane planeDragging = null) {
        if (!bVisible) {
            for (var i = 0; i < this.m_aryLots.Length; ++i) {
                Lot lot = this.m_aryLots[i];
                lot.SetEffectCanMergeVisible(false);
            }
            return;
        }
        for (var i = 0; i < this.m_aryLots.Length; ++i) {
            Lot lot = this.m_aryLots[i];
            if (lot.IsTaken()) {
                Plane plane = lot.GetPlane();
                
                if (plane != null && plane!=planeDragging && plane.GetLevel() == planeDragging.GetLevel() && plane.GetPlaneStatus() == ePlaneStatus.idle) {
                    lot.SetEffectCanMergeVisible(true);
                }
            }
        }
    }

    public void RemoveAutomobileView(Plane plane) {
    }
    
    public void OnClick_OpenActivityPanel() {
        UIMsgBox.s_Instance.ShowMsg( Configures.GetInfo(11004) , NotificationCenter.eCallBackEventType.none, 1);
        AudioManager.s_Instance.PlaySE_New(AudioManager.eSe_New.ShangChengAnNiu);
    }

    /// <summary>
    /// Runs JTDHSceneManager.DoAdjust on the belt, money trigger, coin animation, recycle box and
    /// every slot. Then, for each position container, it adjusts each child and stores the
    /// children's local positions in m_dicLotPosOfLevel under the child count. Two containers with
    /// the same child count overwrite each other, and the later one wins.
    /// </summary>
    public void AdjustSomePosition() {
        JTDHSceneManager.s_Instance.DoAdjust(m_StartBelt.gameObject);
        JTDHSceneManager.s_Instance.DoAdjust(_moneyTrigger.gameObject);
        JTDHSceneManager.s_Instance.DoAdjust(_goMoneyTriggerCoinAnimation);
        JTDHSceneManager.s_Instance.DoAdjust(_goRecycleBox);
        for (int nId = 0; nId < this.m_aryLots.Length; nId++) {
            Lot lot = this.m_aryLots[nId];
            JTDHSceneManager.s_Instance.DoAdjust(lot.gameObject);
        }

        foreach (Transform trans in m_aryLotsPositionPointsContainers.transform) {
            GameObject goContainer = trans.gameObject;
            if (goContainer == null) {
                continue;
            }
            
            int nChildCnt = goContainer.transform.childCount;
            
            List<Vector2> lstPos = new List<Vector2>();

            foreach (Transform transChild in goContainer.transform) {
                JTDHSceneManager.s_Instance.DoAdjust(transChild.gameObject);
                Vector2 vec2;
                vec2 = transChild.transform.localPosition;
                lstPos.Add(vec2);
            }

            m_dicLotPosOfLevel[nChildCnt] = lstPos;
        }
    }

    /// <summary>
    /// Picks a random position type, an angle between 0 and 90 and a point on that side of the
    /// airline. Left and right fix x at their edge and randomize y; top and bottom fix y and
    /// randomize x. The diagonal types leave fPosX and fPosY as the caller passed them.
    /// </summary>
    public void RandomPlaneRunningPos(ref float fPosX, ref float fPosY, ref ePosType eType, ref float fAngle) {
        eType = (ePosType)GalsaRelMath.GetRandomIndex(0, (int)ePosType.count);
        fAngle = GalsaRelMath.GetRandomValue(0f, 90f);
        AirlineManager airline = AirlineManager.s_Instance;
        switch (eType) {
            case ePosType.left:
            {
                fPosX = airline.m_vecLeft.x;
                fPosY = GalsaRelMath.GetRandomValue(airline.m_vecLeft.y, airline.m_vecLeftTop.y);
                break;
            }
            case ePosType.right:
            {
                fPosX = airline.m_vecRight.x;
                fPosY = GalsaRelMath.GetRandomValue(airline.m_vecRightTop.y, airline.m_vecRight.y);
                break;
            }
            case ePosType.top:
            {
                fPosY = airline.m_vecTop.y;
                fPosX = GalsaRelMath.GetRandomValue(airline.m_vecTop.x, airline.m_vecRightTop.x);
                break;
            }
            case ePosType.bottom:
            {
                fPosY = airline.m_vecBottom.y;
                fPosX = GalsaRelMath.GetRandomValue(airline.m_vecLeftBottom.x, airline.m_vecBottom.x);
                break;
            }
        }
    }

    /// <summary>
    /// Unity mouse callbacks on this object pass false, so presses and releases over UI are
    /// ignored.
    /// </summary>
    public void OnMouseDown() {
        DoMouseDown(false);
    }

    public void OnMouseUp() {
        DoMouseUp(false);
    }
}
