using System;
using UnityEngine;

// The wallet: coins of each planet (kept in its PlanetInfo) and the green cash (UserInfo's cash).
// EconomySystem is its early form.
public class AccountSystem : EconomySystem
{
    public static AccountSystem s_Instance;

    public delegate void delegateOnCoinChanged(int nPlanetId, double dCoin);
    public delegate void delegateOnCashChanged(DataManager.eCostType eType, int nPlanetId, double dValue);
    public delegate void delegateOnCashCosumed(Def.eUseCashType eType);

    public event delegateOnCoinChanged eventOnCoinChanged;
    // any money changed: coins (with their planet) or cash (with the current planet)
    public event delegateOnCashChanged eventOnCashChanged;
    // cash was spent on the given use
    public event delegateOnCashCosumed eventOnCashCosumed;

    void Awake()
    {
        s_Instance = this;
    }

    // On its first frame the wallet tells the counters listening by then what it holds.
    void Start()
    {
        int nPlanetId = Models.GetInstance().GetUserInfo().GetCurPlanetId();
        OnCoinChanged(nPlanetId, GetCoin(nPlanetId));
        SetGreenCash(GetGreenCash(), Def.eUseCashType.none);
    }

    public static AccountSystem GetInstance()
    {
        if (s_Instance == null)
            new GameObject("AccountSystem").AddComponent<AccountSystem>();
        return s_Instance;
    }

    public double GetCoin(int nPlanetId)
    {
        PlanetInfo planet = Models.GetInstance().GetUserInfo().GetBigMapWithIndex(nPlanetId);
        return planet == null ? 0 : planet.GetGold();
    }

    public void SetCoin(int nPlanetId, double dValue)
    {
        PlanetInfo planet = Models.GetInstance().GetUserInfo().GetBigMapWithIndex(nPlanetId);
        if (planet == null)
        {
            Debug.LogError("SetCoin: no planet " + nPlanetId);
            return;
        }
        dValue = Math.Max(dValue, 0);
        planet.SetGold(dValue);
        OnCoinChanged(nPlanetId, dValue);
    }

    public void IncCoin(int nPlanetId, double dDelta)
    {
        SetCoin(nPlanetId, GetCoin(nPlanetId) + dDelta);
    }

    public void DecCoin(int nPlanetId, double dDelta)
    {
        SetCoin(nPlanetId, GetCoin(nPlanetId) - dDelta);
    }

    public void OnCoinChanged(int nPlanetId, double dValue)
    {
        if (eventOnCoinChanged != null)
            eventOnCoinChanged(nPlanetId, dValue);
        if (eventOnCashChanged != null)
            eventOnCashChanged(DataManager.eCostType.coin, nPlanetId, dValue);
    }

    public double GetGreenCash()
    {
        return Models.GetInstance().GetUserInfo().GetCash();
    }

    public void SetGreenCash(double dValue, Def.eUseCashType eType)
    {
        UserInfo user = Models.GetInstance().GetUserInfo();
        user.SetCash((int)dValue);
        if (eventOnCashChanged != null)
            eventOnCashChanged(DataManager.eCostType.cash, user.GetCurPlanetId(), user.GetCash());
        if (eType != Def.eUseCashType.none && eventOnCashCosumed != null)
            eventOnCashCosumed(eType);
    }

    public void IncCash(double dDelta)
    {
        SetGreenCash(GetGreenCash() + dDelta, Def.eUseCashType.none);
    }

    public void DecCash(double dDelta)
    {
        SetGreenCash(GetGreenCash() - dDelta, Def.eUseCashType.none);
    }

    // a signed change, as item rewards and costs give it
    public void ChangeCash(double dDelta)
    {
        IncCash(dDelta);
    }

    // Pays data.num cash; callback(0) when paid, callback(1) when there is not enough
    public void CosumeCash(Def.UseCashData data, Action<int> callback)
    {
        if (GetGreenCash() < data.num)
        {
            callback(1);
            return;
        }
        DecCash(data.num);
        callback(0);
    }
}
