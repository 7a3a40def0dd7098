/*
 * Root UI layer. It shows debug text pushed through NotificationCenter's debug event, opens the
 * cheat panel and parents flying coins. PlayCoinFlyAnimation spawns 30 coins with the current
 * planet's coin sprite. Each coin moves in two stages: first from the start position to a random
 * point in the box between posLeft and posRight, then from that point to the end position. Each
 * stage gets a random duration between its base time and twice that, and a per-axis acceleration
 * sized to cover the stage's offset in that time.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRoot : UIBase
{

    public Text _txtDebugInfo;

    public GameObject _containerFlyingCoins;
    public UITopButtons _uiTop;

    /// <summary>
    /// Base stage durations in seconds; each coin draws its own duration in [base, 2 × base].
    /// </summary>
    public float m_fSession0Time = 0.5f;
    public float m_fSession1Time = 1.5f;

    private Vector3 vecTempPosLeft;
    private Vector3 vecTempPosRight;

    public Vector2 m_vecCoinFlySeesion0EndPosRangeX;
    public Vector2 m_vecCoinFlySeesion0EndPosRangeY;

    /// <summary>
    /// Overwritten by every PlayCoinFlyAnimation call.
    /// </summary>
    public Vector2 m_vecCoinFlyStartPos;
    public Vector2 m_vecCoinFlyEndPos;

    // Use this for initialization
    void Start()
    {
        NotificationCenter.GetInstance().eventOnDebugInfo += Handle_EventOnDebugInfo;
    }

    void Handle_EventOnDebugInfo(string szContent)
    {
        this.SetDebugInfo(szContent);
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void MainLoop()
    {
    }

    public void OnClickButton_OpenCheatPanel()
    {
        Cheat.s_Instance.OnClick_Open();
    }

    public void SetDebugInfo(string szInfo)
    {
        this._txtDebugInfo.text = szInfo;
    }

    public void AddFlyCoin(UIFlyingCoin fly_coin)
    {
        fly_coin.transform.SetParent(_containerFlyingCoins .transform);
    }

    public void PlayCoinFlyAnimation(Vector3 posStart, Vector3 posEnd, Vector3 posLeft, Vector3 posRight)
    {
        this.m_vecCoinFlyStartPos = posStart;
        this.m_vecCoinFlyEndPos = posEnd;
        this.vecTempPosLeft = posLeft;
        this.vecTempPosRight = posRight;


        AudioManager.s_Instance.PlaySE(AudioManager.eSE.e_bank);

        // Reparenting keeps the world scale by adjusting the local scale, so each coin is reset to
        // unit local scale after SetParent.
        Vector3 vecSize = Vector3.zero;
        vecSize.x = 1;
        vecSize.y = 1;
        vecSize.z = 1;

        Sprite spr = ResourceManager.s_Instance.GetCoinSpriteByPlanetId(MapManager.s_Instance.GetCurPlanet().GetId());

        int nCount = 30;
        for (int i = 0; i < nCount; i++)
        {
            UIFlyingCoin fly_coin = ResourceManager.s_Instance.NewFlyingCoin();

            fly_coin.SetSpr(spr);

            fly_coin.transform.SetParent(_containerFlyingCoins .transform);
            fly_coin.transform.localScale = vecSize;

            fly_coin.SetPos(m_vecCoinFlyStartPos);

            // Each coin's first-stage target is random inside the rectangle spanned by posLeft and
            // posRight.
            fly_coin.m_vecSession0End.x = UnityEngine.Random.Range(vecTempPosLeft.x, vecTempPosRight.x);
            fly_coin.m_vecSession0End.y = UnityEngine.Random.Range(vecTempPosLeft.y, vecTempPosRight.y);


            fly_coin.m_vecEndPos = m_vecCoinFlyEndPos;



            // Offset of the first stage, measured from the coin's transform position after SetPos.
            float fOffX = fly_coin.m_vecSession0End.x - fly_coin.transform.position.x;
            float fOffY = fly_coin.m_vecSession0End.y - fly_coin.transform.position.y;

            float fS0Time = this.m_fSession0Time;
            fS0Time = UnityEngine.Random.Range(fS0Time, fS0Time * 2.0f);

            // a = 2·d/t² is the constant acceleration that covers offset d in time t from rest,
            // since d = a·t²/2; for example, d = 100 and t = 0.5 give 800.
            fly_coin.m_vecSession0_A.x = 2.0f * fOffX / (fS0Time * fS0Time);
            fly_coin.m_vecSession0_A.y = 2.0f * fOffY / (fS0Time * fS0Time);


            // session 1

            fOffX = m_vecCoinFlyEndPos.x - fly_coin.m_vecSession0End.x;
            fOffY = m_vecCoinFlyEndPos.y - fly_coin.m_vecSession0End.y;

            // The second stage uses the same formula over the offset from the first-stage end to
            // the final position, with its own random duration.
            float fS1Time = this.m_fSession1Time;
            fS1Time = UnityEngine.Random.Range(fS1Time, fS1Time * 2.0f);
            fly_coin.m_vecSession1_A.x = 2.0f * fOffX / (fS1Time * fS1Time);
            fly_coin.m_vecSession1_A.y = 2.0f * fOffY / (fS1Time * fS1Time);

            // Started only after both stages' targets and accelerations are set.
            fly_coin.BeginFly();
        }
    }
}
