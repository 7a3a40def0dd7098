/*
 * Queues views that have an unlock panel and plays them one at a time. ShowUnlockPanel records
 * each view once; ShowUnlockAnimation picks the first view not yet shown, sets its icon from the
 * view-open config, clones the _objGRP group and starts a tween. The tween holds the clone in
 * place for 1.2 seconds, then moves it over 0.5 seconds toward the matching object on the main
 * scene UI while shrinking it toward half scale. On completion, CloseUnlockPanel destroys the
 * clone, marks the view as shown and starts the next one, so the queue drains in list order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System;
using DigitalRuby.Tween;

public class UIUnlockMain : UIBase
{

    public GameObject _objGroupUnlock;
    public GameObject _objGRP;
    public Image _imgIcon;
    public Text _txtDesc;

    GameObject _grpClone;
    /// <summary>
    /// Views in the order first added; duplicates are ignored. Shown entries stay in the list and
    /// are skipped by their IsShowedUnlockPanel flag.
    /// </summary>
    List<ViewGuideScript> _unlockList = new List<ViewGuideScript>();
    /// <summary>
    /// Non-null while a view plays, which blocks ShowUnlockAnimation from starting another.
    /// </summary>
    ViewGuideScript _curView;
    Tween<Vector3> _uiTween;

    // Use this for initialization
    void Start()
    {
        MatchScreen();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void MatchScreen()
    {

    }

    public void ShowUnlockPanel(ViewGuideScript view)
    {
        // Adding a view doesn't start playback; ShowUnlockAnimation must be called.
        if (!_unlockList.Contains(view))
        {
            _unlockList.Add(view);
        }
    }

    public void CloseUnlockPanel()
    {
        SetVisible(false, false);

        _objGroupUnlock.SetActive(false);
        // Expects the clone made by ShowUnlockAnimation; this runs from the tween's completion.
        Destroy(_grpClone.gameObject);

        if(_curView!=null)
        {
            // Marks the view so GetNextShowView skips it. Clearing _curView before the check below
            // lets ShowUnlockAnimation start the next one.
            _curView.IsShowedUnlockPanel = true;
            _curView = null;
        }

        if(GetNextShowView()!=null)
        {
            ShowUnlockAnimation();
        }
    }

    ViewGuideScript GetNextShowView()
    {
        ViewGuideScript view = null;

        // A linear scan that returns the first unshown view, or null when all are shown.
        for (int i = 0; i < _unlockList.Count; i++)
        {
            if(!_unlockList[i].IsShowedUnlockPanel)
            {
                view = _unlockList[i];
                break;
            }
        }

        return view;
    }

    public void ShowUnlockAnimation()
    {
        if (_curView != null || GetNextShowView() == null)
            return;

        SetVisible(true, false);
        _objGroupUnlock.SetActive(true);

        _curView = GetNextShowView();
        ViewOpenCfg cfg = UIViewGuide.GetInstance().GetViewOpenCfgByName(_curView.name);
        // The icon path comes from the config id: id 7 loads "UnlockTip/unlock_icon_7".
        string path = "UnlockTip/unlock_icon_" + cfg.id;
        Sprite sprite = ResourceManager.GetInstance().GetSpriteByPathName(path);
        _imgIcon.sprite = sprite;

        // Clones under _objGRP and copies its world position, then moves the clone under
        // _containerUI. It stays hidden until the tween's first update.
        _grpClone = GameObject.Instantiate(_objGRP, _objGRP.transform) as GameObject;
        _grpClone.transform.position = _objGRP.transform.position;
        _grpClone.transform.SetParent(_containerUI.transform);
        _grpClone.gameObject.SetActive(false);

        StartTweenAnimation();
    }

    void StartTweenAnimation()
    {
        GameObject gameObj = _grpClone;
        bool isInit = false;
        Vector3 initPos = gameObj.transform.position;
        Vector3 initScale = gameObj.transform.localScale;

        UISceneMain uiScene = UIManager.GetInstance().GetUI(UIManager.eUIId.scene_main) as UISceneMain;
        GameObject targetObj = uiScene.GetGameObjectByName(_curView.name);
        Vector3 startPos = initPos;
        Vector3 targetPos = targetObj.transform.position;

        float durationFirst = 0.5f;     //first stage animation duration
        // Over the move, scale drops by half the initial scale: progress 0.5 gives 0.75 times the
        // size.
        Vector3 scalePer = 0.5f * initScale;

        //ImgMove figure tween animation
        Action<ITween<Vector3>> update1 = (t) =>
        {
            if (!isInit)
            {
                gameObj.SetActive(true);
                _objGroupUnlock.SetActive(false);
            }
            gameObj.transform.position = t.CurrentValue;
            gameObj.transform.localScale = initScale - scalePer * Mathf.Clamp01(t.CurrentProgress);
        };
        Action<ITween<Vector3>> complete1 = (t) =>
        {
            // Unity defers Destroy to the end of the frame, so the transform resets below still
            // touch a live object.
            CloseUnlockPanel();
            gameObj.transform.position = initPos;
            gameObj.transform.localScale = initScale;
            _uiTween = null;
            Debug.Log("ImgMove animation move completed");
        };
        // The first stage tweens from startPos to itself for 1.2 seconds with no callbacks, acting
        // as a delay before the linear 0.5-second move.
        _uiTween = gameObj.Tween<Vector3>("ImgMove", startPos, startPos, 1.2f, TweenScaleFunctions.CubicEaseOut, null, null)
            .ContinueWith(new Vector3Tween().Setup(startPos, targetPos, durationFirst, TweenScaleFunctions.Linear, update1, complete1));
    }
}
