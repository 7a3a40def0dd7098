/*
 * Shows a prestige level as one image by using the level as an index into m_aryStarsOfLevels.
 * Out-of-range levels only log an error; otherwise the image is resized to the sprite's native
 * size.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPrestigeMainUIStars : MonoBehaviour
{
    public Image _imgMain;

    public Sprite[] m_aryStarsOfLevels;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetLevel(int nLevel)
    {
        if(nLevel < 0 || nLevel >= this.m_aryStarsOfLevels.Length)
        {
            Debug.LogError("error: nLevel < 0 || nLevel >= m_aryStarsOfLevels.Length");
            return;
        }

        this._imgMain.sprite = this.m_aryStarsOfLevels[nLevel];
        this._imgMain.SetNativeSize();
    }
}
