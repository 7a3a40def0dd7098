/*
 * One level of a track effect. SetLv loads the prefab for that level, parents it under this
 * object, optionally adds a SortingGroup, records the instance's direct children and aligns any
 * weapon-trail end points. SetSubEffectsScale must then run to give every child a BaseScale, which
 * TriggerScale pulses. SetVisible shows or hides this object together with all children.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrackEffect : MonoBehaviour
{
    public string SORTING_GROUP_LAYER = string.Empty;
    public int SORTING_GROUP_ORDER = 0;
    public string EFFECT_FILE_NAME = "";
    public GameObject _goStart;
    public GameObject _goEnd;
    private List<GameObject> m_lstSubEffects = new List<GameObject>();
    private int m_nLv = 0;
	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    public void SetLv(int nLv)
    {
        m_nLv = nLv;
        // The resource name is EFFECT_FILE_NAME followed by the level number, e.g. prefix "Fx_"
        // and level 2 load "Fx_2".
        GameObject goInstance = GameObject.Instantiate(Resources.Load(EFFECT_FILE_NAME + m_nLv) as GameObject);
        goInstance.transform.SetParent(this.transform);

        Vector3 localPos = Vector3.zero;
        goInstance.transform.localPosition = localPos;

        Vector3 localScale = Vector3.zero;
        localScale.x = 1f;
        localScale.y = 1f;
        localScale.z = 1f;

        goInstance.transform.localScale = localScale;

        // add sorting group componnet
        if (SORTING_GROUP_LAYER != string.Empty)
        {
            // Added only when a layer name is set; an empty layer leaves sorting unchanged.
            UnityEngine.Rendering.SortingGroup comSortingGroup = goInstance.AddComponent<UnityEngine.Rendering.SortingGroup>();
            comSortingGroup.sortingLayerName = SORTING_GROUP_LAYER;
            comSortingGroup.sortingOrder = SORTING_GROUP_ORDER;
        }

        // Records only direct children, and each SetLv call appends to the list.
        foreach (Transform trans in goInstance.transform)
        {
            m_lstSubEffects.Add(trans.gameObject);
        }

        // get start end point
        XftWeapon.XWeaponTrail weaponTrail = this.gameObject.GetComponentInChildren<XftWeapon.XWeaponTrail>();
        // Trail points get x = base position / adjust scale, e.g. 0.7 / 1.4 = 0.5; this reads
        // TrackEffectManager's instance.
        if (weaponTrail)
        {
            _goStart = weaponTrail.PointStart.gameObject;
            _goEnd = weaponTrail.PointEnd.gameObject;

            localPos = _goStart.transform.localPosition;
            localPos.x = TrackEffectManager.GetInstance().m_fStartPointBasePos / JTDHSceneManager.GetInstance().GetAdjustScale();
            _goStart.transform.localPosition = localPos;

            localPos = _goEnd.transform.localPosition;
            localPos.x = TrackEffectManager.GetInstance().m_fEndPointBasePos / JTDHSceneManager.GetInstance().GetAdjustScale();
            _goEnd.transform.localPosition = localPos;
        }
    }

    public void SetSubEffectsScale(float fScale)
    {
        Vector3 localScale = Vector3.zero;
        localScale.x = fScale;
        localScale.y = fScale;
        localScale.z = fScale;

        for (int i = 0; i < m_lstSubEffects.Count; i++)
        {
            // Also activates every child, whatever its previous state.
            m_lstSubEffects[i].SetActive(true);
            m_lstSubEffects[i].transform.localScale = localScale;

            // add scale comp
            BaseScale comScale = m_lstSubEffects[i].gameObject.AddComponent<BaseScale>();
            comScale.m_fMaxScale = 1.3f;
            comScale.m_fWaitTime = 0.1f;
            comScale.m_fScaleTime = 0.1f;
            comScale.m_fInitScale = fScale;
        }
    }

    public void TriggerScale()
    {
        for (int i = 0; i < m_lstSubEffects.Count; i++)
        {
            // GetComponent returns the first BaseScale on each child.
            m_lstSubEffects[i].gameObject.GetComponent<BaseScale>().BeginScale(false, 0f);
        }
    }

    public void SetVisible(bool bVisible)
    {
        // Children are toggled too, since SetSubEffectsScale may have activated them
        // independently.
        this.gameObject.SetActive(bVisible);

        for (int i = 0; i < m_lstSubEffects.Count; i++)
        {
            m_lstSubEffects[i].SetActive(bVisible);
        }
    }
}
