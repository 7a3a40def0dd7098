/*
 * Guides the player to watch the main ad once the current district reaches the configured level.
 * It spotlights the bottom bar's ads button and, when the ads panel is open, that panel's watch
 * button. MainLoop runs every frame from Update and gathers every blocking condition into one
 * flag, stopping the current display when any holds. Only big step 0 draws anything. Releasing on
 * the entry button opens the panel, and releasing on the watch button ends the guide.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGuideWatchMainAds : UIGuideBase
{
    private UIBottomButtonsContainer _uiBottom;
    private UIAds _uiAds;
    private UnityEngine.Vector2 vecPos = UnityEngine.Vector2.zero;
    private UnityEngine.Vector2 vecSize = UnityEngine.Vector2.zero;

    public override void Start()
    {
        base.Start();
        m_nBigStep = Models.GetInstance().GetUserInfo().GetGuide().GetGuideCount((int)m_eGuidId);
        m_lstExclusive.Add(UIManager.eUIId.ads_main);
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
        // Each blocking condition clears this flag instead of returning, so they are all handled
        // in one place below.
        bool bCanDoGuide = true;

        // 指示隐藏
        if (DoNotShowThisGuide(m_lstExclusive) == true)
        {
            bCanDoGuide = false;
        }

        District cur_district = MapManager.GetInstance().GetCurDistrict();
        if (cur_district == null)
        {
            bCanDoGuide = false;
        }
        else if (cur_district.GetLevel() < Configures.sys.guide_adsBonusGuideLevel)
        {
            bCanDoGuide = false;
        }
        
        if (bCanDoGuide == false)
        {
            if (IsDoing() == true)
            {
                EndDoing();
            }
            return;
        }

        SetIsDoing();
        int case0_check = m_nBigStep;
        if (case0_check == 0)
        {
            // Panels are fetched again every frame here rather than cached.
            _uiBottom = UIManager.GetInstance().GetUI(UIManager.eUIId.bottom_buttons_container) as UIBottomButtonsContainer;
            _uiAds = UIManager.GetInstance().GetUI(UIManager.eUIId.ads_main) as UIAds;
            // This uses Unity's object-to-bool test, so a null or destroyed panel skips drawing
            // while the doing state stays set.
            if (_uiBottom && _uiAds)
            {
                if (_uiAds.IsVisible() == true)
                {
                    Button button_buy_coin = _uiAds.GetButtonWatchAds();
                    _uiFreshGuideMain.CalculateUILegalClickArea(button_buy_coin.gameObject, ref vecPos, ref vecSize);
                    _uiFreshGuideMain.BeginSpotlightCircle(vecPos, 0, 0, m_nBigStep, button_buy_coin.gameObject, 1, new Vector2(), new Vector2());
                    // A release inside the watch button's area ends the guide; this code does not
                    // start the ad itself.
                    if(Input.GetMouseButtonUp(0) && _uiFreshGuideMain.CheckIfMouseInLegalUIClickArea() == true)
                    {
                        EndGuide();
                        return;
                    }
                }
                else
                {
                    Button button_to_enter = _uiBottom.GetOpenAdsMainButton();
                    _uiFreshGuideMain.CalculateUILegalClickArea(button_to_enter.gameObject, ref vecPos, ref vecSize);
                    // For the bottom-bar entry button the finger is reversed and shape type 3 is
                    // used.
                    _uiFreshGuideMain._Finger.SetReverse(true);
                    _uiFreshGuideMain.BeginSpotlightCircle(vecPos, 0, 0, m_nBigStep, button_to_enter.gameObject, 3, new Vector2(), new Vector2());
                    // Releasing on the entry button opens the ads panel directly through _uiAds.
                    if (Input.GetMouseButtonUp(0) && _uiFreshGuideMain.CheckIfMouseInLegalUIClickArea() == true)
                    {
                        _uiAds.OpenAdsMain();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Advances to the next big step, sets the small step and calls InitForStep, whose body is
    /// empty.
    /// </summary>
    private void StepToNext(int nSmallStep = 0)
    {
        m_nBigStep++;
        m_nSmallStep = nSmallStep;
        InitForStep();
    }

    public void InitForStep()
    {
    }
}
