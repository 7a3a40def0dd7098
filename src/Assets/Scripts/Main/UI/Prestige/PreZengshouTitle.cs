using UnityEngine.UI;

// The planet's title row in the track manager list (track and planet ids stay 0: not a track).
public class PreZengshouTitle : UIZengShouCounter
{
    public Image _imgAvatar;

    public void SetImageAvatar(int nPlanetId)
    {
        _imgAvatar.sprite = ResourceManager.GetInstance().GetTrackManagerCounterBg(nPlanetId);
        _txtPlanetAndDistrict.text = Configures.planet[nPlanetId].name;
    }
}
