/*
 * Shows the offline earnings collected for one planet: a formatted total and one counter per
 * track. UpdateBatCollectResultInfo sets the planet's coin icons and total. It then walks the
 * fixed counter array alongside the gain list, filling counter i with the planet's track i and its
 * gain, and hiding counters beyond the list.
 */
using Spine.Unity;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using LitJson;
using System.Numerics;

//display stat infomation
public class UIBatCollectOfflineProfitMain : MonoBehaviour
{
    public UIBatCollectOfflineProfitCounter[] m_aryCounters;
    public Text _txtPlanetName;
    public Text _txtTotalGain;
    public Image _imgPileOfCoinsIcon;

    /// <summary>
    /// Holds the state set through SetVisible; IsVisible reads this flag, not the GameObject's
    /// active state.
    /// </summary>
    private bool m_bVisible = false;


    private void Start()
	{

	}

    private void Update()
	{
	}
    public void SetVisible(bool bVisible)
	{
        m_bVisible = bVisible;
        this.gameObject.SetActive(bVisible);
    }

    public bool IsVisible()
	{
        return m_bVisible;
	}

    public void UpdateBatCollectResultInfo(int nPlanetId, double dTotalGain, ref List<double> lstGainOfTrack)
	{
        var sprite = ResourceManager.GetInstance().GetCoinSpriteByPlanetId_New(nPlanetId, false);
        _imgPileOfCoinsIcon.sprite = ResourceManager.GetInstance().GetPileOfCoinsSpriteByPlanetId(nPlanetId);

        _txtTotalGain.text = GalsaRelMath.GetFormatMoney(dTotalGain, true);

        for (int i = 0; i < m_aryCounters.Length; i++)
		{
            var counter = m_aryCounters[i];
            var fGain = 0.0;

            // Counters past the end of the gain list are hidden: with 5 counters and 3 gains,
            // counters 3 and 4 are hidden.
            if (i < 0 || i >= lstGainOfTrack.Count)
			{
                counter.SetVisible(false);
                continue;
			}

            //found the dto track info
            var tarck = MapManager.GetInstance().GetPlanetById(nPlanetId).GetTrackByIndex(i);
            // A missing track logs an error and skips the counter without changing its visibility.
            if (tarck == null)
            {
                Debug.LogError("error: track null!");
                continue;
            }
            
            counter.SetVisible(true);
            fGain = lstGainOfTrack[i];
            counter.SetInfo(sprite, tarck, fGain);
        }
	}
}
