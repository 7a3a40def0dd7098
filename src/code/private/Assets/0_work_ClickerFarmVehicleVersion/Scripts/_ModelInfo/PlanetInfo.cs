/*
 * Holds one planet of the save and converts it to and from JSON using the PlanetInfoDataKey names.
 * GetJsonData writes every field, with the tracks as an array. InitWithJson reads whichever keys
 * are present, leaves the other fields as they were, and files each TrackInfo under its own id.
 * The setters mark the model dirty only when the value changes.
 */
using System;
using System.Collections.Generic;
using LitJson;

// A planet of the save: lock state, its coins and its tracks by id
public class PlanetInfo : ModelInfoBase
{
    protected int m_nId = 0;
    protected bool m_bLock = true;
    protected double m_dGold = 0;
    protected long m_nAdsEndTimestamp = 0;
    protected Dictionary<int, TrackInfo> m_dicTracks = new Dictionary<int, TrackInfo>();

    public PlanetInfo() {}

    public override JsonData GetJsonData()
    {
        JsonData json = new JsonData();
        json[PlanetInfoDataKey.ID] = m_nId;
        json[PlanetInfoDataKey.LOCK] = m_bLock;
        json[PlanetInfoDataKey.GOLD] = m_dGold;
        json[PlanetInfoDataKey.ADS_END] = m_nAdsEndTimestamp;
        JsonData tracks = new JsonData();
        // Set as an array so that a planet with no tracks still writes an empty list.
        tracks.SetJsonType(JsonType.Array);
        foreach (TrackInfo track in m_dicTracks.Values)
        {
            tracks.Add(track.GetJsonData());
        }
        json[PlanetInfoDataKey.TRACKS] = tracks;
        return json;
    }

    public override bool InitWithJson(JsonData data)
    {
        foreach (string key in data.Keys)
        {
            // Keys may come in any order and unknown ones are skipped; ADS_END goes through
            // JsonData2Timestamp because LitJson holds small numbers as int and large ones as
            // long.
            if (key == PlanetInfoDataKey.ID)
                m_nId = (int)data[key];
            else if (key == PlanetInfoDataKey.LOCK)
                m_bLock = (bool)data[key];
            else if (key == PlanetInfoDataKey.GOLD)
                m_dGold = (double)data[key];
            else if (key == PlanetInfoDataKey.ADS_END)
                m_nAdsEndTimestamp = MTUtils.JsonData2Timestamp(data[key]);
            else if (key == PlanetInfoDataKey.TRACKS)
            {
                JsonData tracks = data[key];
                for (int i = 0; i < tracks.Count; i++)
                {
                    TrackInfo track = new TrackInfo();
                    track.InitWithJson(tracks[i]);
                    // Loaded tracks are added to the existing ones, and a repeated id replaces the
                    // earlier track, so load into a fresh PlanetInfo.
                    m_dicTracks[track.GetId()] = track;
                }
            }
        }
        return true;
    }

    public int GetId()
    {
        return m_nId;
    }

    public void SetId(int nId)
    {
        // An equal value leaves the dirty flag alone; the lock and gold setters work the same way.
        if (m_nId != nId)
        {
            m_nId = nId;
            m_bDirty = true;
        }
    }

    public bool GetLockState()
    {
        return m_bLock;
    }

    public void SetLockState(bool bLocked)
    {
        if (m_bLock != bLocked)
        {
            m_bLock = bLocked;
            m_bDirty = true;
        }
    }

    public double GetGold()
    {
        return m_dGold;
    }

    public void SetGold(double dValue)
    {
        if (m_dGold != dValue)
        {
            m_dGold = dValue;
            m_bDirty = true;
        }
    }

    public TrackInfo GetTrackWithId(int nTrackId)
    {
        TrackInfo track;
        m_dicTracks.TryGetValue(nTrackId, out track);
        return track;
    }

    public Dictionary<int, TrackInfo> GetTracks()
    {
        // Returns the live dictionary, and changes made through it do not set the dirty flag.
        return m_dicTracks;
    }

    public DateTime GetAdsEndTime()
    {
        return MTUtils.Timestamp2DateTime(m_nAdsEndTimestamp);
    }

    public bool IsAdsEndTimeStampValid()
    {
        // Both 0 and 1 count as unset, so a new planet reports false.
        return m_nAdsEndTimestamp > 1;
    }
}
