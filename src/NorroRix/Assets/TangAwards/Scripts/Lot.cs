/*
 * Represents one parking slot on the board. It caches the world bounds of its click collider and
 * holds at most one Plane. It turns the press or release that Main routes to it into plane
 * actions. Main finds the slot under the pointer with CheckClickPosInLot, then calls
 * ProcessMouseDown or ProcessMouseUp. On release the slot moves a dragged plane in, sends it back,
 * merges two planes of one level or swaps them, depending on what it holds. SetPlane links slot
 * and plane both ways, and SetLocalPos and SetScale refresh the cached bounds so hit tests follow
 * the slot.
 */
using UnityEngine;

public class Lot : MonoBehaviour {
    // sprite and avatar
    public GameObject m_goMain;
    public BaseScale _basescaleForNewLotAnimation;
    public SpriteRenderer _srPlusSign;
    bool m_bShowingPlusSign = false;

    /// <summary>
    /// World-space size and center of the click collider. They are cached because the collider is
    /// kept disabled, and CheckClickPosInLot tests against these values instead of the live
    /// collider.
    /// </summary>
    Vector3 m_vecBoundSize = Vector3.zero;
    Vector3 m_vecBoundCenter = Vector3.zero;

    /// <summary>
    /// The plane parked here, or null when the slot is empty; IsTaken is just a null test on this.
    /// </summary>
    Plane m_Plane = null;
    public SpriteRenderer m_srMain;
    public SpriteRenderer m_srBoundPlaneAvatar;
    public SpriteRenderer m_srFlyingMark;
    public GameObject m_goEffectCanMerge;    
    public Collider2D _colliderForClick;
    public SpriteRenderer _srShadow;
    public int m_nId;

    public EnviromentMask _enviromentMask;

    /// <summary>
    /// Written only by SetVisible, together with the GameObject's active state; Main skips slots
    /// where this is false when hit testing and when looking for a free slot.
    /// </summary>
    bool m_bVisible = false;    // 是否在视野范围内

    public TextMesh _txtDebugInfo;

    /// <summary>
    /// Re-reads the bounds after the slot moved or was scaled. The collider is disabled again at
    /// once, so clicks are never resolved by physics, only by the manual box test below.
    /// </summary>
    public void CalculateBounds() {
        this._colliderForClick.enabled = true; // 需要先使能一下才能重新计算Bounds
        this.m_vecBoundSize = this._colliderForClick.bounds.size;
        this.m_vecBoundCenter = this._colliderForClick.bounds.center;
        this._colliderForClick.enabled = false;
    }
    
    /// <summary>
    /// Captures the starting bounds and moves m_goMain to local z 900 with the shadow hidden. The
    /// static vecTempPos is shared scratch for every slot.
    /// </summary>
    void Awake() {
        this.m_vecBoundSize = this._colliderForClick.bounds.size;
        this.m_vecBoundCenter = this._colliderForClick.bounds.center;
        this._colliderForClick.enabled = false;
        vecTempPos.x = 0;
        vecTempPos.y = 0;
        vecTempPos.z = 900f;
        this.m_goMain.transform.localPosition = vecTempPos;
        _srShadow.gameObject.SetActive(false);
    }

    void Start() {
        
    }

    /// <summary>
    /// Sets only y and z of the main sprite and keeps x; z is always -1000. In ocean or air
    /// districts y comes from Main's on-lot offset (0.5 by default), and elsewhere it is 0.
    /// </summary>
    public void UpdateSomePresent() {
        if ( MapManager.s_Instance.GetCurDistrict().IsOceanOrAir() ) { // 海洋上一定位置比较突出表示在跑道上
            vecTempPos = m_srMain.transform.localPosition;
            vecTempPos.y = Main.s_Instance.GetLocalPosOnLot().y;
            vecTempPos.z = -1000f;
            m_srMain.transform.localPosition = vecTempPos;
        } else {
            vecTempPos = m_srMain.transform.localPosition;
            vecTempPos.y = 0;
            vecTempPos.z = -1000f;
            m_srMain.transform.localPosition = vecTempPos;
        }
    }
    
    // Update is called once per frame
    void Update() {
        
    }

