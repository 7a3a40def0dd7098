/*
 * Keeps a currency label in step with two money events. One comes from UIManager and is filtered
 * by cost type and sub type; the other comes from AccountSystem and is filtered by cost type and
 * planet id. Both paths format the amount with GalsaRelMath.GetFormatMoney. The UIManager handler
 * is hooked in Awake and the cash handler in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoneyCounter: MonoBehaviour
{
    public Image _imgIcon;
    public Text _txtValue;
    public DataManager.eCostType m_eMoneyType;
    /// <summary>
    /// Planet filter for the cash event; the sub type below filters the UIManager event.
    /// </summary>
    public int m_nPlanetId = 1;
    public int m_nSubType = 0;
    // Start is called before the first frame update
    private void Awake()
    {
        UIManager.GetInstance().eventOnMOneyChanged += Handle_EventOnMOneyChanged;
    }

    void Start()
    {
        AccountSystem.GetInstance().eventOnCashChanged += HandleEvent_SetValue;
    }

    void Handle_EventOnMOneyChanged(double dValue, DataManager.eCostType type, int nSubType)
    {
        if (m_eMoneyType != type || m_nSubType != nSubType)
        {
            return;
        }
        _txtValue.text = GalsaRelMath.GetFormatMoney(dValue);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    // 更新UI
    public void SetValue(double nValue)
    {
        _txtValue.text = GalsaRelMath.GetFormatMoney(nValue);
    }

    // 更新UI图标
    public void SetIcon(Sprite spr)
    {
        _imgIcon.sprite = spr;
    }

    public void HandleEvent_SetValue(DataManager.eCostType eType, int nPlanetId, double dValue)
    {
        if (m_eMoneyType != eType || m_nPlanetId != nPlanetId)
        {
            return;
        }
        SetValue(dValue);
    }
}
