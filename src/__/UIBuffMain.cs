/*
 * Rebuilds the row of active buff slots from the current district's short-term modifiers whenever
 * the player enters a track or a skill is cast. MainLoop hides every slot, then collects coin and
 * speed multipliers above 1 and a discount below 1. It fills slots from one end of the array and
 * passes the coin and speed values to the track effects, sending 0 for any that is not active.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIBuffMain : UIBase
{

    /// <summary>
    /// Rebuilt from scratch on each MainLoop, so it holds at most one value per buff type.
    /// </summary>
    private Dictionary<Def.eBuffType, float> m_dicCurBuff = new Dictionary<Def.eBuffType, float>();

    /// <summary>
    /// Indexed by the integer value of the buff type, so its order must follow that enum.
    /// </summary>
    public Sprite[] m_aryBuffIcon;
    public UIBUff[] m_aryBuffList;
    /// <summary>
    /// When true, slots fill from the last array element backwards; otherwise they fill from index
    /// 0 forwards.
    /// </summary>
    public bool m_bFromRight = true;

    private void Start()
    {
        UIManager.GetInstance().SetUI(UIManager.eUIId.buff_main, this);

        MapManager.GetInstance().eventOnEnterTrack += Handle_EventOnEnterTrack;
        AdministratorManager.GetInstance().eventOnCastSkill += Handle_EventOnCastSkill;
    }

    private void Handle_EventOnCastSkill(WorkerInfo worker)
    {
        MainLoop();
    }


    private void Handle_EventOnEnterTrack(int nTrackId)
    {
        // Recalculates the district's DPS at the current system time before the buff values are
        // read.
        MapManager.GetInstance().GetCurDistrict().CalculateDPS(Main.GetSystemTime());
        MainLoop();
    }

    private void Update()
    {

    }

    public void MainLoop()
    {
        this.m_dicCurBuff.Clear();
        for (int i = 0; i < this.m_aryBuffList.Length; i++)
        {
            this.m_aryBuffList[i].gameObject.SetActive(false);
        }

        District track = MapManager.GetInstance().GetCurDistrict();
        if (track == null)
        {
            Debug.LogError("track == null");
            return;
        }


        float fShortTermCoinPromote = track.GetShortTermCoinPromote();
        if (fShortTermCoinPromote > 1.0f)
        {
            m_dicCurBuff[Def.eBuffType.coin] = fShortTermCoinPromote;
        }

        float fShortTermSpeedPromote = track.GetShortTermSpeedPromote();
        if (fShortTermSpeedPromote > 1.0f)
        {
            m_dicCurBuff[Def.eBuffType.speed] = fShortTermSpeedPromote;
        }

        float fShortTermDiscount = track.GetShortTermDiscount();
        if (fShortTermDiscount < 1.0f)
        {
            m_dicCurBuff[Def.eBuffType.off] = fShortTermDiscount;
        }

        int nIdx = 0;
        if (this.m_bFromRight)
        {
            nIdx = this.m_aryBuffList.Length - 1;
        }
        float fCoinRate = 0.0f;
        float fSpeedRate = 0.0f;
        foreach (KeyValuePair<Def.eBuffType, float> kv in this.m_dicCurBuff)
        {
            UIBUff uiBuff = this.m_aryBuffList[nIdx];
            if (this.m_bFromRight)
            {
                nIdx--;
            }
            else
            {
                nIdx++;
            }
            uiBuff.gameObject.SetActive(true);

            string szValue = "";
            if (kv.Key == Def.eBuffType.off)
            {
                // A discount of 0.8 becomes -80%, using default float formatting for the
                // percentage.
                szValue = "-" + (kv.Value * 100f) + "%";
                uiBuff.SetValue(szValue);
            }
            else
            {
                // Multipliers of 100 or more drop their decimals, so 150 shows as x150 while 2.5
                // shows as x2.5.
                szValue = "x" + (kv.Value >= 100f ? kv.Value.ToString("f0") : kv.Value.ToString("f1"));
                uiBuff.SetValue(szValue);
            }
            uiBuff.SetIcon(this.m_aryBuffIcon[(int)kv.Key]);

            if (kv.Key == Def.eBuffType.coin)
            {
                fCoinRate = kv.Value;
            }
            else if (kv.Key == Def.eBuffType.speed)
            {
                fSpeedRate = kv.Value;
            }
        }

        TrackEffectManager.GetInstance().ShowTrackEffect(Def.eTrackEffectType.coin, fCoinRate);
        TrackEffectManager.GetInstance().ShowTrackEffect(Def.eTrackEffectType.speed, fSpeedRate);
    }

}
