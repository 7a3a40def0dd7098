/*
 * Previews scenes: Prev and Next step an index through the background sprites, clamped to the ends
 * of the array, and ChangeScene shows that background together with a runway chosen by the index
 * modulo 5.
 */
using UnityEngine;

public class TestSceneManager : MonoBehaviour
{
    #region 背景图片
    public Sprite[] m_arySceneMainBgSpr;
    #endregion


    #region 停机坪
    public Sprite[] m_aryRunwaySpr;
    #endregion

    public SpriteRenderer _srSceneMainBg;
    public SpriteRenderer _srRunway;

    void Start()
    {
    }

    void Update()
    {


    }

    private int m_nIndex = 0;

    public void ChangeScene()
    {
        _srSceneMainBg.sprite = m_arySceneMainBgSpr[m_nIndex];


        // e.g. index 7 shows runway 2, so m_aryRunwaySpr needs at least five entries.
        int nIndex = m_nIndex % 5;
        _srRunway.sprite = m_aryRunwaySpr[nIndex];
    }

    //---------

    public void OnClickPrev()
    {
        m_nIndex--;
        if (m_nIndex < 0)
        {
            m_nIndex = 0;
        }
        ChangeScene();
    }

    public void OnClickNext()
    {
        m_nIndex++;
        if (m_nIndex >= m_arySceneMainBgSpr.Length)
        {
            m_nIndex = m_arySceneMainBgSpr.Length - 1;
        }
        ChangeScene();
    }
}
