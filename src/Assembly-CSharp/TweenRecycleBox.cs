/*
 * Swaps a recycle box between a closed and an open look. SetBoxStatus routes to SetToBigger or
 * SetToNormal. Each one changes the main sprite through ResourceManager and tweens localScale
 * between the scale captured in Start and 1.2 times it, over _scaleTime seconds. _boxStatus
 * remembers the last state requested, so asking again for the same state does nothing.
 */
using UnityEngine;
using DigitalRuby.Tween;

public class TweenRecycleBox : MonoBehaviour {
    public enum TweenRecycleBoxStatus
    {
        Normal = 1,
        Bigger = 2
    }
    string _tweenBigger = "recycleBigger";
	string _tweenReset = "recycleReset";
	float _scaleTime = 0.2F;

    /// <summary>
    /// Starts as Normal, so a first Normal request is ignored and only a Bigger request animates.
    /// </summary>
    TweenRecycleBoxStatus _boxStatus = TweenRecycleBoxStatus.Normal;

	Vector3 _initScale;
	Vector3 _startScale;
	Vector3 _endScale;

	Tween<Vector3> _scaleBigger;
	Tween<Vector3> _scaleReset;

    public SpriteRenderer _spriteRenderMain;
	// Use this for initialization
	void Start () {
		_initScale = gameObject.transform.localScale;
		_startScale = _initScale;
		// An initial scale of (1, 1, 1) gives (1.2, 1.2, 1.2). Start must have run before
		// SetBoxStatus, or both scales are still Vector3.zero.
		_endScale = _initScale * 1.2F;
	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnDestroy()
	{
	}

    public void SetBoxStatus(TweenRecycleBoxStatus status)
    {
        if(status == TweenRecycleBoxStatus.Bigger)
        {
            SetToBigger();
        }
        else if(status == TweenRecycleBoxStatus.Normal)
        {
            SetToNormal();
        }
    }

    void SetToBigger()
    {
        if(_boxStatus == TweenRecycleBoxStatus.Bigger)
        {
            return;
        }
        _boxStatus = TweenRecycleBoxStatus.Bigger;
        _spriteRenderMain.sprite = ResourceManager.GetInstance().GetSpriteByPathName("Common/recycle_box_open");

        System.Action<ITween<Vector3>> boxScaleAction = (t) =>
        {
            gameObject.transform.localScale = t.CurrentValue;
        };

        System.Action<ITween<Vector3>> iconScaleAction = (t) =>
        {
            _scaleBigger = null;
        };

        // Eases in from the captured scale to the enlarged one in 0.2 s under the key
        // _tweenBigger, writing each tween value straight to localScale.
        _scaleBigger = gameObject.Tween(_tweenBigger, _startScale, _endScale, _scaleTime, TweenScaleFunctions.QuadraticEaseIn, boxScaleAction, iconScaleAction);
    }

    void SetToNormal()
    {
        if (_boxStatus == TweenRecycleBoxStatus.Normal)
        {
            return;
        }
        _boxStatus = TweenRecycleBoxStatus.Normal;
        _spriteRenderMain.sprite = ResourceManager.GetInstance().GetSpriteByPathName("Common/recycle_box");

        System.Action<ITween<Vector3>> boxScaleAction = (t) =>
        {
            gameObject.transform.localScale = t.CurrentValue;
        };

        System.Action<ITween<Vector3>> iconScaleAction = (t) =>
        {
            _scaleBigger = null;
        };

        _scaleBigger = gameObject.Tween(_tweenReset, _endScale, _startScale, _scaleTime, TweenScaleFunctions.QuadraticEaseIn, boxScaleAction, iconScaleAction);
    }
}
