/*
 * GuideStepInfo saves a step's id, count and finished flag as a JSON object. GuideInfo keeps a map
 * from guide id to count and saves it as a JSON object whose keys are the ids as decimal text.
 */
using System;
using LitJson;
using System.Collections.Generic;

public class GuideStepInfo : ModelInfoBase
{
    public override JsonData GetJsonData()
    {
        JsonData data = new JsonData();
        data[GuideStepDataKey.ID] = m_nId;
        data[GuideStepDataKey.COUNT] = m_nCount;
        data[GuideStepDataKey.FINISHED] = m_bIsFinished;
        return data;
    }

    public override bool InitWithJson(JsonData data)
    {
        foreach (string key in data.Keys)
        {
            if (key == GuideStepDataKey.ID)
            {
                m_nId = (int)data[key];
            }
            else if (key == GuideStepDataKey.COUNT)
            {
                m_nCount = (int)data[key];
            }
            else if (key == GuideStepDataKey.FINISHED)
            {
                m_bIsFinished = (bool)data[key];
            }
            
        }
        return true;
    }

    public int m_nId;
    public int m_nCount;
    public bool m_bIsFinished;
}

public class GuideInfo : ModelInfoBase
{
    private Dictionary<int, int> m_mapStepCount = new Dictionary<int, int>();

    public override JsonData GetJsonData()
    {
        JsonData data = new JsonData();
        data.SetJsonType(JsonType.Object);
        foreach (int nId in m_mapStepCount.Keys)
        {
            string dataKey = nId.ToString();
            data[dataKey] = m_mapStepCount[nId];
        }
        return data;
    }
    public override bool InitWithJson(JsonData data)
    {
        foreach (string key in data.Keys)
        {
            // Int32.Parse throws FormatException on a non-integer key, and Add throws if the id is
            // already in the map, so loading expects a fresh instance.
            int nId = Int32.Parse(key);
            m_mapStepCount.Add(nId,(int)data[key]);
        }
        return true;
    }

    public void SetGuideCount(int nId,int count)
    {
        // The indexer adds or overwrites, so any id can be set without loading first.
        m_mapStepCount[nId] = count;
        m_bDirty = true;
    }

    public int GetGuideCount(int nId)
    {
        // Ids that were never set read as 0.
        int rst ;
        if (m_mapStepCount.TryGetValue(nId,out rst))
        {
            return rst;
        }
        else
        {
            return 0;
        }
    }
}
