/*
 * Guides the player to unlock the next track. It finds the first locked track in the track
 * configuration. If that track's planet coin covers the unlock cost, it spotlights the bottom
 * bar's big-map button, and then that track's lock button once the big map is open. MainLoop runs
 * every frame from Update, fetches the panels lazily and redoes the affordability check each
 * frame, so running short of coin stops the current display. Any press while the big map is
 * showing ends the guide.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIGuideTrackUnlock : UIGuideBase
{
    private UIBigMapMain _uiBigMapMain;
    private UIBottomButtonsContainer _uiBottom;
    private UnityEngine.Vector2 vecPos = UnityEngine.Vector2.zero;
    private UnityEngine.Vector2 vecSize = UnityEngine.Vector2.zero;

    public override void Start()
    {
        base.Start();
        m_nBigStep = Models.GetInstance().GetUserInfo().GetGuide().GetGuideCount((int)m_eGuidId);
        m_lstExclusive.Add(UIManager.eUIId.bigmap_main);
    }

    public override void Update()
    {
        base.Update();
        MainLoop();
    }

    public override void EndGuide()
    {
        base.EndGuide();
    }

    private void MainLoop()
    {
        bool bCanDoGuide = true;

        // 指示隐藏
        if (DoNotShowThisGuide(m_lstExclusive) == true)
        {
            return;
        }
        
        // 初始化
        if (_uiBigMapMain == null)
        {
            _uiBigMapMain = (UIManager.GetInstance().GetUI(UIManager.eUIId.bigmap_main) as UIBigMapMain);
        }
        if (_uiBottom == null)
        {
            _uiBottom = (UIManager.GetInstance().GetUI(UIManager.eUIId.bottom_buttons_container) as UIBottomButtonsContainer);
        }
        // A missing panel only clears the flag; the scan below still runs.
        if (_uiBigMapMain == null || _uiBottom == null)
        {
            bCanDoGuide = false;
        }

        // 判断解锁星球钻石是否足够
        int nTrackId = 0;
        int nPlanetId = 0; // 钻石类型
        // Only the first locked track in the dictionary's enumeration order is considered: if it
        // is affordable its ids are kept, and if not the guide stops. If no track is locked, the
        // loop ends with nTrackId at the last key, nPlanetId still 0, and the flag unchanged.
        foreach (KeyValuePair<int, TrackCfg> kvPair in Configures.track)
        {
            nTrackId = kvPair.Key;
            District ttttrack = MapManager.GetInstance().GetTrackById(nTrackId);
            if (ttttrack.IsUnlocked() == false)
            {
                nPlanetId = kvPair.Value.planet;
                double dPlanetCoin = AccountSystem.GetInstance().GetCoin(kvPair.Value.planet);
                if (dPlanetCoin >= kvPair.Value.unlockCost)
                {
                    break;
                }
                else
                {
                    bCanDoGuide = false;
                    break;
                }
            }
        }

        if (bCanDoGuide == false)
        {
            if (IsDoing() == true)
            {
                EndDoing();
            }
            return;
        }

        // 开始执行当前步骤
        SetIsDoing();
        // The big map's track entry is looked up by planet and track id; if none is found, the
        // guide ends.
        if (_uiBigMapMain.IsVisible() == true)
        {
            UIBigMapTrackInfo ui = _uiBigMapMain.GetUITrack(nPlanetId, nTrackId);
            if (ui == null)
            {
                EndGuide();
                return;
            }
            Button button_lock = ui.GetButtonLock();
            _uiFreshGuideMain.CalculateUILegalClickArea(button_lock.gameObject, ref vecPos, ref vecSize);
            _uiFreshGuideMain.BeginSpotlightCircle(vecPos, 0, 0, m_nBigStep, button_lock.gameObject, 1, vecPos, vecPos);
            // Any press while the big map is open ends the guide, wherever it lands.
            if (Input.GetMouseButtonDown(0))
            {
                EndGuide();
                return;
            }
        }
        else
        {
            Button button_big_map = _uiBottom.GetOpenBigMapButton();
            _uiFreshGuideMain.CalculateUILegalClickArea(button_big_map.gameObject, ref vecPos, ref vecSize);
            // For the bottom-bar button the finger is reversed and shape type 3 is used, as with
            // the ads entry button in the ads guide.
            _uiFreshGuideMain._Finger.SetReverse(true);
            _uiFreshGuideMain.BeginSpotlightCircle(vecPos, 0, 0, m_nBigStep, button_big_map.gameObject, 3, vecPos, vecPos);
        }
    }
}
