using UnityEngine.UI;

// The offline earnings panel (UI_OfflineProfit_Main): OfflineManager shows it when the player comes back
// to a track; the coins are collected as they are, after an ad, or for cash with a bigger multiple.
public class UIOfflineProfit : UIBase
{
    public Text _txtTitle;
    public Text _txtTime;
    public Text _txtGain;
    public Text _txtGainAds;
    public Text _txtGainCash;
    public Text _txtCashCost;

    public void Handle_EventOnOffline(double dCoinToCollect, double dTimeElapse)
    {
        OfflineManager offline = OfflineManager.GetInstance();
        _txtTitle.text = Configures.GetInfo(14301);
        _txtTime.text = Configures.GetInfo(14302, GalsaRelMath.FormatTime((int)dTimeElapse));
        _txtGain.text = GalsaRelMath.GetFormatMoney(dCoinToCollect, true);
        _txtGainAds.text = GalsaRelMath.GetFormatMoney(dCoinToCollect * offline.GetAdsPromote(), true);
        _txtGainCash.text = GalsaRelMath.GetFormatMoney(dCoinToCollect * offline.GetCashPromote(), true);
        _txtCashCost.text = Configures.sys.offlineCommon_cashCost.ToString();
        Open();
    }

    public void OnClickCollect()
    {
        SetVisible(false);
        OfflineManager.GetInstance().DoCollect_Common();
    }

    // AdsManager raises collect_cur_track_offline, OfflineManager collects
    public void OnClickWatchAds()
    {
        SetVisible(false);
        AdsManager.GetInstance().WatchAds(Def.eAdsType.collect_cur_track_offline);
    }

    // Paying raises AccountSystem.eventOnCashCosumed(collect_cur_track_offline), OfflineManager collects
    public void OnClickUseCash()
    {
        double dCash = AccountSystem.GetInstance().GetGreenCash();
        int nCost = Configures.sys.offlineCommon_cashCost;
        if (dCash < nCost)
        {
            NotificationCenter.GetInstance().ShowMsgBox(Configures.GetInfo(10033));
            return;
        }
        SetVisible(false);
        AccountSystem.GetInstance().SetGreenCash(dCash - nCost, Def.eUseCashType.collect_cur_track_offline);
    }
}
