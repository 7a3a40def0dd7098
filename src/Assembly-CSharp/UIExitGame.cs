/*
 * Implements press-Escape-twice-to-quit. The first Escape makes this panel visible and starts a
 * frame counter. A second Escape before 120 frames quits, and otherwise the panel hides itself
 * again.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIExitGame : UIBase
{
    public Text _txtExitTitle;
    public GameObject _objGroupBottom;
	// Use this for initialization
	void Start ()
    {
		MatchScreen();
        _txtExitTitle.text = Configures.GetInfo(10110);
    }

    public void MatchScreen()
    {
        
        MatchScreenBottom(_objGroupBottom, 0.0f);
    }

    bool fading;
    int clickInterval;
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Debug.Log("UIExitGame clickInterval: " + clickInterval);
            if (clickInterval == 0)
            {
                fading = true;
                this.SetVisible(true, true);
            }
            // This counts frames, not seconds. It is 0 on the first press, so only a later press
            // within 119 frames quits.
            if (clickInterval > 0 && clickInterval < 120)
                Application.Quit();
        }
        if (fading)
        {
            clickInterval++;
        }
        if (clickInterval >= 120)
        {
            clickInterval = 0;
            fading = false;
            this.SetVisible(false, true);
        }
        return;
    }
}
