/*
 * A developer cheat panel whose UI callbacks, wired from the scene, change coins, green cash,
 * skill points, districts, track level, parking lots and the start belt, and also trigger box
 * drops, UFO moves and vibration, or upload the save. Awake publishes the component through
 * s_Instance, and Start fills the two dropdowns. Update then polls keyboard shortcuts every frame.
 * The planet id input writes m_nPlanetId, which the coin and skill-point increment and decrement
 * handlers read. The panel opens only while _isCanShowPanel is true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;


public class Cheat : MonoBehaviour
{

    /// <summary>
    /// Assigned in Awake, so it stays unset until this component has awoken; if several instances
    /// exist, the last one to wake wins.
    /// </summary>
    public static Cheat s_Instance;

    public UnityEngine.UI.InputField _inputGuideTest;

    public UnityEngine.UI.Text _FileId;
    //模拟信息
    public UnityEngine.UI.Text _txtDebugInfo;
    public UnityEngine.UI.Text _txtDebugInfo2;

    public UnityEngine.UI.Toggle _toggleShowRecommendDetail;
    public UnityEngine.UI.Text _txtRecommendDetail;
    public UnityEngine.GameObject _groupRecommendDetail;

    public UnityEngine.UI.Toggle _toggleDoNotDropBox;

    public UnityEngine.UI.Text _txtOfflineDetail;
    public UnityEngine.GameObject _subpanelOfflineDetail;

    public UnityEngine.UI.InputField _inputPlanetId;
    public UnityEngine.UI.InputField _inputTrackId;

	public UnityEngine.UI.Toggle _toggleShowDebugInfo;
    public UnityEngine.UI.InputField _txtUIAnchorIndex;
    public UnityEngine.UI.InputField _txtSceneAnchorIndex;
    public GameObject[] m_aryUiAnchor;//需要校准的ui锚点
    public GameObject[] m_arySceneAnchor;//需要校准的场景锚点
    public GameObject _sprAirline;

    public UnityEngine.UI.Dropdown _dropPlanetId;
    public UnityEngine.UI.Dropdown _dropDistrictId;

    public UnityEngine.UI.InputField _inputCoin, _inputCoin0, _inputCoin1, _inputCoin2, _inputGreenCash;
    public UnityEngine.UI.InputField _inputSkillPoint, _inputSkillPoint0, _inputSkillPoint1, _inputSkillPoint2;
    public UnityEngine.UI.InputField _inputLotNum;
    public UnityEngine.UI.InputField _inputStartArrowNum;

    public UnityEngine.UI.Slider _sliderVibrateAmount;
    public UnityEngine.UI.Text _txtVibrateAmount;

    public GameObject uiCheatPanel;
	/// <summary>
	/// Gate checked by OnClick_Open; while false, the open button does nothing.
	/// </summary>
	public bool _isCanShowPanel = false;
	
    /// <summary>
    /// Local-position step added per OnClick_Right click.
    /// </summary>
    private float m_fShitSpeed = 0.01f;
    /// <summary>
    /// Strength passed to Vibrate; stays 1 until the slider callback fires.
    /// </summary>
    private long m_lVibrateAmount = 1;

    /// <summary>
    /// Target planet for the coin and skill-point increment/decrement handlers; replaced whenever
    /// the planet id input changes.
    /// </summary>
    private int m_nPlanetId = 1;

    #region subpanel-change item

    public UnityEngine.UI.Toggle _toggleSubPanelChangeItem;
    public UnityEngine.UI.InputField _inputItemId, _inputItemNum;

    public GameObject _goSubPanelChangeItem;

    #endregion

    private GameObject m_goCurShit;
    /// <summary>
    /// Scratch vector shared by every instance, because it is static; each use reads, modifies and
    /// writes it back within one method.
    /// </summary>
    static private Vector3 vec3Temp;

    public bool m_bShowDebugInfo;

    private void Awake()
    {
        s_Instance = this;
    }

    void Start()
    {
        Init();
    }

    void Update()
    {
        ProcessKeyboardInput();
    }

    /// <summary>
    /// Option order defines the dropdown indices, and OnClick_UnlockDistrict passes those 0-based
    /// indices straight through as planet and district ids. The same list is cleared and refilled
    /// for the second dropdown.
    /// </summary>
    public void Init()
    {
        List<string> dropPlanetItems = new List<string>();
        dropPlanetItems.Add("0 - 青铜");
        dropPlanetItems.Add("1 - 白银");
        dropPlanetItems.Add("2 - 黄金");
        UIManager.UpdateDropdownView(_dropPlanetId, dropPlanetItems);
        dropPlanetItems.Clear();

        dropPlanetItems.Add("0赛道");
        dropPlanetItems.Add("1赛道");
        dropPlanetItems.Add("2赛道");
        dropPlanetItems.Add("3赛道");
        dropPlanetItems.Add("4赛道");
        UIManager.UpdateDropdownView(_dropDistrictId, dropPlanetItems);
    }

    /// <summary>
    /// Reads the level from the UI anchor input. Non-numeric text is ignored silently, while
    /// numbers outside 1 to the current district's max automobile level are logged as errors. For
    /// example, with a max of 40, "45" logs and "12" updates the track.
    /// </summary>
    public void OnInputValueChanged_SetTrackLevel()
    {
        int level = 1;
        if(int.TryParse(_txtUIAnchorIndex.text, out level))
        {
            if(level >= 1 && level <= DataManager.GetInstance().GetMaxAutomobileLevel(MapManager.s_Instance.GetCurDistrict().GetId()))
            {
                MapManager.s_Instance.GetCurDistrict().UpdateTrackLevel(level, false);
            }
            else
            {
                Debug.LogError("invalid track level");
            }
        }
    }

    public void OnClick_Close()
    {
        uiCheatPanel.SetActive(false);
    }
    public void OnClick_Open()
    {
        if (_isCanShowPanel)
        {
            uiCheatPanel.SetActive(true);
            // Shows the save file id so the tester can identify which save is loaded.
            _FileId.text = "UID: " + Models.GetInstance().GetSaveFileId();
        }
       
    }
    private void WorinimaTest()
    {
        Debug.Log("waiting test...");
    }
    public void OnClick_UnlockPlanet()
    {
        // Starts the ShowA coroutine by name, which logs a message after five seconds.
        StartCoroutine("ShowA");
    }
    IEnumerator ShowA()
    {
        yield return new WaitForSeconds(5);
        WorinimaTest();
    }
    public void OnClick_UnlockDistrict()
    {
        int planetId = _dropPlanetId.value;
        int districtId = _dropDistrictId.value;
        MapManager.s_Instance.UnLockDistrict(planetId, districtId);
    }
    public void OnClick_EnterDistrict()
    {
        // int.Parse throws on empty or non-numeric text, so both fields must hold integers before
        // clicking.
        int planetId = int.Parse(_inputPlanetId.text);
        int districtId = int.Parse(_inputTrackId.text);
        MapManager.s_Instance.EnterDistrict(planetId, districtId);
    }

    /// <summary>
    /// The amount comes from the track id field, and parse failure aborts silently. The coin change
    /// applies to m_nPlanetId.
    /// </summary>
    public void OnClick_IncCoin()
    {
        double inc = 0;
        if (!double.TryParse(_inputTrackId.text, out inc))
        {
            return;
        }
        AccountSystem.GetInstance().IncCoin(m_nPlanetId, inc);
    }

    public void OnClick_DecCoin()
    {
        double inc = 0;
        if (!double.TryParse(_inputTrackId.text, out inc))
        {
            return;
        }
        AccountSystem.GetInstance().DecCoin(m_nPlanetId, inc);
    }

    /// <summary>
    /// Unparsable text sets the coin to 0 rather than aborting. Field N writes coin slot N+1, so
    /// "abc" in _inputCoin0 calls SetCoin(1, 0).
    /// </summary>
    public void OnClick_ModifyCoin_0()
    {
        double value = 0;
        if (!double.TryParse(_inputCoin0.text, out value))
        {
            value = 0;
        }
        AccountSystem.s_Instance.SetCoin(1, value);
    }

    public void OnClick_ModifyCoin_1()
    {
        double value = 0;
        if (!double.TryParse(_inputCoin1.text, out value))
        {
            value = 0;
        }
        AccountSystem.s_Instance.SetCoin(2, value);
    }


    public void OnClick_ModifyCoin_2()
    {
        double value = 0;
        if (!double.TryParse(_inputCoin2.text, out value))
        {
            value = 0;
        }
        AccountSystem.s_Instance.SetCoin(3, value);
    }

    public void OnClick_ModifyGreenCash()
    {
        double value = 0;
        if (!double.TryParse(_inputGreenCash.text, out value))
        {
            value = 0;
        }
        // Overwrites green cash outright, passing the none use type.
        AccountSystem.s_Instance.SetGreenCash(value, Def.eUseCashType.none);
    }

    /// <summary>
    /// Parse failure leaves inc at 0, so the call still runs with a zero change.
    /// </summary>
    public void OnClick_IncGreenCash()
    {
        double inc = 0;
        if (!double.TryParse(_inputGreenCash.text, out inc))
        {
            inc = 0;
        }

        AccountSystem.s_Instance.IncCash(inc);
    }

    public void OnClick_DecGreenCash()
    {
        double inc = 0;
        if (!double.TryParse(_inputGreenCash.text, out inc))
        {
            inc = 0;
        }
        AccountSystem.s_Instance.DecCash(inc);
    }

    /// <summary>
    /// Works like the coin increment: the amount comes from the track id field and is applied to
    /// m_nPlanetId, and bad text aborts.
    /// </summary>
    public void OnClick_IncSkillPoint()
    {
        int inc = 0;
        if (!int.TryParse(_inputTrackId.text, out inc))
        {
            return;
        }
        ScienceTree.s_Instance.IncTalentPoint(m_nPlanetId, inc);
    }

    public void OnClick_DecSkillPoint()
    {
        int inc = 0;
        if (!int.TryParse(_inputTrackId.text, out inc))
        {
            return;
        }
        ScienceTree.s_Instance.DecTalentPoint(m_nPlanetId, inc);
    }    

    /// <summary>
    /// Skill-point field N sets slot N+1, and unparsable text sets that slot to 0.
    /// </summary>
    public void OnClick_SetSkillPoint0()
    {
        int value = 0;
        if (!int.TryParse(_inputSkillPoint0.text, out value))
        {
            value = 0;
        }
        ScienceTree.s_Instance.SetSkillPoint(1, value);
    }

    public void OnClick_SetSkillPoint1()
    {
        int value = 0;
        if (!int.TryParse(_inputSkillPoint1.text, out value))
        {
            value = 0;
        }
        ScienceTree.s_Instance.SetSkillPoint(2, value);
    }


    public void OnClick_SetSkillPoint2()
    {
        int value = 0;
        if (!int.TryParse(_inputSkillPoint2.text, out value))
        {
            value = 0;
        }
        ScienceTree.s_Instance.SetSkillPoint(3, value);
    }

    public void OnClick_ClearMyData()
    {

    }

    #region shit
    /// <summary>
    /// Formats the typed integer with GetFormatMoney and logs the result, so the money formatting
    /// can be checked by hand.
    /// </summary>
    public void OnInputChanged_UIAnchorIndex()
    {
        int nIndex = 0;
        if(int.TryParse(_txtUIAnchorIndex.text, out nIndex))
        {
            string szShit = GalsaRelMath.GetFormatMoney(nIndex, true);
            Debug.Log("szShit=" + szShit);
        }
    }

    public void OnInputChanged_SceneAnchorIndex()
    {
        float nIndex = 0;
        float.TryParse(_txtUIAnchorIndex.text, out nIndex); 
    }

    public void OnClick_Up()
    {
        // The Vector2 reference resolution widens to a Vector3 with z = 0. Its y grows by 1 per
        // click, and it is converted back to Vector2 on assignment.
        vec3Temp = (Vector3)UIManager.s_Instance._canvasScaler.referenceResolution;
        vec3Temp.y += 1f;
        UIManager.s_Instance._canvasScaler.referenceResolution = vec3Temp;
    }

    public void OnClick_Down()
    {

    }
    public void OnClick_Left()
    {

    }
    public void OnClick_Right()
    {
        // Nudges m_goCurShit right by m_fShitSpeed in local space and shows the new position to
        // two decimals.
        vec3Temp = m_goCurShit.transform.localPosition;
        vec3Temp.x += m_fShitSpeed;
        m_goCurShit.transform.localPosition = vec3Temp;
        _txtDebugInfo.text = vec3Temp.ToString("f2");
    }
    #endregion

    ///
    /// 震动
    /// 
    public void OnClick_Vibrate()
    {
        IntenseVibration.Instance.Vibrate(m_lVibrateAmount);
    }

    public void OnSliderValueChange_VibrateAmount()
    {
        // The cast truncates the slider value, so 2.7 becomes a strength of 2.
        m_lVibrateAmount = (long)_sliderVibrateAmount.value;
        _txtVibrateAmount.text = "震动强度：" + m_lVibrateAmount;
    }

    public void OnToggleValueChanged_ShowDebugInfo()
    {
        m_bShowDebugInfo = _toggleShowDebugInfo.isOn;
    }

    public void OnClickButton_TestTemp()
    {
        UIBigMapMain ui = UIManager.GetInstance().GetUI(UIManager.eUIId.bigmap_main) as UIBigMapMain;
        ui.OpenBigMap();
    }

    public void OpenOfflineDetailPannel()
    {
        _subpanelOfflineDetail.SetActive(true);
    }

    public void CloseOfflineDetailPannel()
    {
        _subpanelOfflineDetail.SetActive(false);
    }

    public void OnInputValueChanged_PlanetId()
    {
        // TryParse writes 0 on failure, so non-numeric text sets the planet to 0 instead of
        // keeping the previous value.
        int.TryParse(_inputPlanetId.text, out m_nPlanetId);
    }

    public void OnClickButton_ClearAllAutos(){
		MapManager.GetInstance().GetCurDistrict().ClearAllAutomobiles();
    }

    public void OnClickButton_ClearData()
    {
        // Deletes the save and then quits; in the Unity editor, Application.Quit has no effect, so
        // play mode keeps running.
        GameDataController.GetInstance().RemoveSave();
        Application.Quit();

    }

    public void OnToggleValueChanged_ShowRecommendDetail()
    {
        _groupRecommendDetail.SetActive(_toggleShowRecommendDetail.isOn);
    }

    public void SetRecommendDetail(string szContent)
    {
        _txtRecommendDetail.text = szContent;
    }

    /// <summary>
    /// Exposes the do-not-drop toggle to callers that need to decide whether a box may drop.
    /// </summary>
    public bool IfDoNotDropBox()
    {
        return _toggleDoNotDropBox.isOn;
    }

	public void OnDropValueChanged_DoNotDrop(){
		// The drop flag is the inverse of the toggle: checked means drops are disabled.
		BoxManager.GetInstance().SetDropEnabled(!_toggleDoNotDropBox.isOn);
    }

    public void OnClickButton_BeginUfoWander()
    {
        UfoManager.GetInstance().Come();
    }

    public void OnClickButton_EndUfoWander()
    {
        UfoManager.GetInstance().Go(false);
    }

	public void OnClickButton_ReArrangeLots(){
		// A non-numeric count aborts, and a value above 14 rejects the whole request, unlike the
		// start belt, which clamps. Values of 14 or less, including negatives, pass through.
		int num = 4;
		if(!int.TryParse(_inputLotNum.text, out num)){
			return;
		}
		if(num > 14){
			return;
		}
		ParkingLotManager.GetInstance().ReArrangeLots(num);
    }

    public void OnClickButton_ReArrangeStartBelt()
    {
		int num = 2;
		if(!int.TryParse(_inputStartArrowNum.text, out num)){
			return;
		}
		// Oversized counts are clamped rather than rejected, so 20 becomes 14.
		if(num > 14){
			num = 14;
		}
		StartBelt.GetInstance().ReArrangeArrow(num);
	}

    public void OnClickButton_UploadSave()
    {
        // Serialises the current save model to JSON and uploads it under "_" plus the save file
        // id.
        JsonData jdSave = Models.GetInstance().GetJsonData();
        StartCoroutine(UploadJson("_" + Models.GetInstance().GetSaveFileId(), jdSave.ToJson()));
    }
    /// <summary>
    /// Builds a multipart form with a name field ending in ".json" and the content as a text field.
    /// The same content is also sent as a binary part whose file name carries a "2_" prefix,
    /// encoded with Encoding.Default, which depends on the platform. Yielding the WWW waits for the
    /// request to finish, and the response is not inspected.
    /// </summary>
    IEnumerator UploadJson(string fileName, string content)
    {
        string hostUrl = "http://203.0.113.10:5566/data/";
        WWWForm form = new WWWForm();
        form.AddField("name", fileName + ".json");
        form.AddField("content", content);
        form.AddBinaryData("content", System.Text.Encoding.Default.GetBytes(content), "2_" + fileName, "json");

        WWW w = new WWW(hostUrl, form);
        yield return w;
    }

    public void OnClickButton_TestAdminBuy()
    {
        AdministratorManager.GetInstance().TestBuy();
    }

    #region subpanel: change item
    /// <summary>
    /// Shows or hides the change-item subpanel to match its toggle.
    /// </summary>
    public void OnToggleValueChanged_SubPanelChangeItem()
    {
        _goSubPanelChangeItem.SetActive(_toggleSubPanelChangeItem.isOn);
    }

    public void OnClickButton_ChangeItem()
    {
        int itemId = 0;
        int itemNum = 0;
        if(!int.TryParse(_inputItemId.text, out itemId))
        {
            return;
        }
        int.TryParse(_inputItemNum.text, out itemNum);
    }
    #endregion

    #region 新手引导接口
    /// <summary>
    /// Parses a float from the guide test input and passes it to the fresh-guide UI to resize its
    /// spotlight circle; non-numeric text is ignored.
    /// </summary>
    public void OnInputValueChanged_GuideTest()
    {        
        float fPos = 0;
        if(!float.TryParse(_inputGuideTest.text, out fPos))
        {
            return;
        }

        UIFreshGuideMain ui = UIManager.GetInstance().GetUI(UIManager.eUIId.fresh_guide_main) as UIFreshGuideMain;
        ui.Test_UpdateSpotLightCircle(fPos);
    }
    #endregion

    /// <summary>
    /// Forces a box drop outside the normal schedule; D on the keyboard does the same.
    /// </summary>
    public void OnClickButton_DoDrop()
    {
        BoxManager.GetInstance().DoDrop(false);
    }

    /// <summary>
    /// Runs every frame from Update. GetKeyDown fires once per press, and keys pressed in the same
    /// frame are each handled in this order. D drops a box, C and G make the UFO appear or leave, P
    /// and S pause or start its tween, and T and J toggle their panels.
    /// </summary>
    public void ProcessKeyboardInput(){
        if(Input.GetKeyDown(KeyCode.D)){
            OnClickButton_DoDrop();
        }
        if(Input.GetKeyDown(KeyCode.C)){
        	UfoAnimaitonController.GetInstance().Appear();
        }
        if(Input.GetKeyDown(KeyCode.G))
        {
            UfoAnimaitonController.GetInstance().Leave();
        }
        if(Input.GetKeyDown(KeyCode.P))
        {
            UfoAnimaitonController.GetInstance().PauseTween();
        }
        if(Input.GetKeyDown(KeyCode.S))
        {
            UfoAnimaitonController.GetInstance().StartTween();
        }
        if (Input.GetKeyDown(KeyCode.T))
        {
            // Toggles the panel based on its current visibility, so each T press flips it between
            // open and closed.
            UITanGeCheMain uiTGCM = UIManager.GetInstance().GetUI(UIManager.eUIId.tangeche_main) as UITanGeCheMain;
            if (uiTGCM.IsVisible())
            {
                uiTGCM.CloseTanGeCheMain();
            }
            else
            {
                uiTGCM.OpenTanGeCheMain();
            }
        }
        if (Input.GetKeyDown(KeyCode.J))
        {
            UIJuHuaMain uiJuHuaMain = UIManager.GetInstance().GetUI(UIManager.eUIId.juhua_main) as UIJuHuaMain;
            // Unity's bool conversion is false for a null or destroyed object, so the toggle is
            // skipped if the UI is not registered.
            if (uiJuHuaMain)
            {
                if (!uiJuHuaMain.IsVisible())
                {
                    uiJuHuaMain.Open();
                }
                else
                {
                    uiJuHuaMain.Close();
                }
            }
        }
    }
}
