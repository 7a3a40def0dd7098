using UnityEngine.UI;

// A cash pack bought with real money (its pay point).
public class PreRechargeCashCounter : PreItemCounterBase
{
    public Text _txtNumber;
    public Text _txtMoney;

    IAPPointCfg _cfg;

    public void SetCfg(IAPPointCfg cfg)
    {
        _cfg = cfg;
    }

    public IAPPointCfg GetCfg()
    {
        return _cfg;
    }

    public void SetTxtNumber(string s)
    {
        _txtNumber.text = s;
    }

    public void SetTxtMoney(string s)
    {
        _txtMoney.text = s;
    }
}
