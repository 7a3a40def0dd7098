/*
 * Lays out the start arrows on the belt and tests positions against the airline. ReArrangeArrow
 * works out how many tracks the current district allows, hides every arrow, then shows and places
 * exactly that many in a column centred on the container before calling UpdateRunningPlaneNum.
 * SetRunningPlanesNum writes "running/tracks" into the text and lights the first arrows up to the
 * running count, and CheckIfCanRun compares the same two counts. CheckIfPlaneOn uses
 * AirlineManager's corner points and centres, widened by a half width taken from the collider in
 * Awake.
 */
using UnityEngine;
public class StartBelt : MonoBehaviour {

    public const int MAX_START_ARROW_NUM = 14;
    public GameObject _containerArrow;
    public Collider2D _collider;
    public TextMesh _txtNumOfRunningPlane;
    public static StartBelt s_Instance;
	/// <summary>
	/// Needs at least as many entries as the largest track count passed to ReArrangeArrow, since
	/// exactly one entry is used per track.
	/// </summary>
	public StartRunArrow[] m_aryStartArrows;
    /// <summary>
    /// Running count last passed to SetRunningPlanesNum.
    /// </summary>
    private int m_nCurNum;
    /// <summary>
    /// Half of the collider's width, used as the half width of the airline strip in CheckIfPlaneOn.
    /// </summary>
    private float m_fAirlineHalfWidth;
    public SpriteRenderer _srTxtNumBg;

    public float m_fGap = 1.0f;
    public float m_fGapBetweenArrowAndText = 1.0f;
    /// <summary>
    /// True when the last ReArrangeArrow raised the track count above the previous one.
    /// </summary>
    private bool m_bHasNewAirline;
    private Vector3 m_vecBoundSize = Vector3.zero;
    /// <summary>
    /// Track count from the last ReArrangeArrow; Reset sets it to 0 so the next arrange with any
    /// tracks reports a new airline.
    /// </summary>
    private int m_nStartArraowNum;
    void Awake()
    {
        s_Instance = this;
        // The collider's size is read once and the collider is then disabled, so it serves only as
        // a size reference.
        m_vecBoundSize = _collider.bounds.size;
        _collider.enabled = false;
        m_fAirlineHalfWidth = m_vecBoundSize.x * 0.5f;
    }

    public static StartBelt GetInstance()
    {
        return s_Instance;
    }
	void Start () {    
    }
	
	// Update is called once per frame
	void Update () {

	}

    public Vector3 GetArrowContainerAbsolutePos()
    {
        return _containerArrow.transform.position;
    }

    public bool CheckIfHasNewAirline()
    {
        return m_bHasNewAirline;
    }


    public void Reset ()
    {
        m_nStartArraowNum = 0;
    }

