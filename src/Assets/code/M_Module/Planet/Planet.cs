/*
 * Ties a PlanetInfo model to the District objects placed on the planet. Lock state, id and gold
 * are read from and written to the model, while districts are parented under _containerTracks and
 * kept in a dictionary. Gold changes are checked and reported to AccountSystem before the model
 * changes. Unlocking the planet also unlocks the district that DataManager maps from this planet's
 * id and the value 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class Planet : MonoBehaviour
{
    public GameObject _containerTracks;
    public GameObject _uiPlanetLock;

    /// <summary>
    /// Holds the districts added through AddTrack, keyed by each district's GetId; a later district
    /// with the same id replaces the earlier one.
    /// </summary>
    private Dictionary<int, District> m_dicTracks = new Dictionary<int, District>();
    PlanetInfo m_modelPlanet;
    /// <summary>
    /// Must run before any method that reads the model, because those methods dereference
    /// m_modelPlanet directly.
    /// </summary>
    public void SetModelPlanet (PlanetInfo modelPlanet)
    {
        m_modelPlanet = modelPlanet;
    }



	void Awake()
	{
        
	}

	void Start ()
	{
		
	}
	
	void Update ()
	{
		
	}
	
		

    
	public bool IsUnlocked()
	{

        return !m_modelPlanet.GetLockState();
	}

    public bool IsAllTrackUnlocked()
    {
        foreach (KeyValuePair<int,TrackInfo> entry in m_modelPlanet.GetTracks())
        {
            if( entry.Value.GetLockState() == true)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Counts tracks in the order GetTracks enumerates them and stops at the first locked one, so
    /// lock states unlocked, unlocked, locked, unlocked give 2, not 3.
    /// </summary>
    public int GetUnlockedTrackNum()
    {
        int nResult = 0;
        foreach (KeyValuePair<int, TrackInfo> entry in m_modelPlanet.GetTracks())
        {
            if (entry.Value.GetLockState() == true)
            {
                break;
            }
            ++nResult;
        }
        return nResult;
    }
    
    public void AddTrack(District track)
    {

        track.transform.SetParent(_containerTracks.transform);
        m_dicTracks[track.GetId()] = track;
        track.SetBoundPlanet(this);
        
    }


    /// <summary>
    /// Scans by GetIndex rather than by dictionary key and returns the first match found, or null
    /// when no added district has that index.
    /// </summary>
    public District GetTrackByIndex( int nIndex)
    {
        foreach (KeyValuePair<int, District> entry in m_dicTracks)
        {
            if (entry.Value.GetIndex() == nIndex)
            {
                return entry.Value;
            }
        }
        return null;

    }

    public District GetTrackById(int nTrackId)
    {
        District track = null;
        if (! m_dicTracks.TryGetValue( nTrackId, out track))
        {
            Debug.LogError("error: GetTrackById");
        }
        return track;

    }


    public void SetId(int nId)
    {
        m_modelPlanet.SetId(nId);
    }
    public int GetId()
    {
        return m_modelPlanet.GetId();
    }

    public double GetCoin()
    {
        return m_modelPlanet.GetGold();
    }

    /// <summary>
    /// Negative amounts are logged and ignored. AccountSystem is told the new amount before the
    /// model is written, so during that call the model still holds the old gold.
    /// </summary>
    public void SetCoin(double nValue)
    {
        if( nValue < 0)
        {
            Debug.LogError("illegal value");
            return;
        }
        AccountSystem.s_Instance.OnCoinChanged(GetId(), nValue);

        m_modelPlanet.SetGold(nValue);


    }



    /// <summary>
    /// Checks the District objects added here rather than the model's tracks, unlike
    /// IsAllTrackUnlocked. Returns true when no district has been added.
    /// </summary>
    public bool CheckIfAllDistrictsUnlocked ()
    {
        foreach (KeyValuePair<int, District> entry in m_dicTracks)
        {
            if (entry.Value.IsUnlocked() == false)
            {
                return false;
            }
        }
        return true;
    }

    public double GetUnlockCoinCost()
    {

        return DataManager.s_Instance.GetPlanetUnlockCostById(GetId());
    }
	public void DoUnlock()
	{
        m_modelPlanet.SetLockState(false);
		int trackid = DataManager.GetTrackIdByPlanetId(GetId(), 1);
		GetTrackById(trackid).DoUnlock();
    }

    public bool IsCurActivePlanet()
    {
        return this == MapManager.s_Instance.GetCurPlanet();
    }

    public  Dictionary<int, District> GetTrackDic()
    {
        return m_dicTracks;
    }

    public void AllTrackAdsLoop()
    {
        foreach (KeyValuePair<int, District> entry in m_dicTracks)
        {
            entry.Value.AdsLoop();
        }
    }

}
