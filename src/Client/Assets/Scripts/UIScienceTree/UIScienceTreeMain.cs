/*
 * Builds and runs the science tree screen. On open it binds the children of each link container to
 * that link's ScienceLeaf list from ScienceTree, and indexes the UI leaves both by link number and
 * by leaf id. Any tree-changed event from ScienceTree refreshes every leaf, the per-link
 * talent-point display and the upgrade subpanel. Selecting a leaf moves the single selection
 * outline onto it and shows the upgrade panel, which asks back here for the leaf's avatar by id.
 * Update enables multi-touch only while the screen is visible and topmost, which lets the pinch
 * scaler see two touches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIScienceTreeMain : UIBase
{
    public BoxCollider2D _boxcollider;
    public Color m_colorCurCanUnloc;
    public Color m_colorLeafLocked;
    public Button[]  m_aryBuyButtons;
    public Image _imgCurSelectedLeafOutline;
    public ScrollRect _scrollrectTree;
    public GameObject _objGroupTop;
    public GameObject _objGroupBottom;
    public GameObject _objScrollView;
    public UIScienceTreeUpgradePanel _subpanelUpgrade;
    public GameObject _goContent;//滑条的

    public GameObject _containerTree;//科技树
    public Image[] m_aryOutline_CurCanUnlock;
    public Image m_imgOutline_CurSelected;
    public GameObject[] m_aryLink;
    private ScienceLeaf m_CurSelectedLeaf;
    private bool m_bShowingScienceTree;

    /// <summary>
    /// UI leaves per link, keyed by the 1-based link number, in the same order as that link's
    /// ScienceLeaf list.
    /// </summary>
    private Dictionary<int, List<UIScienceLeaf>> m_dicUILeafs = new Dictionary<int, List<UIScienceLeaf>>();
    /// <summary>
    /// Same UI leaves keyed by leaf id; GetLeafAvatar reads from here.
    /// </summary>
    private Dictionary<int, UIScienceLeaf> m_dicAllUILeafsById = new Dictionary<int, UIScienceLeaf>();
    private void Start()
    {
        MatchScreen();
        ScienceTree.GetInstance().eventOnTreeInfoChanged += Handle_EventOnTreeInfoChanged;
    }

    private GameObject target;//当前手放着的图标
    private bool isMouseDrag;

    Vector3 screenPosition;
    Vector3 offset;

    private Vector3 startMovePos;//记录移动前鼠标位置
    private Vector3 startObjectPos;//记录移动前图片的位置
    /// <summary>
    /// Set by the first LocateScrollViewPosition call and cleared on close, so the scroll position
    /// is applied at most once per opening.
    /// </summary>
    private bool m_bLocated = false;

    /// <summary>
    /// Container m_aryLink[i] is paired with link i+1. Children past the link's leaf count still
    /// get a UIScienceLeaf component but stay unbound. For example, 5 children and 3 leaves bind
    /// children 0 to 2 with sprites (link, 1..3) and skip children 3 and 4.
    /// </summary>
    public void InitMainUI( )
    {
        var links = ScienceTree.GetInstance().GetLeafLinks();
        for (int i = 0; i < m_aryLink.Length; i++)
        {
            int nLinkIndex = i + 1;
            List<ScienceLeaf> leafs = links[nLinkIndex];

            GameObject goLink = m_aryLink[i];
            int nLeafIndex = 0;
            var uiLeafs = new List<UIScienceLeaf>();
            foreach (Transform trans in goLink.transform)
            {
               
                var uiLeaf = trans.gameObject.GetComponent<UIScienceLeaf>();
                if(uiLeaf == null)
                    uiLeaf = trans.gameObject.AddComponent<UIScienceLeaf>();
                // This skip comes before the increment, so nLeafIndex never passes leafs.Count.
                if(nLeafIndex >= leafs.Count)
                    continue;
                uiLeaf.SetAvatar(ResourceManager.GetInstance().GetTalentLeafSprite(nLinkIndex,nLeafIndex+1));
                var leaf = leafs[nLeafIndex] ;

                nLeafIndex++;
                uiLeaf.Setleaf( leaf);
                uiLeafs.Add(uiLeaf);
                m_dicAllUILeafsById[leaf.GetId()] = uiLeaf;
            }
            // Replaces the list from any earlier call, because OpenScienceTreeMain rebinds on
            // every open.
            m_dicUILeafs[nLinkIndex] = uiLeafs;
        }
    }

    /// <summary>
    /// The link number is 1-based and the leaf index is 0-based. Returns null for an unknown link
    /// or an index out of range.
    /// </summary>
    public UIScienceLeaf GetUILeaf(int nLinkIndex,int LeafIndex)
        {
        List<UIScienceLeaf> uiLeaf = null;
        if( m_dicUILeafs.TryGetValue(nLinkIndex,out uiLeaf) == false)
            return null;
        if( LeafIndex < 0 || LeafIndex >= uiLeaf.Count)
            return null;
        return uiLeaf[LeafIndex];
    }
    private void Handle_EventOnTreeInfoChanged()
    {
        UpateInfo();
    }

    /// <summary>
    /// Refreshes every bound leaf first. It then reports each link's skill points as talent_point
    /// money, with nLink counting 1, 2, ... alongside the dictionary walk. The selected-leaf panel
    /// is refreshed last.
    /// </summary>
    public void UpateInfo()
    {
        var nLink = 1;
        foreach (var kv in m_dicUILeafs)
        {
            var leafs =  kv.Value;

            for (int j = 0; j < leafs.Count; j++)
            {
                var uiLeaf = leafs[j];
                uiLeaf.UpdateInfo();
            }
            UIManager.GetInstance().TriggerEventMoneyChanged(ScienceTree.GetInstance().GetSkillPoint(nLink),DataManager.eCostType.talent_point , nLink);
            nLink++;
        }
        _subpanelUpgrade.UpdateInfo();
    }

    /// <summary>
    /// Scroll view width is the design width, and its height is the match height minus the top
    /// group's height. For example, 1920 minus 200 gives 1720; the view is then anchored to the
    /// bottom.
    /// </summary>
    public void MatchScreen()
    {
        var topHeigh = _objGroupTop.transform.GetComponent<RectTransform>().sizeDelta.y ;
        _objScrollView.transform.GetComponent<RectTransform>().sizeDelta =  new Vector2( ScreenDesignWidth,  GetDesignMatchHeight() - topHeigh);
        MatchScreenTop(_objGroupTop);
        MatchScreenBottom(_objGroupBottom);
        MatchScreenBottom(_objScrollView);
    }

    /// <summary>
    /// Shows the screen and puts it on top before rebinding and refreshing, which enables
    /// multi-touch for pinching.
    /// </summary>
    public void OpenScienceTreeMain()
    {
        m_bShowingScienceTree = true;
        SetVisible(true);
        SetAsLastSibling();
        InitMainUI();
        UpateInfo();
        Input.multiTouchEnabled = true;
    }

    public void CloseScienceTreeMain()
    {
        m_bShowingScienceTree = false;
        SetVisible(false);
        // Lets the next opening locate the scroll view again.
        m_bLocated = false;
        Input.multiTouchEnabled = false;
    }


    public void OpenShopScienceMain()
    {
        Controllers.stats.Event(23003, StatsActionType.Click);
        UIShopMallMain.GetInstance().OpenMain(UIShopMainScrollID.Skill);
        // The shop opens over this screen; Update keeps multi-touch off while this screen is not
        // the last sibling.
        Input.multiTouchEnabled = false;
    }
    void Update()
    {
        if (IsVisible()&& IsLastSibling())
        {
            if(Input.multiTouchEnabled == false)
            {
                Input.multiTouchEnabled = true;
                return;
            }
        }
        else
        {
            if(Input.multiTouchEnabled == true)
            {
                Input.multiTouchEnabled = false;
            }
        }
        return;

    }


    /// <summary>
    /// There is only one selection outline, so reparenting it under the new leaf also removes it
    /// from the previous one.
    /// </summary>
    public void ProcessLeaf(UIScienceLeaf uiLeaf)
    {
        m_CurSelectedLeaf = uiLeaf.Getleaf();
        m_imgOutline_CurSelected.gameObject.SetActive(true);
        UIManager.GetInstance().SetParent(m_imgOutline_CurSelected.transform , uiLeaf.transform);

        _subpanelUpgrade.Show(m_CurSelectedLeaf);

    }

    public void SetThisLeafCurCanUpgrade(UIScienceLeaf uiLeaf)
    {
        // One outline per link, indexed by link number minus 1. Moving it to first sibling draws
        // it behind the button's other children.
        var outlineCur = m_aryOutline_CurCanUnlock[uiLeaf.GetLinkIndex()-1];
        UIManager.GetInstance().SetParent(outlineCur.transform , uiLeaf._btn.transform);
        outlineCur.transform.SetAsFirstSibling();
    }
    /// <summary>
    /// Logs an error and returns null for an id that InitMainUI has not bound.
    /// </summary>
    public Sprite  GetLeafAvatar(int nId)
    {
        UIScienceLeaf scrienceLeaf = null;
        if( m_dicAllUILeafsById.TryGetValue(nId,out scrienceLeaf) == false)
        {
            Debug.LogError("error: GetLeafAvatar");
            return null;
        }
        return scrienceLeaf.GetAvatar();
    }

    private GameObject ReturnGameObjectDrag(out RaycastHit hit)
    {
        //当前鼠标射线
        target = null;
        Ray ray = UnityEngine.Camera.main.ScreenPointToRay(Input.mousePosition);
        //如果射线被鼠标碰撞
        if (Physics.Raycast(ray.origin, ray.direction * 10, out hit))
        {
            target = hit.collider.gameObject;
        }

        return target;
    }

    //拖动到指定位置调用该方法
    private void GameObjectDragAndDrog()
    {
        // 面板关闭状态不能拖动
        if (!IsVisible())
        {
            return;
        }
        target = _containerTree;


        if ( Input.GetMouseButtonDown(0) && isMouseDrag == false )//鼠标左键点下
        {
            isMouseDrag = true;
            startObjectPos = target.transform.position;
            startMovePos = new Vector3(Input.mousePosition.x,Input.mousePosition.y, startObjectPos.z); ;
        }
        if (Input.GetMouseButtonUp(0))
        {
            isMouseDrag = false;
        }

        if (isMouseDrag)
        {
            //移动距离
            Vector3 offset = new Vector3(Input.mousePosition.x, Input.mousePosition.y , startObjectPos.z)- startMovePos;
            //图片位置
            target.transform.position = startObjectPos +  offset;
        }
    }

    public Button GetBuyButton(int nIndex)
    {
        if (nIndex < 0 || nIndex >= m_aryBuyButtons.Length)
            return null;
        return m_aryBuyButtons[nIndex];
    }


    /// <summary>
    /// Positions are compared in truncated hundredths. Current (0.42, 0.80) against target (0.45,
    /// 0.83) differs by 3 on each axis, under 5, so nothing moves. The flag is set before this
    /// check, so a skipped call still uses up the one locate per opening.
    /// </summary>
    public void LocateScrollViewPosition(float fX , float fY)
    {
        if(m_bLocated == true)
            return;
        m_bLocated = true;
        var currScrollX = (int)(_scrollrectTree.normalizedPosition.x*100);
        var currScrollY = (int)(_scrollrectTree.normalizedPosition.y*100);
        var targetScrollX = (int)(fX*100);
        var targetScrollY = (int)(fY*100);
        if( Mathf.Abs(currScrollX - targetScrollX) < 5 && Mathf.Abs(currScrollY - targetScrollY ) < 5)
            return;
        var vecTemp = Vector3.zero;
        vecTemp.x = fX;
        vecTemp.y = fY;
        _scrollrectTree.normalizedPosition = vecTemp;

        // Turning the object off and on runs the OnDisable and OnEnable of its components after
        // the new position is set.
        _scrollrectTree.gameObject.SetActive(false);
        _scrollrectTree.gameObject.SetActive(true);
    }
}
