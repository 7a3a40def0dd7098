/*
 * Shows a panel listing the current district's active coin and speed boosts, each with its
 * multiplier and remaining time. UpdateInfo rebuilds the panel when it opens and about once a
 * second while it is visible. Each side (coin and speed) has four parallel Text columns: label,
 * symbol, value and time. SwitchType points the shared working fields at one side's columns. Rows
 * are built by appending text to each column, and ChangeLine then adds a newline to all four so
 * the rows stay aligned. Item boosts of one kind are grouped with '+' signs and a '=' sum row, and
 * each side ends with a total row taken from the district's short-term multiplier.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIBuffDetailMain : UIBase 
{
    public struct sDetailInfo
    {
        public eDetailType eType;
        public Def.ePromoteType ePromoteType;
        public string szNameAndValue;//"走图加速x2.0"
        public string szLeftTime;//剩余时间
    }
    List<sDetailInfo> m_lstInfo = new List<sDetailInfo>();
    //--------------
    public Text _txtMainTitle;
    public Text _txtSubTitleCoin;
    public Text _txtSubTitleSpeed;
    //
    public Text _txtSpeed_Type;
    public Text _txtSpeed_Symbol;
    public Text _txtSpeed_Value;
    public Text _txtSpeed_LeftTime;
    //
    public Text _txtCoin_Type;
    public Text _txtCoin_Symbol;
    public Text _txtCoin_Value;
    public Text _txtCoin_LeftTime;

    public GameObject _groupUp;
    public GameObject _groupDown;

    public GameObject _groupCoin;
    public GameObject _groupSpeed;

    public GameObject _goDivideLine;

    private string STRING_SPEED = "";
    private string STRING_COIN = "";
    private string STRING_ITEM = "";
    private string STRING_ADMIN = "";
    private string STRING_ADS = "";
    private string STRING_TOTAL = "";

    private float m_fTimeElapse = 0;//计时用，一秒更新一次
    void Start()
    {
        _txtMainTitle.text = Configures.GetInfo(10131);
        _txtSubTitleCoin.text = Configures.GetInfo(10026);
        _txtSubTitleSpeed.text = Configures.GetInfo(10093);
    }

    /// <summary>
    /// Left times at or above this value are shown as a bold orange infinity sign instead of a
    /// formatted duration.
    /// </summary>
    public double INFINITY_TIME = 1.728e+008;


    /// <summary>
    /// Adds up frame time and refreshes once more than one second has built up. Resetting to 0
    /// drops the surplus, so refreshes come slightly more than a second apart.
    /// </summary>
    void Update()
    {
        m_fTimeElapse += Time.deltaTime;
        if(m_fTimeElapse > 1.0f)
        {
            UpdateInfo();
            m_fTimeElapse = 0;
        }
    }


    public void OpenBuffDetailMain()
    {
        // Visibility must be set before UpdateInfo, because UpdateInfo returns at once while the
        // panel is hidden.
        SetVisible(true);

        UpdateInfo();
        
        Controllers.stats.Event(27001, StatsActionType.PV);
    }

    public void OnClick_Exit()
    {
        Controllers.stats.Event(27002, StatsActionType.Close);
        // Exit destroys the panel's object rather than hiding it, so this instance is gone
        // afterwards.
        Destroy(gameObject);
    }
    public enum eDetailType
    {
        none = 0,
        speed = 1,
        coin = 2,
    }
    private Text txtType;
    private Text txtSymbol;
    private Text txtValue;
    private Text txtLeftTime;
    /// <summary>
    /// Points the four working fields at the coin or the speed column set. ChangeLine and the
    /// shared appends in UpdateInfo write to whichever set was chosen last. Any other value,
    /// including none, keeps the previous choice, and the fields stay null until the first call.
    /// </summary>
    public void SwitchType(eDetailType eType)
    {
        if (eType == eDetailType.coin)
        {
            txtType = _txtCoin_Type;
            txtSymbol = _txtCoin_Symbol;
            txtValue = _txtCoin_Value;
            txtLeftTime = _txtCoin_LeftTime;
        }
        else if (eType == eDetailType.speed)
        {
            txtType = _txtSpeed_Type;
            txtSymbol = _txtSpeed_Symbol;
            txtValue = _txtSpeed_Value;
            txtLeftTime = _txtSpeed_LeftTime;
        }
    }
    /// <summary>
    /// Each Text component gets the same line break, so the four columns keep the same number of
    /// rows and line up visually.
    /// </summary>
    public void ChangeLine()
    {
        txtValue.text += "\n";
        txtLeftTime.text += "\n";
        txtType.text += "\n";
        txtSymbol.text += "\n";
    }

    public void UpdateInfo() //1s刷新一次。
    {
        // Returns at once while hidden, so the timed refreshes from Update do nothing then.
        if (true != IsVisible())
        {
            return;
        }

        STRING_SPEED = Configures.GetInfo(10093);
        STRING_COIN = Configures.GetInfo(10026);
        STRING_ITEM = Configures.GetInfo(10132);
        STRING_ADMIN = Configures.GetInfo(10042);
        STRING_ADS = Configures.GetInfo(10133);
        STRING_TOTAL = Configures.GetInfo(10134);

        float fShortTermCoin = MapManager.GetInstance().GetCurDistrict().GetShortTermCoinPromote();
        float fShortTermSpeed = MapManager.GetInstance().GetCurDistrict().GetShortTermSpeedPromote();

        // A multiplier of 1.0 or less means no active boost of that kind, so its group stays
        // hidden, and so does the divider unless both are shown. Example: coin 2.0 and speed 1.0
        // shows only the coin group, with no divider.
        bool bHaveCoinInfo = fShortTermCoin > 1.0f;
        bool bHaveSpeedInfo = fShortTermSpeed > 1.0f;

        _groupCoin.SetActive(bHaveCoinInfo);
        _groupSpeed.SetActive(bHaveSpeedInfo);
        _goDivideLine.SetActive(bHaveCoinInfo && bHaveSpeedInfo);
        
        //父子关系特殊设定
        if(bHaveSpeedInfo && bHaveCoinInfo)
        {
            // With both groups shown, coin takes the upper slot and speed the lower one. A lone
            // group always takes the upper slot.
            _groupCoin.transform.SetParent(_groupUp.transform);
            _groupSpeed.transform.SetParent(_groupDown.transform);
        }
        else
        {
            if(true == bHaveCoinInfo)
            {
                _groupCoin.transform.SetParent(_groupUp.transform);
            }
            if(true == bHaveSpeedInfo)
            {
                _groupSpeed.transform.SetParent(_groupUp.transform);
            }
        }

        //位置居中设定
        _groupCoin.transform.localPosition = Vector3.zero;
        _groupSpeed.transform.localPosition = Vector3.zero;
        //清空数据
        _txtSpeed_Type.text = string.Empty;
        _txtSpeed_Symbol.text = string.Empty;
        _txtSpeed_Value.text = string.Empty;
        _txtSpeed_LeftTime.text = string.Empty;

        _txtCoin_Type.text = string.Empty;
        _txtCoin_Symbol.text = string.Empty;
        _txtCoin_Value.text = string.Empty;
        _txtCoin_LeftTime.text = string.Empty;
        

        var lstBuff = MapManager.GetInstance().GetCurDistrict().GetPromoteBuffDetail();
        // The first pass only counts item buffs of each kind. The second pass uses these counts to
        // tell which item entry is the last of its kind, where the sum row goes.
        int nItemCoinNum = 0;
        int nItemSpeedNum = 0;

        for (int i = 0; i < lstBuff.Count; i++)
        {
            Def.PromoteBuffDetail pb = lstBuff[i];
            if(pb.eType == Def.ePromoteType.item_coin)
            {
                nItemCoinNum++;
            }
            if(pb.eType == Def.ePromoteType.item_speed)
            {
                nItemSpeedNum++;
            }
        }

        int nItemCoinCnt = 0;//item_coin 县里添加了几个，用来控制+-号
        int nItemSpeedCnt = 0;//item_speed 县里添加了几个，用来控制+-号
        float fTotalItemCoin = 0.0f;//item_Coin上升的总值
        float fTotalItemSpeed = 0.0f;//item_Speed上升的总值
        // Running item total of whichever kind was just processed. It is written as the '=' row
        // after the last item of that kind.
        float valueTempLast = 0.0f;

        for (int i = 0; i < lstBuff.Count; i++)
        {

            Def.PromoteBuffDetail pb = lstBuff[i];
            string szType = string.Empty;
            //金币/速度
            if ( pb.eType == Def.ePromoteType.admin_speed || pb.eType == Def.ePromoteType.item_speed)
            {
                // Every type other than admin_speed and item_speed, including ads, track and
                // science, is labelled and filed as coin.
                szType = Configures.GetInfo(10093);
                SwitchType(eDetailType.speed);
            }
            else
            {
                szType = Configures.GetInfo(10026);
                SwitchType(eDetailType.coin);
            }
            //时间
            string szTime = string.Empty;
            if (pb.dLeftTime >= INFINITY_TIME)
            {
                //时间大约 2000 天以上的，我们就说是无限；

                szTime = "<color=#FF8C00><b>∞</b></color>";
            }
            else
            {
                szTime = GalsaRelMath.FormatTime((int)pb.dLeftTime, false);
            }
            //值
            string szValue = pb.fPromote.ToString("f1") + "x ";
            szValue += szType;

            // Each handled case writes its row and ends it with ChangeLine, and the loop's own
            // ChangeLine after the switch then adds an empty row, so entries are separated by a
            // blank line. Item entries call ChangeLine only after the last of their kind, so they
            // stack on consecutive rows. Types that fall to default add only that blank line, in
            // the coin column.
            switch (pb.eType)
            {
                case Def.ePromoteType.admin_coin:
                    {
                        //coin
                        SwitchType(eDetailType.coin);
                        _txtCoin_Type.text += STRING_ADMIN;
                        _txtCoin_Value.text += szValue;
                        txtLeftTime.text += szTime;
                        ChangeLine();
                        break;
                    }
                case Def.ePromoteType.item_speed:
                case Def.ePromoteType.item_coin:
                    {
                        // cnt and sum start with the coin values and are swapped for the speed
                        // ones when needed. cnt is read before its counter is incremented, so it
                        // is this entry's zero-based position among items of its kind.
                        int cnt = nItemCoinCnt;
                        int sum = nItemCoinNum;
                        if(pb.eType == Def.ePromoteType.item_speed)
                        {
                            SwitchType(eDetailType.speed);
                            cnt = nItemSpeedCnt;
                            sum = nItemSpeedNum;

                            fTotalItemSpeed += pb.fPromote;
                            valueTempLast = fTotalItemSpeed;
                            nItemSpeedCnt++;//注意添加count要放到判断条件后面
                        }
                        else if(pb.eType == Def.ePromoteType.item_coin)
                        {
                            SwitchType(eDetailType.coin);
                            fTotalItemCoin += pb.fPromote;
                            valueTempLast = fTotalItemCoin;
                            nItemCoinCnt++;
                        }

                        txtValue.text += szValue;
                        txtLeftTime.text += szTime;

                        //做一些语法糖，符号
                        if (cnt == 0)
                        {
                            // The first item of a kind carries the item label in the type column.
                            // Later items get a '+' in the symbol column instead.
                            txtType.text += STRING_ITEM;
                        }
                        else
                        {
                            txtSymbol.text += "+";
                        }

                        // Trace with two item_coin buffs of 1.5 and 2.0: the first row is the
                        // label with '1.5x coin', and the second is '+' with '2.0x coin'. Since
                        // cnt 1 equals sum−1 and sum is over 1, a new row then gets '=' and '3.5x
                        // coin'. A single item writes no sum row.
                        if (cnt == sum - 1)
                        {
                            if (sum > 1)
                            {
                                ChangeLine();
                                txtSymbol.text += "=";
                                txtValue.text += valueTempLast.ToString("f1") + "x " + szType;
                            }
                            ChangeLine();
                        }
                        
                        break;
                    }
                case Def.ePromoteType.ads:
                    {
                        //coin
                        SwitchType(eDetailType.coin);
                        _txtCoin_Type.text += STRING_ADS;
                        _txtCoin_Value.text += szValue;
                        txtLeftTime.text += szTime;
                        ChangeLine();
                        break;
                    }
                case Def.ePromoteType.admin_speed:
                    {
                        SwitchType(eDetailType.speed);
                        _txtSpeed_Type.text += STRING_ADMIN;
                        _txtSpeed_Value.text += szValue;
                        txtLeftTime.text += szTime;
                        ChangeLine();
                        break;
                    }
                default:
                    break;
            }
            //每个加成结尾，换行
            ChangeLine();
        }

        // Total rows are appended to both sides on every refresh, even for a hidden group. They
        // use the district's short-term multipliers, not a sum of the listed entries.
        SwitchType(eDetailType.coin);
        _txtCoin_Type.text+=STRING_TOTAL;
        _txtCoin_Value.text += fShortTermCoin.ToString("f1") + "x " + Configures.GetInfo(10026);

        SwitchType(eDetailType.speed);
        _txtSpeed_Type.text += STRING_TOTAL;
        _txtSpeed_Value.text += fShortTermSpeed.ToString("f1") + "x " + Configures.GetInfo(10093);
    }

    /// <summary>
    /// Appends the label for a promote type to the type column last chosen by SwitchType. Track,
    /// science and any other type add nothing.
    /// </summary>
    public void GenerateTitle(Def.ePromoteType eType)
    {
        switch(eType)
        {
            case Def.ePromoteType.admin_coin:
            case Def.ePromoteType.admin_speed:
                txtType.text += STRING_ADMIN;
                break;
            case Def.ePromoteType.ads:
                txtType.text += STRING_ADS;
                break;
            case Def.ePromoteType.item_coin:
            case Def.ePromoteType.item_speed:
                txtType.text += STRING_ITEM;
                break;
            case Def.ePromoteType.track:
            case Def.ePromoteType.science:
                break;
            default:
                break;
        }
    }
}
