/*
 * Controls one start arrow on the belt: the whole object can be shown or hidden, its main sprite
 * lit separately, and its background toggled. SetStatus 0 hides the object, 1 shows it unlit, 2
 * shows it lit, and other values change nothing.
 */
using UnityEngine;

public class StartRunArrow : MonoBehaviour {

    public SpriteRenderer m_srMain;
    public SpriteRenderer m_srBg;
    // Use this for initialization
    void Start () {
	
	}
	// Update is called once per frame
	void Update () {
	
	}

    public void TurnOnOrOff(bool bIsOn)
    {
        // Touches only the main sprite child, so nothing shows while the arrow object itself is
        // inactive.
        m_srMain.gameObject.SetActive(bIsOn);
    }

    public void SetStatus(int nStatus)
    {
        switch (nStatus)
        {
            case 0:
            {
                gameObject.SetActive(false);
                break;
            }
            case 1:{
                gameObject.SetActive(true);
                    m_srMain.gameObject.SetActive(false);
                break;
            }
            case 2:{
                gameObject.SetActive(true);
                m_srMain.gameObject.SetActive(true);
                break;
            }
            default:
            {
                break;
            }
        }
    }

    public void SetBgVisible(bool bVisible)
    {
        m_srBg.gameObject.SetActive(bVisible);
    }


    public void SetLocalPos(Vector3 pos)
    {
        gameObject.transform.localPosition = pos;
    }

    public Vector3 GetLocalPos()
    {
        return gameObject.transform.localPosition;
    }
}
