/*
 * Block tile whose main sprite is looked up by district id and whose material is shared by its
 * main and foundation images.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBlock : MonoBehaviour 
{
	public Image _imgMain;
	public Outline _outLine;
	public Image _imgFoundation;

	public Sprite GetSprite()
	{
		return this._imgMain.sprite;
	}
	void Start()
	{
	}

	void Update()
	{
	}

	public void SetColor(Color color)
	{
		this._imgMain.color = color;
	}

	public void SetMaterial(Material mat)
	{
		// Both images get the same material, so one call restyles the whole tile.
		this._imgMain.material = mat;
		this._imgFoundation.material = mat;
	}

	public void SetFoundationSpr(Sprite spr)
	{
		this._imgFoundation.sprite = spr;
	}

	public void SetTrackInfo(District track)
	{
		this._imgMain.sprite = ResourceManager.GetInstance().GetBlockSprite(track.GetId());
	}
}
