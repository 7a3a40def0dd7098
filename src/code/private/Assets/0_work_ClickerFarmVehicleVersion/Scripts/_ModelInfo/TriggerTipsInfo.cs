/*
 * Records how often each trigger tip has fired. TriggerTipsStepInfo saves a total count and last
 * timestamp per tip id. It keeps an activation flag and a current-game count only in memory, and
 * looks up its TriggerTipsCfg from Configures.triggerTips by id. TriggerTipsInfo holds the steps
 * in a dictionary keyed by id and saves them as a JSON array. Its GetStep creates a missing step
 * on first request. Neither class sets m_bDirty.
 */
using System;
using System.Collections.Generic;
using LitJson;

public class TriggerTipsStepInfo: ModelInfoBase
{
    private int m_nId = 0;
    private bool m_bActivated = false;
    private int m_nCount = 0;
    private long m_nLastTimestamp = 0;
    /// <summary>
    /// Counts only the increments made on this instance since it was created; it is never saved.
    /// </summary>
    private int m_nCountCurGame = 0;

    private TriggerTipsCfg m_cfg = null;
    /// <summary>
    /// An id of 0 or below skips the config lookup; the parameterless path used by InitWithJson
    /// loads the id first and then calls InitCfg.
    /// </summary>
    public TriggerTipsStepInfo(int nId = 0)
    {
        if(nId > 0)
        {
            m_nId = nId;
            InitCfg();
        }
    }

    public event EventHandler CountUpdateEvent;
    public event EventHandler StateUpgradeEvent;

    public override JsonData GetJsonData()
    {
        JsonData json = new JsonData();
        json[TriggerTipsStepInfoDataKey.ID] = m_nId;
        json[TriggerTipsStepInfoDataKey.COUNT] = m_nCount;
        json[TriggerTipsStepInfoDataKey.LAST_TIMESTAMP] = m_nLastTimestamp;

        return json;
    }

    public override bool InitWithJson(JsonData data)
    {
        foreach(string key in data.Keys)
        {
            if(key == TriggerTipsStepInfoDataKey.ID)
            {
                m_nId = (int)data[key];
            }
            else if (key == TriggerTipsStepInfoDataKey.COUNT)
            {
                m_nCount = (int)data[key];
            }
            else if (key == TriggerTipsStepInfoDataKey.LAST_TIMESTAMP)
            {
                m_nLastTimestamp = MTUtils.JsonData2Timestamp(data[key]);
            }
        }

        // The config is looked up only after the saved id has been read; an id that is not in the
        // table leaves m_cfg null.
        InitCfg();

        return true;
    }

    public int GetId()
    {
        return m_nId;
    }

    public bool GetActivated()
    {
        return m_bActivated;
    }

    public TriggerTipsCfg GetConfigure()
    {
        return m_cfg;
    }

    public void SetActivated(bool bIs)
    {
        if (m_bActivated != bIs)
        {
            m_bActivated = bIs;
            if(StateUpgradeEvent != null)
                StateUpgradeEvent(this, null);
        }
    }

    /// <summary>
    /// Each call adds one to both the saved total and the current-game count, and records the
    /// timestamp it is given.
    /// </summary>
    public void IncCount(long timestamp)
    {
        m_nCount++;
        m_nCountCurGame++;
        m_nLastTimestamp = timestamp;
        if (CountUpdateEvent != null)
            CountUpdateEvent(this, null);
    }

    public int GetCount()
    {
        return m_nCount;
    }

    public int GetCurGameCount()
    {
        return m_nCountCurGame;
    }

    public long GetLastTimestamp()
    {
        return m_nLastTimestamp;
    }

    private void InitCfg()
    {
        TriggerTipsCfg cfg;
        // A failed lookup leaves m_cfg as it was, which is null for a new step.
        if(Configures.triggerTips.TryGetValue(m_nId, out cfg))
        {
            m_cfg = cfg;
        }
    }

}

public class TriggerTipsInfo: ModelInfoBase
{
    private Dictionary<int, TriggerTipsStepInfo> m_dicSteps = new Dictionary<int, TriggerTipsStepInfo>();

    public override JsonData GetJsonData()
    {
        JsonData json = new JsonData();
        json.SetJsonType(JsonType.Object);

        JsonData dataSteps = new JsonData();
        dataSteps.SetJsonType(JsonType.Array);
        foreach (KeyValuePair<int, TriggerTipsStepInfo> item in m_dicSteps)
        {
            dataSteps.Add(item.Value.GetJsonData());
        }

        json[TriggerTipsInfoDataKey.STEP] = dataSteps;

        return json;
    }

    public override bool InitWithJson(JsonData data)
    {
        foreach(string key in data.Keys)
        {
            if (key == TriggerTipsInfoDataKey.STEP)
            {
                JsonData dataSteps = data[key];

                for(int i =0; i< dataSteps.Count; i++)
                {
                    TriggerTipsStepInfo stepInfo = new TriggerTipsStepInfo();
                    stepInfo.InitWithJson(dataSteps[i]);
                    // Dictionary.Add throws if the saved array holds the same id twice, or if this
                    // method runs twice on the same instance.
                    m_dicSteps.Add(stepInfo.GetId(), stepInfo);
                }
            }

        }
        return true;
    }


    /// <summary>
    /// For example, the first GetStep(5) builds step 5 with its config and stores it; later calls
    /// return that same instance.
    /// </summary>
    public TriggerTipsStepInfo GetStep(int nId)
    {
        TriggerTipsStepInfo stepInfo;
        if(!m_dicSteps.TryGetValue(nId, out stepInfo))
        {
            stepInfo = new TriggerTipsStepInfo(nId);
            m_dicSteps.Add(nId, stepInfo);
        }
        return stepInfo;
    }

    public Dictionary<int, TriggerTipsStepInfo> GetSteps()
    {
        return m_dicSteps;
    }
}
