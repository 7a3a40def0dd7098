/*
 * Research row container that shows or hides its intro text and background, and holds one bound
 * research counter that it deactivates and forgets when recycled.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIResearchCounterContainer : UITanGeCheCounter {
	public Text _txtIntro;
	public Image _imgBg;
    private ResearchCounter m_BoundResearchCounter;

	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {
	}
	public void SetContainerVisible(bool bVisible)
	{
        this._txtIntro.gameObject.SetActive(bVisible);
        this._imgBg.gameObject.SetActive(bVisible);
	}
	public void RecycleBoundResearchCounter()
	{
		// Unity's overloaded null check also treats a destroyed counter as absent; the reference
		// is cleared either way.
		if (this.m_BoundResearchCounter)
        {
			this.m_BoundResearchCounter.gameObject.SetActive(false);
		}
		this.m_BoundResearchCounter = null;
	}
	public void BindResearchCounter(ResearchCounter research_counter)
	{
		this.m_BoundResearchCounter = research_counter;
	}
}