    public void ReArrangeArrow(int nStartArraowNum = 0)
    {
        District district = MapManager.GetInstance().GetCurDistrict();
        Vector3 vecFirstPos;
        int nCount;
        int nMiddleVal;
        // Zero means derive the count: the automobile config row for the district's id and level
        // gives maxTrack, and 2 tracks are added when link 3 of the science tree has a positive
        // AutomobileAdd value.
        if (nStartArraowNum == 0)
        {
            int nAutoId = DataManager.GetInstance().GetAutoId(district.GetId(), district.GetLevel());
            nStartArraowNum = Configures.automobile[nAutoId].maxTrack;
            if (ScienceTree.GetInstance().GetValue(3, SkillPointType.AutomobileAdd) > 0)
            {
                nStartArraowNum += 2;
            }
        }
        {
            // The previous count is compared before it is overwritten.
            m_bHasNewAirline = m_nStartArraowNum < nStartArraowNum;
            m_nStartArraowNum = nStartArraowNum;
        }
		vecFirstPos= Vector3.zero;
        //close 
        for (int i=0; i < m_aryStartArrows.Length; i++)
        {
            // Every arrow is hidden first so those beyond the new count stay off.
            m_aryStartArrows[i].SetStatus(0);
        }
        nCount = 0;
        // Positions run from -n/2 to n/2 in steps of m_fGap. When GalsaRelMath.IsEvenNumber
        // reports the count even, 0 is skipped and the rest move half a step toward the centre: 4
        // tracks give -1.5, -0.5, 0.5, 1.5, while 5 tracks give -2, -1, 0, 1, 2. Either way
        // exactly n arrows are placed, from index 0 upward in order of rising i.
        nMiddleVal = nStartArraowNum / 2;
        for (int i=-nMiddleVal; i <= nMiddleVal; i++)
        {
            float fPosY = i;
            if (GalsaRelMath.IsEvenNumber(nStartArraowNum))
            {
                if (i == 0)
                {
                    continue;
                }else if (i > 0)
                {
                    fPosY = fPosY - 0.5f;
                }else if(i < 0)
                {
                    fPosY = fPosY + 0.5f;
                }
            }
            vecFirstPos = Vector3.zero;
            vecFirstPos.x = 0;
            vecFirstPos.y = m_fGap * fPosY;
            vecFirstPos.z = 0;
            StartRunArrow item = m_aryStartArrows[nCount++];
            item.SetLocalPos(vecFirstPos);
            // Status 1 shows the arrow with its main sprite off; UpdateRunningPlaneNum then lights
            // the ones in use.
            item.SetStatus(1);
        }
        // The count text sits below arrow 0, the first one placed, by m_fGapBetweenArrowAndText.
        vecFirstPos = m_aryStartArrows[0].GetLocalPos();
        vecFirstPos.y -= m_fGapBetweenArrowAndText;
        _txtNumOfRunningPlane.transform.localPosition = vecFirstPos;
        UpdateRunningPlaneNum();
    }
    public void UpdateRunningPlaneNum()
    {
        SetRunningPlanesNum(MapManager.GetInstance().GetCurDistrict().GetCurRunningAutoNum());
    }
    public void SetRunningPlanesNum(int nNum)
	{
        m_nCurNum = nNum;
        // Shows running count over track count, such as "2/5".
        _txtNumOfRunningPlane.text = m_nCurNum + "/" + m_nStartArraowNum;

        //sync UI
        for (int i=0; i < m_aryStartArrows.Length; i++)
        {
            m_aryStartArrows[i].TurnOnOrOff(false);
        }

        // Arrows with an index below nNum get their main sprite lit, so lit arrows fill in
        // placement order; TurnOnOrOff touches only the main sprite, so arrows hidden by
        // ReArrangeArrow stay hidden.
        for (int i = 0; i < m_aryStartArrows.Length; i++)
		{
            StartRunArrow item = m_aryStartArrows[i];
			if (i < nNum)
			{
				item.TurnOnOrOff(true);
			}
			else
			{
				item.TurnOnOrOff(false);
			}
		}
    }

    public bool CheckIfCanRun()
    {
        // Another vehicle may start while the running count is below the track count.
        return m_nCurNum < m_nStartArraowNum;
    }

