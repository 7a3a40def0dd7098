// The two scenes the game loads, built in code as Unity would load them from the scene files that are
// not here: "SceneManager" (the loader) and "MainScene" (the game's roots in Awake order, DataManager
// first and MainController last, each with what the scene gives it). Every serialized field not set
// here gets the engine's blank placeholder. Positions are in the scene's 1080-wide units, which
// JTDHSceneManager scales to the screen.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>Length of the sprite arrays indexed by planet id (the data's 3 planets, ids from 1).</summary>
    const int PLANET_SLOTS = 4;

    /// <summary>Registers both scenes with the engine.</summary>
    public static void Register()
    {
        // Both names must match the names the game loads by; CosmosSceneManager loads "MainScene"
        // by this string.
        Engine.RegisterScene("SceneManager", BuildLoader);
        Engine.RegisterScene("MainScene", BuildMain);
        // The project's script execution order: MainController runs after every other script.
        Engine.ExecutionOrder[typeof(MainController)] = 100;
    }

    /// <summary>
    /// Parented before positioning with worldPositionStays false, so x and y are local to the
    /// parent, or world coordinates when the parent is null.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static T Add<T>(string name, Transform parent = null, float x = 0, float y = 0) where T : Component
    {
        return Make(name, parent, x, y).AddComponent<T>();
    }

    static BoxCollider2D Box(GameObject go, float w, float h)
    {
        var c = go.AddComponent<BoxCollider2D>();
        c.size = new Vector2(w, h);
        return c;
    }

    /// <summary>
    /// Slot i loads path + i, so 4 slots load coin_0 to coin_3; a resource that is not found leaves
    /// null in its slot.
    /// </summary>
    static Sprite[] Sprites(string path, int n)
    {
        return Enumerable.Range(0, n).Select(i => Resources.Load<Sprite>(path + i)).ToArray();
    }

    /// <summary>
    /// Each element gets its own object, named name0 to name(n-1), under the same parent.
    /// </summary>
    static T[] Many<T>(string name, Transform parent, int n) where T : Component
    {
        return Enumerable.Range(0, n).Select(i => Add<T>(name + i, parent)).ToArray();
    }

    /// <summary>A script's debug widgets (the named fields) in its hidden debug panel.</summary>
    static GameObject Panel(MonoBehaviour owner, string[] fields)
    {
        // Each name must be a public instance field of the owner's type. A GameObject field gets
        // the child itself; any other field gets a component of its type added to the child.
        GameObject panel = Make("DebugPanel", owner.transform);
        // Hidden until something shows the panel; the widgets are added under it while it is
        // inactive.
        panel.SetActive(false);
        foreach (FieldInfo f in fields.Select(owner.GetType().GetField))
        {
            GameObject go = Make(f.Name, panel.transform);
            f.SetValue(owner, f.FieldType == typeof(GameObject) ? go : (object)go.AddComponent(f.FieldType));
        }
        return panel;
    }

    static GameObject Prefab(string path)
    {
        return Resources.Load<GameObject>(path);
    }

    static void Common()
    {
        // The main camera sits at z -10, so everything placed at z 0 lies in front of it.
        Camera cam = Add<Camera>("Main Camera", null, 0, 0);
        // The tag lets Camera.main find this camera.
        cam.gameObject.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        Add<EventSystem>("EventSystem");
    }

    /// <summary>The loader: CosmosSceneManager with its loading bar loads "MainScene".</summary>
    static void BuildLoader()
    {
        Common();
        var loader = Add<CosmosSceneManager>("SceneManager");
        // The prefab's root must carry UILoading, or GetComponent gives null here.
        loader._uiLoading = UnityEngine.Object.Instantiate(Prefab("Prefabs/UIPrefab/UI_Loading")).GetComponent<UILoading>();
    }

    /// <summary>The main scene.</summary>
    static void BuildMain()
    {
        Common();
        // Roots are added in Awake order, so moving an Add moves that script's Awake. DataManager
        // stays first.
        Add<DataManager>("DataManager");

        // Main: 14 lots on the parking container, the start belt, money trigger, recycle box; its
        // collider covers the field, so that it gets the mouse messages.
        Main main = Add<Main>("Main");
        Engine.LeaveEmpty(main, "m_CurDraggingPlane");
        Box(main.gameObject, 40, 40);
        GameObject parking = Make("ParkingLot", null, 0, -0.5f);
        // One lot per Main.MAX_LOT_NUM, all under the parking container that JTDHSceneManager also
        // gets.
        main.m_aryLots = Many<Lot>("Lot", parking.transform, Main.MAX_LOT_NUM);
        foreach (Lot lot in main.m_aryLots)
        {
            // 1.4 is less than the 1.6 lot gaps, so colliders of neighbouring lots never overlap.
            lot._colliderForClick = Box(lot.gameObject, 1.4f, 1.4f);
            lot.m_goEffectCanMerge = Add<BaseScale>("EffectCanMerge", lot.transform).gameObject;
        }
        main.m_aryLotsPositionPointsContainers = Make("LotPositions");
        main._containerRunningPlanes = Make("RunningPlanes");
        StartBelt belt = Add<StartBelt>("StartBelt", null, -4.5f, -1f);
        belt._collider = Box(belt.gameObject, 1f, 7f);
        belt._containerArrow = Make("Arrows", belt.transform);
        // There is one arrow per StartBelt.MAX_START_ARROW_NUM.
        belt.m_aryStartArrows = Many<StartRunArrow>("Arrow", belt._containerArrow.transform, StartBelt.MAX_START_ARROW_NUM);
        belt._txtNumOfRunningPlane = Add<TextMesh>("RunningNum", belt.transform);
        main.m_StartBelt = belt;
        main._moneyTrigger = Add<MoneyTrigger>("MoneyTrigger", null, 4.5f, -1f);
        // The coin animation sits on the money trigger, at (4.5, -1).
        main._goMoneyTriggerCoinAnimation = Make("MoneyTriggerCoins", null, 4.5f, -1f);
        GameObject recycle = Make("RecycleBox", null, 0, -7.5f);
        main._colliderRecycleBox = Box(recycle, 2.5f, 2.5f);
        main._tweenRecycleBox = recycle.AddComponent<TweenRecycleBox>();
        main._goRecycleBox = recycle;

        JTDHSceneManager scene = Add<JTDHSceneManager>("JTDHSceneManager");
        scene._srMainBg = Add<SpriteRenderer>("MainBg", scene.transform);
        scene._srAirline = Add<SpriteRenderer>("Airline", scene.transform);
        // Main and JTDHSceneManager share the same parking and recycle objects, so one move shows
        // in both.
        scene._containerParkingLot = parking;
        scene._goRecycleBox = recycle;
        scene.m_aryAutoOrder = new[] { "car", "boat", "plane" };

        // The track: a rounded square (turn radius 1); the key points in the order AirlineManager reads.
        AirlineManager airline = Add<AirlineManager>("AirlineManager");
        // This is a 9 x 9 square centred on (0, -1). Each straight edge is 7 long and each corner
        // cuts 1 off both axes, e.g. (-4.5, 2.5) to (-3.5, 3.5). The start belt at (-4.5, -1) and
        // the money trigger at (4.5, -1) lie on its left and right edges.
        float[,] points = { { -4.5f, -4.5f }, { -4.5f, 2.5f }, { -3.5f, 3.5f }, { 3.5f, 3.5f }, { 4.5f, 2.5f }, { 4.5f, -4.5f }, { 3.5f, -5.5f }, { -3.5f, -5.5f } };
        // The 8 must equal the number of rows in points.
        airline.m_aryKeyFramePoints = Enumerable.Range(0, 8).Select(i => Make("Point" + i, airline.transform, points[i, 0], points[i, 1])).ToArray();

        ParkingLotManager lots = Add<ParkingLotManager>("ParkingLotManager");
        // The index is the number of lots in one row; with 0 lots there is no gap.
        lots.m_aryXGapByOneRowLotNum = new[] { 0, 1.6f, 1.6f, 1.6f };
        lots.m_fLotYGap_Max = 2f;
        lots.m_fLotYGap_Min = 1.6f;
        // the new lot's flag scales itself (the lot re-activates it for each new lot)
        lots._LotFlag = Add<LotFlag>("LotFlag", lots.transform);
        lots._LotFlag._basescale = lots._LotFlag.gameObject.AddComponent<BaseScale>();

        ResourceManager res = Add<ResourceManager>("ResourceManager");
        res.m_prePlane = Prefab("Prefabs/Templates/prePlane");
        res.m_preJinBi = Prefab("Prefabs/Templates/preJinBi");
        res.m_preRichTiaoZi = Prefab("Prefabs/Templates/preRichTiaoZi");
        res.m_preFlyingCoin = Prefab("Prefabs/Templates/preFlyingCoin");
        res.m_preVehicleCounter = Prefab("Prefabs/Templates/preVehicleCounter");
        res.m_preZengShouCounter = Prefab("Prefabs/Templates/preZengShouCounter");
        res.m_aryCoinIcon = Sprites("Res/Common/coin_", PLANET_SLOTS);
        res.m_aryCoinIcon_Special = Sprites("Res/Common/coin_special_", PLANET_SLOTS);
        res.m_aryCoinIcon_New = Sprites("Res/Common/coin_new_", PLANET_SLOTS);
        res.m_aryCoinIcon_Special_New = Sprites("Res/Common/coin_special_new_", PLANET_SLOTS);
        res.m_aryScienceIcon = Sprites("Res/Common/science_", PLANET_SLOTS);
        res.m_aryPlanetAvatar = Sprites("Res/BigMap/planet_", PLANET_SLOTS);
        // There is one icon per ItemType value, so a new enum value needs a new item_N file.
        res.m_aryItemIcon = Sprites("Res/ItemIcon/item_", Enum.GetValues(typeof(ItemType)).Length);

        AudioManager audio = Add<AudioManager>("AudioManager");
        // There is one source per enum value. The SE sources below are kept as their GameObjects.
        audio.m_arySE_New = Many<AudioSource>("SE_New", audio.transform, Enum.GetValues(typeof(AudioManager.eSe_New)).Length);
        audio.m_aryAuidoPrefabs = Many<AudioSource>("SE", audio.transform, Enum.GetValues(typeof(AudioManager.eSE)).Length).Select(a => a.gameObject).ToArray();
        // Two looping music sources; the first one is _BMG.
        audio.m_aryBGM = Many<AudioSource>("BGM", audio.transform, 2);
        foreach (AudioSource bgm in audio.m_aryBGM)
        {
            bgm.loop = true;
        }
        audio._BMG = audio.m_aryBGM[0];
        // the scene's next-music button
        Add<UnityEngine.UI.Button>("btnChangeMusic", audio.transform).onClick.AddListener(audio.OnClickButton_ChangeMusic);

        EffectManager effects = Add<EffectManager>("EffectManager");
        effects.m_aryEffectPrefabs = new[] { Prefab("Prefabs/Templates/preMergeEffect") };

        Add<BoxManager>("BoxManager");
        Engine.LeaveEmpty(Add<MapManager>("MapManager"), "m_CurPlanet", "m_CurDistrict");
        Add<ScienceTree>("ScienceTree");
        Panel(Add<TanGeChe>("TanGeChe"), new[] { "_btnRecommend", "_toggleNoPlane", "_toggleNoDrop", "_inputTrackLevel" });
        // These scripts get no fields from the scene. The array order is their creation order.
        foreach (Type t in new[] { typeof(ResearchManager), typeof(ItemSystem), typeof(AdsManager), typeof(AdministratorManager), typeof(UfoManager), typeof(OfflineManager), typeof(NotificationCenter), typeof(TaskManager) })
        {
            new GameObject(t.Name).AddComponent(t);
        }
        // UIManager's panels and container are set by its code when it creates the UI.
        Engine.LeaveEmpty(Add<UIManager>("UIManager"), "_uiRoot", "_uiTop", "_uiTanGeCheMain", "_uiAdminMain", "_uiItemBagMain", "_uiSceneMain", "_uiAds",
            "_uiAdventureMain", "_uiRecommend", "_uiNewLevel", "_uiBuffMain", "_uiDps", "_uiCPosContainer", "_uiTaskMain", "_uiExitGame", "_uiContainer");
        // The cheat's widgets and a button for each of its actions are in its panel; a double tap on the
        // corner button shows the debug buttons, whose button opens the panel; all on a debug canvas drawn
        // over the game's UI (a debug build's scene).
        Cheat cheat = Add<Cheat>("Cheat");
        // uiCheatPanel is left out because it takes the panel itself. Only GameObject and
        // Component fields can become widgets.
        cheat.uiCheatPanel = Panel(cheat, typeof(Cheat).GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => f.Name != "uiCheatPanel" && f.Name != "_sprAirline"
            && (f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType))).Select(f => f.Name).ToArray());
        cheat._isCanShowPanel = true;
        // Every public parameterless OnClick method gets a button, e.g. OnClick_Open gives
        // btnOnClick_Open.
        foreach (MethodInfo m in typeof(Cheat).GetMethods().Where(m => m.Name.StartsWith("OnClick") && m.GetParameters().Length == 0))
        {
            Add<Button>("btn" + m.Name, cheat.uiCheatPanel.transform).onClick.AddListener((UnityAction)Delegate.CreateDelegate(typeof(UnityAction), cheat, m));
        }
        // a field's handler (OnInput..._X) listens to its value changes (the field _inputX or _txtX)
        foreach (MethodInfo m in typeof(Cheat).GetMethods().Where(m => m.Name.StartsWith("OnInput")))
        {
            // This is the text after the first '_', e.g. OnInputValueChanged_SetTrackLevel gives
            // SetTrackLevel. A name without '_' uses the whole name. A handler with neither field
            // gets no listener.
            string x = m.Name.Substring(m.Name.IndexOf('_') + 1);
            Transform field = cheat.uiCheatPanel.transform.Find("_input" + x) ?? cheat.uiCheatPanel.transform.Find("_txt" + x);
            field?.GetComponent<InputField>().onValueChanged.AddPersistentListener(cheat, m.Name);
        }
        // the set-track-level handler reads the field _txtUIAnchorIndex
        cheat._txtUIAnchorIndex.onValueChanged.AddPersistentListener(cheat, nameof(Cheat.OnInputValueChanged_SetTrackLevel));
        Canvas debug = Add<Canvas>("DebugCanvas");
        // Order 100 draws this canvas over canvases with a lower sorting order.
        debug.sortingOrder = 100;
        cheat.uiCheatPanel.transform.SetParent(debug.transform, false);
        Add<Button>("btnShowMeTheCheat", debug.transform).onClick.AddListener(main.OnClickButton_ShowMeTheCheat);
        main._containerDebugButtons = Make("DebugButtons", debug.transform);
        // The debug buttons stay hidden until btnShowMeTheCheat shows them.
        main._containerDebugButtons.SetActive(false);
        Add<Button>("btnOpenCheat", main._containerDebugButtons.transform).onClick.AddListener(cheat.OnClick_Open);
        Add<UIViewGuide>("UIViewGuide");
        // Added last to match the Awake order; Register also makes it run after every other
        // script.
        Add<MainController>("MainController");
    }
}
