/*
 * Holds the science tree part of the save. Per link number it keeps an ordered list of talent
 * leaves with their levels, and per id a talent point record with owned and bought counts. A new
 * game builds the links from the talent config with InitWithConfig, a saved game rebuilds them
 * through InitWithJson, and GetJsonData writes the same shape back. Leaves and skill records raise
 * the shared static dirty flag themselves, so edits made through GetLink or GetSkillInfo still get
 * saved.
 */
using System.Collections.Generic;
using LitJson;

// The science tree of the save: links (1..n) of talents in order, and the talent points of each link
public class ScienceTreeInfo : ModelInfoBase
{
    private const string KEY_LINKS = "links";
    private const string KEY_SKILLS = "skills";
    private const string KEY_ID = "id";
    private const string KEY_LV = "lv";
    private const string KEY_COUNT = "count";
    private const string KEY_BUY = "buy";

    /// <summary>
    /// Keyed by link number; each list keeps its talents in order, and GetPrevLeaf relies on that
    /// order to find a talent's predecessor.
    /// </summary>
    protected Dictionary<int, LinkedList<ScienceTreeLeafInfo>> m_dicLinks = new Dictionary<int, LinkedList<ScienceTreeLeafInfo>>();
    protected Dictionary<int, ScienceTreeSkillInfo> m_dicSkills = new Dictionary<int, ScienceTreeSkillInfo>();

    public override JsonData GetJsonData()
    {
        JsonData json = new JsonData();
        json.SetJsonType(JsonType.Object);
        JsonData links = new JsonData();
        links.SetJsonType(JsonType.Object);
        foreach (KeyValuePair<int, LinkedList<ScienceTreeLeafInfo>> link in m_dicLinks)
        {
            JsonData leaves = new JsonData();
            leaves.SetJsonType(JsonType.Array);
            foreach (ScienceTreeLeafInfo leaf in link.Value)
            {
                JsonData jd = new JsonData();
                jd[KEY_ID] = leaf.GetId();
                jd[KEY_LV] = leaf.GetLevel();
                leaves.Add(jd);
            }
            // JSON object keys are strings, so the link number is written as text and parsed back
            // with int.Parse on load.
            links[link.Key.ToString()] = leaves;
        }
        json[KEY_LINKS] = links;

        JsonData skills = new JsonData();
        skills.SetJsonType(JsonType.Array);
        // Skills are written as an array of records that carry their own id, so the dictionary
        // keys are not saved separately.
        foreach (ScienceTreeSkillInfo skill in m_dicSkills.Values)
        {
            JsonData jd = new JsonData();
            jd[KEY_ID] = skill.GetId();
            jd[KEY_COUNT] = skill.GetCount();
            jd[KEY_BUY] = skill.GetBuyCount();
            skills.Add(jd);
        }
        json[KEY_SKILLS] = skills;
        return json;
    }

    public override bool InitWithJson(JsonData data)
    {
        // Loading goes through AddSkillInfo, which sets the dirty flag, so the earlier value is
        // restored at the end to keep a plain load from counting as a change to save.
        bool bDirty = m_bDirty;
        foreach (string key in data.Keys)
        {
            if (key == KEY_LINKS)
            {
                JsonData links = data[key];
                foreach (string nLink in links.Keys)
                {
                    LinkedList<ScienceTreeLeafInfo> link = new LinkedList<ScienceTreeLeafInfo>();
                    for (int i = 0; i < links[nLink].Count; i++)
                    {
                        JsonData jd = links[nLink][i];
                        link.AddLast(new ScienceTreeLeafInfo((int)jd[KEY_ID], (int)jd[KEY_LV]));
                    }
                    // A link present in the JSON replaces any list already held for that number;
                    // links missing from the JSON are left as they were.
                    m_dicLinks[int.Parse(nLink)] = link;
                }
            }
            else if (key == KEY_SKILLS)
            {
                JsonData skills = data[key];
                for (int i = 0; i < skills.Count; i++)
                {
                    ScienceTreeSkillInfo skill = new ScienceTreeSkillInfo();
                    skill.SetId((int)skills[i][KEY_ID]);
                    skill.SetCount((int)skills[i][KEY_COUNT]);
                    skill.SetBuyCount((int)skills[i][KEY_BUY]);
                    AddSkillInfo(skill);
                }
            }
        }
        m_bDirty = bDirty;
        return true;
    }

    // A new tree: every talent locked, grouped by its link in config order
    public void InitWithConfig(Dictionary<int, TalentCfg> cfg)
    {
        // Only the links are cleared here; skill records already held stay.
        m_dicLinks.Clear();
        foreach (TalentCfg talent in cfg.Values)
        {
            LinkedList<ScienceTreeLeafInfo> link;
            // Talents of type 1, 2, 1 in dictionary order give link 1 holding the first and third
            // talent and link 2 holding the second, all at level 0.
            if (!m_dicLinks.TryGetValue(talent.type, out link))
            {
                link = new LinkedList<ScienceTreeLeafInfo>();
                m_dicLinks[talent.type] = link;
            }
            link.AddLast(new ScienceTreeLeafInfo(talent.id, 0));
        }
        m_bDirty = true;
    }

    public int GetLinkCount()
    {
        return m_dicLinks.Count;
    }

    public LinkedList<ScienceTreeLeafInfo> GetLink(int nIndex)
    {
        LinkedList<ScienceTreeLeafInfo> link;
        m_dicLinks.TryGetValue(nIndex, out link);
        return link;
    }

    // The talent before leaf in its link, or null for the first one
    public ScienceTreeLeafInfo GetPrevLeaf(ScienceTreeLeafInfo leaf)
    {
        foreach (LinkedList<ScienceTreeLeafInfo> link in m_dicLinks.Values)
        {
            // LinkedList.Find compares with Equals, which ScienceTreeLeafInfo does not override,
            // so leaf must be the very object held in a link, not a copy with equal id and level.
            LinkedListNode<ScienceTreeLeafInfo> node = link.Find(leaf);
            if (node != null)
                return node.Previous == null ? null : node.Previous.Value;
        }
        return null;
    }

    public void AddSkillInfo(ScienceTreeSkillInfo info)
    {
        // A record whose id is already present replaces the old one.
        m_dicSkills[info.GetId()] = info;
        m_bDirty = true;
    }

    public ScienceTreeSkillInfo GetSkillInfo(int nIndex)
    {
        ScienceTreeSkillInfo info;
        m_dicSkills.TryGetValue(nIndex, out info);
        return info;
    }
}