    public bool CheckIfPlaneOn (Vector3 tmpPos, ref Main.ePosType eType)
    {
        // On a hit eType receives the piece and true is returned at once; on no hit the result is
        // false and eType keeps the value passed in.
        bool bStatus = false;
        Vector3 vecLeftTop = Vector3.zero;
        Vector3 vecRightTop = Vector3.zero;   
        Vector3 vecRightBottom = Vector3.zero;   
        Vector3 vecLeftBottom = Vector3.zero;   
        Vector3 vecMidLeftTop=Vector3.zero;
        Vector3 vecMidRightTop=Vector3.zero;
        Vector3 vecMidRightBottom=Vector3.zero;
        Vector3 vecMidLeftBottom=Vector3.zero;

        float fRadiusBig;
        float fRadiusMid;
        float fRadiusSmall;
        float fRadiusTmpSmall;
        float fRadiusTmpBig;
        fRadiusMid = AirlineManager.GetInstance().m_vecCenterLeftTop.x - AirlineManager.GetInstance().m_vecLeftTop.x;
        fRadiusBig = fRadiusMid + m_fAirlineHalfWidth;
        fRadiusSmall = fRadiusMid - m_fAirlineHalfWidth;
        // Each i is compared with the ePosType values; an i matching none falls to default and
        // counts as a miss.
        for (int i=0; i < 8; i++)
        {
            {
                switch (i)
                {
                    case (int)Main.ePosType.left:{
                        // Straight sides are tested as axis-aligned rectangles: left and right
                        // take their centre x plus or minus the half width, with y between the
                        // side's end points, while top and bottom widen their y by the half width
                        // instead.
                        vecLeftTop.x = AirlineManager.GetInstance().m_vecLeft.x - m_fAirlineHalfWidth;
                        vecLeftTop.y = AirlineManager.GetInstance().m_vecLeftTop.y;       
                        vecRightBottom.x = AirlineManager.GetInstance().m_vecLeft.x + m_fAirlineHalfWidth;
                        vecRightBottom.y = AirlineManager.GetInstance().m_vecLeft.y;
                        if (tmpPos.x >= vecLeftTop.x && tmpPos.x <= vecRightBottom.x
                            && tmpPos.y >= vecRightBottom.y && tmpPos.y <= vecLeftTop.y)
                        {
                            bStatus = true;
                            eType = (Main.ePosType)i;
                        }else{
                            bStatus = false;
                        }
                        break;
                    }
                    case (int)Main.ePosType.right: {
                            vecLeftTop.x = AirlineManager.GetInstance().m_vecRight.x - m_fAirlineHalfWidth;
                            vecLeftTop.y = AirlineManager.GetInstance().m_vecRight.y;
                            vecRightBottom.x = AirlineManager.GetInstance().m_vecRight.x + m_fAirlineHalfWidth;
                            vecRightBottom.y = AirlineManager.GetInstance().m_vecRightBottom.y;
                            if (tmpPos.x >= vecLeftTop.x && tmpPos.x <= vecRightBottom.x
                                && tmpPos.y >= vecRightBottom.y && tmpPos.y <= vecLeftTop.y)
                            {
                                bStatus = true;
                                eType = (Main.ePosType)i;
                            }else{
                                bStatus = false;
                            }
                            break;
                    }
                    case (int)Main.ePosType.top: {
                            vecLeftTop.x = AirlineManager.GetInstance().m_vecTop.x;
                            vecLeftTop.y = AirlineManager.GetInstance().m_vecTop.y + m_fAirlineHalfWidth;
                            vecRightBottom.x = AirlineManager.GetInstance().m_vecRightTop.x;
                            vecRightBottom.y = AirlineManager.GetInstance().m_vecRightTop.y - m_fAirlineHalfWidth;
                            if (tmpPos.x >= vecLeftTop.x && tmpPos.x <= vecRightBottom.x
                                && tmpPos.y >= vecRightBottom.y && tmpPos.y <= vecLeftTop.y)
                            {
                                bStatus = true;
                                eType = (Main.ePosType)i;
                            }else{
                                bStatus = false;
                            }
                            break;
                    }
                    case (int)Main.ePosType.bottom: {
                            vecLeftTop.x = AirlineManager.GetInstance().m_vecLeftBottom.x;
                            vecLeftTop.y = AirlineManager.GetInstance().m_vecLeftBottom.y + m_fAirlineHalfWidth;
                            vecRightBottom.x = AirlineManager.GetInstance().m_vecBottom.x;
                            vecRightBottom.y = AirlineManager.GetInstance().m_vecBottom.y - m_fAirlineHalfWidth;
                            if (tmpPos.x >= vecLeftTop.x && tmpPos.x <= vecRightBottom.x
                                && tmpPos.y >= vecRightBottom.y && tmpPos.y <= vecLeftTop.y)
                            {
                                bStatus = true;
                                eType = (Main.ePosType)i;
                            }else{
                                bStatus = false;
                            }
						break;
                    }
                    case (int)Main.ePosType.left_top:{
                        bStatus = false;
                        // Corners are tested as rings: the x/y test limits the point to the
                        // corner's region, and the accepted distance from the corner centre is the
                        // corner point's distance from that centre plus or minus the half width,
                        // so a radius of 3 with half width 0.5 accepts 2.5 to 3.5.
                        if (tmpPos.x <= AirlineManager.GetInstance().m_vecTop.x
                            && tmpPos.y >= AirlineManager.GetInstance().m_vecLeftTop.y)
                        {
                            float fDist = Vector2.Distance(AirlineManager.GetInstance().m_vecLeftTop, AirlineManager.GetInstance().m_vecCenterLeftTop);
                            fRadiusTmpBig = fDist + m_fAirlineHalfWidth ;
                            fRadiusTmpSmall = fDist - m_fAirlineHalfWidth ;
                            float fTmpDist = Vector2.Distance(tmpPos, AirlineManager.GetInstance().m_vecCenterLeftTop);
                            if (fTmpDist >= fRadiusTmpSmall && fTmpDist <= fRadiusTmpBig)
                            {
                                bStatus = true;
                                eType = (Main.ePosType)i;
                            }
                        }
                        break;
                    }
                    case (int)Main.ePosType.right_top:{
                        bStatus = false;
                        if (tmpPos.x >= AirlineManager.GetInstance().m_vecRightTop.x
                            && tmpPos.y >= AirlineManager.GetInstance().m_vecRight.y)
                        {
                            float fDist = Vector2.Distance(AirlineManager.GetInstance().m_vecRightTop, AirlineManager.GetInstance().m_vecCenterRightTop);
                            fRadiusTmpBig = fDist + m_fAirlineHalfWidth ;
                                fRadiusTmpSmall = fDist - m_fAirlineHalfWidth ;
                            float fTmpDist = Vector2.Distance(tmpPos, AirlineManager.GetInstance().m_vecCenterRightTop);
                            if (fTmpDist >= fRadiusTmpSmall && fTmpDist <= fRadiusTmpBig)
                            {
                                bStatus = true;
                                eType = (Main.ePosType)i;
                            }
                        }
                        break;
                    }
                    case (int)Main.ePosType.right_bottom:{
                        bStatus = false;
                        if (tmpPos.x >= AirlineManager.GetInstance().m_vecBottom.x
                            && tmpPos.y <= AirlineManager.GetInstance().m_vecRightBottom.y)
                        {
                            float fDist = Vector2.Distance(AirlineManager.GetInstance().m_vecRightBottom, AirlineManager.GetInstance().m_vecCenterRightBottom);
                                fRadiusTmpBig = fDist + m_fAirlineHalfWidth ;
                                fRadiusTmpSmall = fDist - m_fAirlineHalfWidth ;
                            float fTmpDist = Vector2.Distance(tmpPos, AirlineManager.GetInstance().m_vecCenterRightBottom);
                            if (fTmpDist >= fRadiusTmpSmall && fTmpDist <= fRadiusTmpBig)
                            {
                                bStatus = true;
                                eType = (Main.ePosType)i;
                            }
                        }
                        break;
                    }
                    case (int)Main.ePosType.left_bottom:{
                        bStatus = false;
                        if (tmpPos.x <= AirlineManager.GetInstance().m_vecLeftBottom.x
                            && tmpPos.y <= AirlineManager.GetInstance().m_vecLeft.y)
                        {
                            float fDist = Vector2.Distance(AirlineManager.GetInstance().m_vecLeftBottom, AirlineManager.GetInstance().m_vecCenterLeftBottom);
                            fRadiusTmpBig = fDist + m_fAirlineHalfWidth ;
                                fRadiusTmpSmall = fDist - m_fAirlineHalfWidth ;
                            float fTmpDist = Vector2.Distance(tmpPos, AirlineManager.GetInstance().m_vecCenterLeftBottom);
                            if (fTmpDist >= fRadiusTmpSmall && fTmpDist <= fRadiusTmpBig)
                            {
                                bStatus = true;
                                eType = (Main.ePosType)i;
                            }
                        }
                        break;
                    }
                    default:{
                        bStatus = false;
                        break;
                    }
                }

                if (bStatus == true)
                {
                    return bStatus;
                }
            }
		}
		return bStatus;
    }

    public void SetArrowBgVisible(bool bVisible)
    {
        // Null entries are skipped; the count text's background follows the same flag.
        for (int i=0; i < m_aryStartArrows.Length; i++)
        {
            if (m_aryStartArrows[i] == null) { continue; }
            m_aryStartArrows[i].SetBgVisible(bVisible);
        }
        _srTxtNumBg.gameObject.SetActive(bVisible);
    }
   
}
