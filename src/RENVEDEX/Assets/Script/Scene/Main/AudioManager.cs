/*
 * Plays background music and sound effects through a shared instance. Effects are gated by the
 * sound setting. eSE effects come from per-id pools of instantiated prefabs, while eSe_New effects
 * play fixed AudioSources picked by enum ordinal. Music is turned on or off from the music setting
 * at Start and can be cycled through m_aryBGM.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
  public static AudioManager s_Instance;

  public AudioSource[] m_aryBGM;
  public AudioSource[] m_arySE;
  public AudioSource[] m_arySE_New;
  public AudioSource _audioDefaultClickButton;

  /// <summary>
  /// Indexed by eSE ordinal, so its order must match that enum.
  /// </summary>
  public GameObject[] m_aryAuidoPrefabs;

  public AudioSource _BMG;

  public enum eSE
  {
    e_trigger_money,
    e_buy_plane,
    e_open_box,
    e_merge_succeed, // 合成成功
    e_begin_run_on_airline, // 开始起飞启动
    e_bank, // 钱存入金库音效
    e_small_coin, // 小额金币
    e_congratulations, // 合成界面祝贺
    e_firework, // 合成烟花
    e_greate_merge, // 大量合并特效
  };

  public enum eSe_New
  {
    saichehecheng,
    GouMaiDaoJu,
    GouMaiJiNengDian,
    GuanLiYuanShiYongJiNeng,
    NengYuanJieSuoChengGong,
    DaKaiBaoXiang,
    ZaiJuShanChu,
    ChongSheng,
    TianFuXueXi,
    JieSuoSaiDaoHuoDaLu,
    ChuShouGuanLiYuan,
    HuoDeMeiChao,
    ShangChengAnNiu,
    DaoJuAnNiu,
    GuangGaoAnNiu,
    ChongShengAnNiu,
    DaDiTuAnNiu,
    ZhuGuanAnNiu,
    TuiJianGouMaiAnNiu,
    GongChangAnNiu,
    ZuanShiGouMaiJieMianAnNiu,
    SaiDaoGuanLiAnNiu,
    TanXianAnNiu,
    KeYanZhongXinAnNiu,
    ChongWanTanXianAnNiu,
    KaiShiTanXianAnNiu,
    GuanBiJieMianAnNiu,
    Default_Click_Button,
    Great_Merge,
  }

  /// <summary>
  /// One pool per effect id; sources are added on demand and reused once idle.
  /// </summary>
  private Dictionary<eSE, List<AudioSource>> m_dicPlayingSE = new Dictionary<eSE, List<AudioSource>>();

  private bool m_bBGM = true;

  public void Awake()
  {
    s_Instance = this;
  }

  void Start()
  {
    ToggleBMG();
  }

  void Update()
  {

  }

  public void PlaySE(AudioManager.eSE id)
  {
    if (!Controllers.settings.IsPlaySound())
    {
      return;
    }

    NewSE(id).Play();
  }

  /// <summary>
  /// Returns the first source in the id's pool that is not playing; otherwise it instantiates the
  /// id's prefab and adds it. A returned source is not marked busy, so two calls without Play in
  /// between get the same one.
  /// </summary>
  public AudioSource NewSE(AudioManager.eSE id)
  {
    List<AudioSource> lst = null;
    if (!m_dicPlayingSE.TryGetValue(id, out lst))
    {
      lst = new List<AudioSource>();
      m_dicPlayingSE[id] = lst;
    }

    for(int i = 0; i < lst.Count; i ++)
    {
      if (!lst[i].isPlaying)
      {
        return lst[i];
      }
    }

    GameObject obj = GameObject.Instantiate(m_aryAuidoPrefabs[(int)id]);

    AudioSource audio_source = obj.GetComponent<AudioSource>();
    lst.Add(audio_source);

    return audio_source;
  }
  public void ToggleBMG()
  {
    m_bBGM = Controllers.settings.IsPlayMusic();
    if (m_bBGM)
    {
      _BMG.Play();
    } else
    {
      _BMG.Stop();
    }
  }

  private int m_nMusicIndex = 0;
  public void OnClickButton_ChangeMusic()
  {
    m_aryBGM[m_nMusicIndex].Stop();

    // Wraps around: with three tracks, index 2 advances to 0.
    m_nMusicIndex++;
    if (m_nMusicIndex >= m_aryBGM.Length)
    {
      m_nMusicIndex = 0;
    }

    m_aryBGM[m_nMusicIndex].Play();
  }

  public void PlaySE_New(AudioManager.eSe_New eType)
  {
    if (!Controllers.settings.IsPlaySound())
    {
      return;
    }

    // m_arySE_New must follow eSe_New order.
    m_arySE_New[(int)eType].Play();
  }
}
