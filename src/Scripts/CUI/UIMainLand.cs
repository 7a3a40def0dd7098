/*
 * Represents one planet on the big map: its image, its unlock price and the track widgets under
 * _containerUITracks. SetPlanetId keys those tracks by id. SetUnlock switches the locked look and
 * passes the state on to every track. A click on a locked planet asks UIBigMapMain to start
 * unlocking it.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIMainLand : MonoBehaviour
{
    public GameObject _containerUITracks = null;
    public GameObject _containerTrakcs = null;
    public Image _imgMain = null;
    public GameObject _containerUnlockPrice = null;
    public Text _txtUnlockPrice = null;
    public Image _imgUnlockIcon = null;
    public Text _txtUnlockTitle = null;

    public int m_nPlanetId = 0;
    public Button _btnClickMe = null;

    Dictionary<int, UIBigMapTrackInfo> m_dicUITrack = new Dictionary<int, UIBigMapTrackInfo>();

    UIBigMapMain _uiBigMapMain = null;

    public bool m_bLocked = true;


    void Awake()
    {

    }

    void Start()
    {
        _uiBigMapMain = UIManager.s_Instance.GetUI(UIManager.eUIId.bigmap_main) as UIBigMapMain;

        _txtUnlockTitle.text = Configures.GetInfo(10010);
    }

    void Update()
    {
        DoOnClickMe();
    }

    public void SetPlanetId(int nPlanetId)
    {
        m_nPlanetId = nPlanetId;

        // lstTmp is a reused scratch list, cleared before each fill.
        lstTmp.Clear();
        foreach (Transform trans in _containerUITracks.transform)
        {
            lstTmp.Add(trans.gameObject);
        }

        int nUnlockLevel = 1;
        // Children are walked from last to first, so the last child gets level 1. For planet 3
        // with three children, the ids are 31, 32 and 33 from the last child to the first.
        for (int i = lstTmp.Count - 1; i >= 0; i--)
        {
            UIBigMapTrackInfo track = lstTmp[i].GetComponent<UIBigMapTrackInfo>();
            int trkId = nPlanetId * 10 + nUnlockLevel;
            nUnlockLevel++;
            m_dicUITrack[trkId] = track;
        }
    }

    bool m_bClickMe = false;
    public void OnClickMe()
    {
        // The click only sets a flag, and Update handles it on the next frame.
        m_bClickMe = true;
    }
    public void DoOnClickMe()
    {
        if (!m_bClickMe)
        {
            return;
        }
        // Clearing the flag first means each click is handled once; clicks on an unlocked planet
        // are dropped.
        m_bClickMe = false;

        if (m_bLocked)
        {
            _uiBigMapMain.PreUnlockPlanet(m_nPlanetId);
        }
    }

    public void UpdateInfo()
    {

    }

    public void SetUnlockPrice(double nPrice, int nPlanetId)
    {
        // Planet id 0 leaves the price and icon unchanged.
        if (nPlanetId == 0)
        {
            return;
        }

        // Planet 1 keeps its current icon. Higher planets show the previous planet's coin, so
        // planet 2 shows planet 1's coin.
        if (nPlanetId > 1)
        {
            _imgUnlockIcon.sprite = ResourceManager.s_Instance.GetCoinSpriteByPlanetId(nPlanetId - 1);
        }
        _txtUnlockPrice.text = GalsaRelMath.GetFormatMoney(nPrice);
    }

    public void SetUnlock(bool bUnlock)
    {
        _containerUnlockPrice.SetActive(!bUnlock);
        m_bLocked = !bUnlock;

        // Locked planets are drawn black and show the price and click button. Unlocked planets are
        // white with both hidden.
        if (bUnlock)
        {
            _imgMain.color = Color.white;
        }
        else
        {
            _imgMain.color = Color.black;
        }

        foreach (KeyValuePair<int, UIBigMapTrackInfo> kvp in m_dicUITrack)
        {
            kvp.Value.SetPlanetUnlock(bUnlock);
        }

        _btnClickMe.gameObject.SetActive(!bUnlock);
    }

    public Dictionary<int, UIBigMapTrackInfo> GetUITrackDic()
    {
        return m_dicUITrack;
    }

    public UIBigMapTrackInfo GetUITrackById(int nTrackId)
    {
        UIBigMapTrackInfo trackInfo = null;
        if (!m_dicUITrack.TryGetValue(nTrackId, out trackInfo))
        {
            // Unknown ids log an error and return null, so callers must handle null.
            Debug.LogError("error");
            return null;
        }

        return trackInfo;
    }

    public int GetPlanetId()
    { 
        return m_nPlanetId;
    }


    List<GameObject> lstTmp = new List<GameObject>();


    public Image GetMainlandUnlockMoneyIcon()
    {
        return _imgUnlockIcon;
    }
}
