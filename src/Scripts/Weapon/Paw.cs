/*
 * Pointer hand used for hints, which can fade out and can repeatedly slide from a start position
 * to an end position. Both behaviours run from FixedUpdate using Time.fixedDeltaTime. Fading
 * lowers alpha by one unit per second until it reaches zero. Moving advances at constant velocity
 * until both axes pass the end, waits m_fWaitTime, snaps back to the start and raises
 * eventMoveEnd. SetIsUI chooses whether the UI Image or the SpriteRenderer is shown, though both
 * receive the alpha.
 */
using UnityEngine;
using UnityEngine.UI;

public class Paw : MonoBehaviour 
{
	public CFrameAnimationEffect _frameaniClick;
	public BaseScale _basescalePaw;
	public Image _imgPaw;
	public SpriteRenderer _srPaw;

	private bool m_bFading;
	private bool m_bMoving;

	private Vector3 m_vecStartPos;
	private Vector3 m_vecEndPos;
	private Vector3 m_vecMoveSpeed;
	private float m_fWaitTime;
	/// <summary>
	/// 0 while sliding, 1 while waiting at the end.
	/// </summary>
	private int m_nMoveStatus;
	private float m_fTimeElapse;

	private float m_fCurAlpha = 1.0f;

	static Vector3 vecTempScale;

	void Start()
	{

	}

	void Update () 
	{

	}

	void FixedUpdate()
	{
		this.Fading();
		this.Moving();
	}

	void OnPawScaleEnd()
	{
		this._frameaniClick.BeginPlay(false);
	}

	#region draw
	public void SetIsUI(bool bUI)
	{
		this._frameaniClick.m_bUI = bUI;
		if (bUI)
		{
			this._imgPaw.gameObject.SetActive(true);
			this._srPaw.gameObject.SetActive(false);
		}
		else
		{
			this._imgPaw.gameObject.SetActive(false);
			this._srPaw.gameObject.SetActive(true);
		}
	}

	public void BeginFade()
	{
		this.m_bFading = true;
	}

	private void Fading()
	{
		if (!this.m_bFading)
		{
			return;
		}

		if (this.m_fCurAlpha <= 0.0f)
		{
			this.EndFade();
			return;
		}
		// Alpha drops by 1 per second: from 1.0 it takes about 50 fixed steps of 0.02 s to reach
		// zero.
		this.m_fCurAlpha -= Time.fixedDeltaTime;
		this.SetAlpha(this.m_fCurAlpha);
	}

	public void EndFade()
	{
		this.m_bFading = false;
	}

    static Color tempColor;
	public void SetAlpha(float fAlpha)
	{
		this.m_fCurAlpha = fAlpha;
		// The colour is taken from the sprite renderer and applied to both renderers, so the
		// image's own tint is replaced.
		tempColor = this._srPaw.color;
		tempColor.a = this.m_fCurAlpha;
        this._srPaw.color = tempColor;
		this._imgPaw.color = tempColor;

	}
	#endregion

	#region move
	public delegate void delegateMoveEnd();
    public event delegateMoveEnd eventMoveEnd;

	public void BeginMove(Vector3 vecStartPos, Vector3 vecEndPos, float fMoveTime, float fWaittime, bool bLoop)
	{
        this.m_fTimeElapse = 0;
		this.m_bMoving = true;
		this.m_vecStartPos = vecStartPos;
		this.m_vecEndPos = vecEndPos;
		// Velocity per second: moving from (0,0) to (100,50) over 2 s gives (50,25).
		this.m_vecMoveSpeed = (vecEndPos - vecStartPos) / fMoveTime;
		this.m_fWaitTime = fWaittime;
		this.m_nMoveStatus = 0;

		this.transform.position = vecStartPos;
	}

    static Vector3 vecTempPos;
	private void Moving()
	{
		if (!this.m_bMoving)
		{
			return;
		}
		if (this.m_nMoveStatus == 0)
		{
			Vector3 vecPos = this.transform.position;
            vecTempPos = vecPos;
            vecTempPos += this.m_vecMoveSpeed * Time.fixedDeltaTime;
			this.transform.position = vecTempPos;
			bool bReachX = false;
			bool bReachY = false;
			// Each axis counts as reached once it passes the end in its direction of travel, and
			// an axis with zero speed counts as reached at once. The position is not clamped, so
			// it can pass the end by up to one step.
			if (this.m_vecMoveSpeed.x > 0) {
				if (vecTempPos.x >= this.m_vecEndPos.x)
				{
					bReachX = true;
				}
			} else if (this.m_vecMoveSpeed.x < 0) {
				if (vecTempPos.x <= this.m_vecEndPos.x)
				{
					bReachX = true;
				}
			} else {
				bReachX = true;
			}
			if (this.m_vecMoveSpeed.y > 0) {
				if (vecTempPos.y >= this.m_vecEndPos.y) {
					bReachY = true;
				}
			} else if (this.m_vecMoveSpeed.y < 0) {
				if (vecTempPos.y <= this.m_vecEndPos.y)
				{
					bReachY = true;
				}
			} else {
				bReachY = true;
			}
            
            if (bReachX && bReachY)
            {
				this.m_nMoveStatus = 1;
				this.m_fTimeElapse = 0;
			}
		}
		else if (this.m_nMoveStatus == 1)
		{
			// After the wait it jumps back to the start and slides again; the cycle continues
			// until EndMove.
			this.m_fTimeElapse += Time.fixedDeltaTime;
			if (this.m_fTimeElapse >= this.m_fWaitTime)
			{
				this.transform.position = this.m_vecStartPos;
				this.m_nMoveStatus = 0;
                if (this.eventMoveEnd != null)
                {
                    this.eventMoveEnd();
                }
			}
		}
	}

	public void EndMove()
	{
		this.m_bMoving = false;
	}

	#endregion
}
