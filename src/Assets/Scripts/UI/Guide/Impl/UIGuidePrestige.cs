/*
 * Guides the player to their first prestige. When the current district has never prestiged and its
 * planet coin covers the cost of the first prestige, it spotlights the prestige button on the top
 * bar, or the confirm button once the prestige panel is open. MainLoop runs each frame from Update
 * and re-checks every condition before drawing. Losing a condition (panel exclusion, no district,
 * not enough coin) stops the current display. A district that has already prestiged ends the whole
 * guide instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGuidePrestige : UIGuideBase
{
    /// <summary>
    /// Panels are fetched lazily in MainLoop and kept once found.
    /// </summary>
    private UITopButtons _uiTop;
    private UIPrestige _uiPrestigeMain;
    private UnityEngine.Vector2 vecPos = UnityEngine.Vector2.zero;
    private UnityEngine.Vector2 vecSize = UnityEngine.Vector2.zero;

    public override void Start()
    {
        base.Start();
        m_nBigStep = Models.GetInstance().GetUserInfo().GetGuide().GetGuideCount((int)m_eGuidId);
        m_lstExclusive.Add(UIManager.eUIId.prestige_panel);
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
        // 若完成本步骤，必须在可以转生时才有的条件
        bool bCanDoGuide = true;

        // 指示隐藏
        if(DoNotShowThisGuide(m_lstExclusive) == true)
        {
            if (IsDoing() == true)
            {
                EndDoing();
            }
            return;
        }

        // 初始化
        if (_uiTop == null)
        {
            _uiTop = UIManager.GetInstance().GetUI(UIManager.eUIId.top_buttons) as UITopButtons;
        }
        if (_uiPrestigeMain == null)
        {
            _uiPrestigeMain = (UIManager.GetInstance().GetUI(UIManager.eUIId.prestige_panel) as UIPrestige);
        }
        // A missing panel only clears the flag here; the district checks below still run, and the
        // flag is acted on after them.
        if (_uiTop == null || _uiPrestigeMain == null)
        {
            bCanDoGuide = false;
        }

        // 判断转生所需的钻石是否足够
        District cur_district = MapManager.GetInstance().GetCurDistrict();
        if (cur_district == null)
        {
            bCanDoGuide = false;
            if (IsDoing() == true)
            {
                EndDoing();
            }
            return;
        }
        // Coin is read for the planet configured for this district's track.
        TrackCfg cfg = Configures.track[cur_district.GetId()];
        double dCurCoin = AccountSystem.GetInstance().GetCoin(cfg.planet);
        int nTimes = cur_district.GetPrestigeTimes();

        // 若转生过，不执行本步骤
        if (nTimes > 0)
        {
            // This case calls EndGuide, while the coin shortfall below only calls EndDoing.
            bCanDoGuide = false;
            EndGuide();
            return;
        }

        int nNewTimes = nTimes + 1;
        // nTimes is 0 at this point, so the cost looked up is always that of the first prestige.
        double dPrestigeCost = DataManager.GetInstance().GetPrestigeCost(cur_district.GetId(), nNewTimes);
        if (dCurCoin < dPrestigeCost)
        {
            bCanDoGuide = false;
            EndDoing();
            return;
        }

        // 所有必要资源初始化完成，并且满足条件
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
        // The spotlight is redrawn every frame while the conditions hold.
        if (_uiPrestigeMain.IsVisible() == true)
        {
            Button button_prestige = _uiPrestigeMain.GetButtonDoPrestige();
            _uiFreshGuideMain.CalculateUILegalClickArea(button_prestige.gameObject, ref vecPos, ref vecSize);
            _uiFreshGuideMain.BeginSpotlightCircle(vecPos, 0, 0, m_nBigStep, button_prestige.gameObject, 1, vecPos, vecPos);
            // With the panel open, any mouse press ends the guide, wherever it lands.
            if (Input.GetMouseButtonDown(0))
            {
                EndGuide();
                return;
            }
        }
        else
        {
            // With the panel closed, the top-bar button that opens it is highlighted instead.
            Button button_prestige = _uiTop.GetButtonPrestige();
            _uiFreshGuideMain.CalculateUILegalClickArea(button_prestige.gameObject, ref vecPos, ref vecSize);
            _uiFreshGuideMain.BeginSpotlightCircle(vecPos, 0, 0, m_nBigStep, button_prestige.gameObject, 1, vecPos, vecPos);
        }
    }
}