    public void Reset() {
        _basescaleForNewLotAnimation.m_nCount = 2;
    }

    /// <summary>
    /// Changes alpha only; the sprite's RGB stays as it was.
    /// </summary>
    public void SetBoundPlaneAvatarAlpha( float fAlpha ){
        Color color = this.m_srBoundPlaneAvatar.color;
        color.a = fAlpha;
        this.m_srBoundPlaneAvatar.color = color;
    }

    /// <summary>
    /// One shared uniform scale of 1.1, applied both to parked planes and to the ghost avatar so
    /// the two match in size.
    /// </summary>
    public static Vector3 PlaneScaleVec = new Vector3(1.1f, 1.1f, 1.1f);
    /// <summary>
    /// Showing draws a faded copy of the parked plane's sprite at the on-lot offset, and needs
    /// m_Plane to be set. The color is reset to white before alpha is applied, so the alpha comes
    /// from Main.m_fRunningAutoLotAvatarAlpha (0.4 by default). Hiding clears the sprite and puts
    /// alpha back to 1, so the next show starts from a known color.
    /// </summary>
    public void SetBoundPlaneAvatarVisible( bool bVisible ) {
        if (bVisible) {
            this.m_srBoundPlaneAvatar.sprite = this.m_Plane.GetAvatar();
            this.m_srBoundPlaneAvatar.transform.localPosition = Main.s_Instance.GetLocalPosOnLot();
            this.m_srBoundPlaneAvatar.transform.localScale = PlaneScaleVec;
            this.m_srBoundPlaneAvatar.color = Color.white;

            this.SetBoundPlaneAvatarAlpha(Main.GetInstance().m_fRunningAutoLotAvatarAlpha);
        } else {
            this.m_srBoundPlaneAvatar.sprite = null;
            this.SetBoundPlaneAvatarAlpha(1f);
        }
    }

    public void SetFlyingMark( bool bVisible ) {
        this.m_srFlyingMark.gameObject.SetActive(bVisible);
    }

    /// <summary>
    /// Links slot and plane both ways. The plane gets this slot's id as its position index, becomes
    /// a child of the slot at 1.1 scale and is told its lot. With bSetPos false the plane keeps its
    /// current position. Passing null empties the slot and hides the avatar, flying mark and
    /// shadow, without touching the plane that was here.
    /// </summary>
    public void SetPlane(Plane plane, bool bSetPos = true) {
        if (plane != null) {
            plane.SetPosIndex(this.GetId());
            this.m_Plane = plane;
            this.m_Plane.transform.SetParent(this.transform);
            this.m_Plane.transform.localScale = PlaneScaleVec;
            if (bSetPos) {
                vecTempPos = Main.s_Instance.GetLocalPosOnLot();
                this.m_Plane.SetPos(vecTempPos, -1f);
            }            
            this.m_Plane.SetLot(this);

            // In ocean or air districts the shadow is hidden; otherwise the shadow's state is left
            // as it was.
            if (MapManager.s_Instance.GetCurDistrict().IsOceanOrAir()) {
                _srShadow.gameObject.SetActive(false);
            }
        } else {
            this.m_Plane = plane;
            this.SetBoundPlaneAvatarVisible(false);
            this.SetFlyingMark(false);
            _srShadow.gameObject.SetActive(false);
        }        
    }

    public Plane GetPlane() {
        return this.m_Plane;
    }

    public bool IsTaken() {
        return (this.GetPlane() != null);
    }

    void OnMouseDown() {
    }

    void OnMouseUp() {
    }

    public bool CheckClickPosInLot( Plane plane ) {
        Vector3 vecPos = plane.GetAbsolutePos();
        return CheckClickPosInLot(vecPos);
    }

