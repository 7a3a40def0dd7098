/*
 * Holds a static instance set in Awake and creates effect objects from m_aryEffectPrefabs, indexed
 * by eEffectType value, so the array order must follow the enum. Start pre-creates five
 * merge_succeed effects that NewEffect hands out in turn. All other types are instantiated fresh
 * on each call. Start also loads the track effect manager prefab from Resources and parents it
 * under AirlineManager's transform.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EffectManager : MonoBehaviour
{
    static public EffectManager s_Instance;

    public enum eEffectType
    {
        merge_succeed,
        recylce,
        open_box,
        unlock_new_plane_explosion,
        firework0, //烟花特效
        firework1,
        firework2,
        firework3,
        firework4,
        firework5,
        accelerate_light, //加速时的飞机光效
    }

    private List<GameObject> m_lstMergeAnimation = new List<GameObject>();

    public Material m_matBlackAndWhite;

    public GameObject[] m_aryEffectPrefabs;

    private int m_nMergeEffectIndex = 0;

    private void Awake()
    {
        s_Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < 5; i++)
        {
            GameObject goBlast = (GameObject) GameObject.Instantiate(m_aryEffectPrefabs[(int) eEffectType.merge_succeed]);
            m_lstMergeAnimation.Add(goBlast);
        }

        InitTrackEffect();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// The pool exists only after Start runs. The index is advanced before use, so successive calls
    /// return entries 1,2,3,4,0,1 and so on.
    /// </summary>
    public GameObject NewEffect(eEffectType eType)
    {
        if (eType == eEffectType.merge_succeed)
        {
            ++m_nMergeEffectIndex;
            if (m_nMergeEffectIndex >= m_lstMergeAnimation.Count)
            {
                m_nMergeEffectIndex = 0;
            }
            return m_lstMergeAnimation[m_nMergeEffectIndex];
        }

        GameObject goEffect = GameObject.Instantiate(m_aryEffectPrefabs[(int)eType]);
        return goEffect;
    }

    /// <summary>
    /// Passing a pooled merge effect here would destroy it while the list still holds it, and
    /// NewEffect would keep returning that destroyed entry.
    /// </summary>
    public void DeleteEffect(GameObject goEffect)
    {
        GameObject.Destroy(goEffect);
    }
    
    private TrackEffectManager _TrackEffect;
    public void InitTrackEffect()
	{
        _TrackEffect = (GameObject.Instantiate(Resources.Load("Prefabs/Effect/preTrackEffectManager") as GameObject)).GetComponent<TrackEffectManager>();
        _TrackEffect.transform.SetParent(AirlineManager.GetInstance().transform);
    }
}
