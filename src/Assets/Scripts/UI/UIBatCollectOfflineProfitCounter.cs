/*
 * Fills one row of the batch offline-income list with a coin icon, a track's configured name and
 * its formatted gain. The gain is replaced by a configured message when the track is locked or not
 * offline, and the track is then passed to _block.
 */
using UnityEngine;
using UnityEngine.UI;

// 批量收取离线收益——线路统计计数器
public class UIBatCollectOfflineProfitCounter : MonoBehaviour
{
    public UIBlock _block;
    public Text _txtTrackName;
    public Text _txtGainOfThisTrack;
    public Image _imgCoinIcon;
    public Image _imgBg;

    bool m_bVisible = false;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    public void SetBgVisible( bool bVisible )
    {
        _imgBg.gameObject.SetActive(bVisible);
    }

    public void SetInfo( Sprite sprCoinIcon, District track, double dGainOfTrack)
    {
        _imgCoinIcon.sprite = sprCoinIcon;

        _txtGainOfThisTrack.text = GalsaRelMath.GetFormatMoney(dGainOfTrack, true);

        int nTrackId = track.GetId();
        TrackCfg cfgTrack = null;
        if (Configures.track.TryGetValue(nTrackId, out cfgTrack) == false)
        {
            Debug.LogError("invallid track id");
            // An unknown track id leaves the icon and gain already set but skips the name and the
            // _block update.
            return;
        }
        _txtTrackName.text = cfgTrack.name;
        // Locked is checked first, so a locked track shows message 10070 whatever its offline
        // state.
        if( track.IsUnlocked() == false )
        {
            _txtGainOfThisTrack.text = Configures.GetInfo(10070);
        }
        else if (track.IsOffline() == false)
        {
            _txtGainOfThisTrack.text = Configures.GetInfo(10003);
        }

        _block.SetTrackInfo(track);
    }

    public void SetVisible( bool bVisible )
    {
        m_bVisible = bVisible;
        gameObject.SetActive(bVisible);
    }
}