    /// <summary>
    /// Inclusive axis-aligned test in x and y only; z is ignored. Example: center (2,3) and size
    /// (1,2) accept x in [1.5,2.5] and y in [2,4], so x 2.5 is inside and 2.51 is not. The result
    /// is only as fresh as the last Awake or CalculateBounds.
    /// </summary>
    public bool CheckClickPosInLot(Vector3 vecPos) {
        Vector3 vecSize = this.m_vecBoundSize;
        Vector3 vecCenter = this.m_vecBoundCenter;
        var fWidth = vecSize.x*0.5f;
        var fHeigth = vecSize.y*0.5f;
        
        float fLeftX = vecCenter.x - fWidth ;
        float fRightX = vecCenter.x + fWidth;
        float fTopY = vecCenter.y + fHeigth;
        float fBottomY = vecCenter.y - fHeigth;

        if (vecPos.x<fLeftX){
            return false;
        }
        if (vecPos.x > fRightX) {
            return false;
        }
        if (vecPos.y < fBottomY) {
            return false;
        }
        if (vecPos.y > fTopY) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Empty slots ignore presses; otherwise the press goes to the parked plane.
    /// </summary>
    public void ProcessMouseDown() {
        if (this.m_Plane != null){
            this.m_Plane.OnMouseDown();
        }
    }

    /// <summary>
    /// With nothing dragged, a tap on a slot whose plane is running on the airline calls it home:
    /// the plane is unrotated, reparented here, starts running to the slot and leaves the airline.
    /// With a plane dragged, an empty slot takes it, and the plane's own slot takes it back. A busy
    /// occupant sends it home. An idle occupant merges with it when levels match and merging is
    /// allowed; otherwise the two swap slots.
    /// </summary>
    public void ProcessMouseUp() {
        Plane planeDragging = Main.s_Instance.m_CurDraggingPlane;
        if (planeDragging == null) {
            if (this.m_Plane != null && m_Plane.GetPlaneStatus() == Main.ePlaneStatus.running_on_airline) { // 在跑道上点了一下
                this.m_Plane.Rotate(0);
                this.m_Plane.transform.SetParent(this.transform);
                this.m_Plane.BeginRunToLot(this);
                this.m_Plane.EndRunOnAirline();
            }
        } else {
            if (this.m_Plane == null) { // 空停车位
                // The old lot has to be read and cleared before SetPlane, because SetPlane calls
                // SetLot and would then make GetLot return this slot.
                planeDragging.GetLot().SetPlane(null);
                // false keeps the plane at its drop point so BeginRunToLot can move it in from
                // there.
                this.SetPlane(planeDragging, false);
                planeDragging.BeginRunToLot(this);
                return;
            }

            if ( this == planeDragging.GetLot() ) {
                planeDragging.BeginRunToLot(this);
                return;
            }

            Plane auto = this.GetPlane();

            // An occupant that is not idle is neither merged nor swapped, so the dragged plane
            // runs back to its own slot.
            if (auto.GetPlaneStatus() != Main.ePlaneStatus.idle) {
                planeDragging.BeginRunToLot(planeDragging.GetLot());
            } else {
                // SameLevelButCanNotMerge runs only when the levels match, which matters because
                // it can open a confirm box.
                if (planeDragging.GetLevel() == auto.GetLevel() && !this.SameLevelButCanNotMerge(planeDragging)) {
                    planeDragging.GetLot().SetPlane(null); // 空出来一个车位
                    // Merge is called on the occupant with the dragged plane, so the plane parked
                    // here is the one kept on this slot.
                    auto.Merge(planeDragging);
                } else {
                    planeDragging.SwapLot(auto);
                }
            }
        }
    }

    /// <summary>
    /// True when two planes of this level must not merge: the level is already the maximum, or
    /// ResearchManager reports that this level's energy is not unlocked. In the second case it also
    /// opens a confirm box whose action opens UITanGeCheMain scrolled to level + 1. Because of that
    /// side effect it belongs only where a merge is actually tried.
    /// </summary>
    public bool SameLevelButCanNotMerge(Plane auto) {
        if (auto.IsMaxLevel()) {
            return true;
        }

        if (ResearchManager.GetInstance().CheckIfEnergyNotUnlock(auto.GetLevel())) {
            UICommonConfirm uiConfirm = UIManager.GetInstance().GetUI(UIManager.eUIId.common_confirm) as UICommonConfirm;
            uiConfirm.OpenBox(Configures.GetInfo(10123), Configures.GetInfo(11026), () => {
                UITanGeCheMain uiMain = UIManager.GetInstance().GetUI(UIManager.eUIId.tangeche_main) as UITanGeCheMain;
                uiMain.OpenTanGeCheMain(-1);
                uiMain.SetScrollPosition(auto.GetLevel() + 1);
            });
            return true;
        }

        return false;
    }

    /// <summary>
    /// Each show restarts the effect's BaseScale animation; hiding only deactivates it.
    /// </summary>
    public void SetEffectCanMergeVisible(bool bVisible) {
        this.m_goEffectCanMerge.SetActive(bVisible);
        if (bVisible) {
            this.m_goEffectCanMerge.GetComponent<BaseScale>().BeginScale(false, 0f);
        }
    }

    public int GetId() {
        return this.m_nId;
    }

    /// <summary>
    /// The id is also written to the debug text, so slot numbers can be read on screen.
    /// </summary>
    public void SetId(int nId) {
        this.m_nId = nId;
        SetDebugInfo(this.m_nId+"");
    }

    public void SetMainSpr(Sprite spr) {
        this.m_srMain.sprite = spr;
    }

    public void SetActive(bool bActive) {
        this.gameObject.SetActive(bActive);
    }

    public void SetPlusSign( bool bPlusSign ) {
        m_bShowingPlusSign = bPlusSign;
        this._srPlusSign.gameObject.SetActive(bPlusSign);
    }

    public void BeginShowCollision(){
        this.m_srMain.color = Color.red;
        if (this.m_Plane != null){
            this.m_Plane.BeginShowCollisionEffect();
        }
    }

    public void EndShowCollisonEffect() {
        this.m_srMain.color = Color.white;
        if (this.m_Plane != null){
            this.m_Plane.EndShowCollisionEffect();
        }
    }

    /// <summary>
    /// Unlike SetActive, this also records m_bVisible, which Main's hit tests and GetAvailableLot
    /// read. Slots meant to take input must be shown through this method.
    /// </summary>
    public void SetVisible(bool bVisible) {
        this.gameObject.SetActive(bVisible);
        this.m_bVisible = bVisible;
    }

    public bool IsVisible() {
        return this.m_bVisible;
    }

    /// <summary>
    /// A move changes the world bounds, so the cache is recomputed at once.
    /// </summary>
    public void SetLocalPos( Vector3 pos) {
        this.transform.localPosition = pos; 
        this.CalculateBounds();
    }

    public Vector3 GetLocalPos() {
        return this.transform.localPosition;
    }
    
    /// <summary>
    /// Uniform x and y scale with z fixed at 1; the bounds are recomputed afterwards because scale
    /// changes their size.
    /// </summary>
    public void SetScale( float fScale ) {
        Vector3 vec = Vector3.zero;
        vec.x = fScale;
        vec.y = fScale;
        vec.z = 1;
        this.transform.localScale = vec;

        this.CalculateBounds();
    }

    public Vector2 GetBoundSize() {
        return this.m_vecBoundSize;
    }

    public Vector2 GetBoundCenter() {
        return this.m_vecBoundCenter;
    }

    /// <summary>
    /// Static scratch vectors shared by all slots; a value is only meaningful within a single call.
    /// </summary>
    static Vector3 vecTempPos = new Vector3();
    static Vector3 vecTempScale = new Vector3();
    

    /// <summary>
    /// Starts the slot's scale animation, then reparents the given flag to m_goMain at local origin
    /// with half scale and starts the flag's own scale. Because the flag is reparented, a single
    /// flag ends up on whichever slot called this last.
    /// </summary>
    public void ShowNewLotAnimation(LotFlag lotflag ) {
        this._basescaleForNewLotAnimation.BeginScale(false, 0f);
        lotflag.transform.SetParent(m_goMain.transform);
        Vector3 vecPos = Vector3.zero;
        lotflag.transform.localPosition = vecPos;
        Vector3 vecScale = Vector3.zero;
        vecScale.x = 0.5f;
        vecScale.y = 0.5f;
        vecScale.z = 1;
        lotflag.transform.localScale = vecScale;
        lotflag.gameObject.SetActive(true);
        lotflag._basescale.BeginScale(true, 1f);
    }

    public void SetDebugInfo(string szDebugInfo) {
        this._txtDebugInfo.text = szDebugInfo;
    }
}
