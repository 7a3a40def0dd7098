/*
 * Popup that previews the automobile for a given level in the current district, showing its
 * avatar, name, and speed and profit bars. Start fills the static captions from config text and
 * fits the top and bottom groups to the screen. Open shows the popup above its siblings and fills
 * in the preview.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIGetFreeAutoMain : UIBase
{
    public Text _txtTitle = null;
    public Text _txtTapToExit = null;
    public Text _txtUpName = null;
    public Text _txtSpeedTitle = null;
    public Text _txtGainTitle = null;

    public Image _imgUpAvatar = null;

    public UIProgressBar _pbSpeedShow = null;
    public UIProgressBar _pbProfitShow = null;

    public GameObject _groupCurAuto = null;
    public GameObject _groupUpAuto = null;
    public GameObject _groupButtons = null;
    public GameObject _groupBars = null;
    public GameObject _groupBottom = null;
    public GameObject _groupTop = null;


    void Start()
    {
        _txtTitle.text = Configures.GetInfo(10114);
        _txtTapToExit.text = Configures.GetInfo(10105);
        _txtSpeedTitle.text = Configures.GetInfo(10093);
        _txtGainTitle.text = Configures.GetInfo(10026);
        MatchScreen();
    }

    void Update()
    {
    }

    public void MatchScreen()
    {
        MatchScreenTop(_groupTop);
        MatchScreenBottom(_groupBottom);
    }

    public void Close()
    {
        SetVisible(false, true);
    }


    public void Open(int nLevel)
    {
        SetVisible(true);
        SetAsLastSibling();
        // The auto id comes from the current district and the passed level, and every value shown
        // is read from that one config entry.
        int nCurDistId = MapManager.GetInstance().GetCurDistrict().GetId();
        int nNextAutoId = DataManager.GetInstance().GetAutoId(nCurDistId, nLevel);
        AutomobileCfg autoCfgCur = Configures.automobile[nNextAutoId];

        _imgUpAvatar.sprite = ResourceManager.GetInstance().GetAutomobileSprite(nCurDistId, nNextAutoId, 0);
        UIManager.GetInstance().SetImagePreferSize(_imgUpAvatar);

        AutomobileCfg autoCfgUp = Configures.automobile[nNextAutoId];
        _txtUpName.text = autoCfgUp.name;

        // Config values are percentages, so a speedShow of 75 fills the bar to 0.75.
        float fTmpSpeed = autoCfgCur.speedShow / 100f;
        float fTmpProfit = autoCfgCur.profitShow / 100f;
        _pbSpeedShow.SetPercent(fTmpSpeed);
        _pbProfitShow.SetPercent(fTmpProfit);
    }

    public void OnClickButton_Close()
    {
        Close();
    }
}
