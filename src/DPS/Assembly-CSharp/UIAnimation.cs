/*
 * Gives a quick pulse to this component's own GameObject. StartShake tweens its localScale from
 * 0.9 to 1.08 times the current scale, then back to that scale, and finally sets it to (1, 1, 1).
 */
using UnityEngine;
using DigitalRuby.Tween;

public class UIAnimation : MonoBehaviour
{
    Tween<Vector3> _uiTween;
	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}


    public void StartShake(GameObject gameObj, int Times)
    {
        Vector3 initScale = gameObject.transform.localScale;
        Vector3 startingScale = 0.9F * initScale;
        Vector3 endScale = 1.08F * initScale;
        Vector3 finalScale = initScale;

        System.Action<ITween<Vector3>> shakeAction = (t) =>
        {
            gameObject.transform.localScale = t.CurrentValue;
        };

        System.Action<ITween<Vector3>> shakeAction2 = (t) =>
        {
            gameObject.transform.localScale = new Vector3(1.0F, 1.0F, 1.0F);
            _uiTween = null;
            Debug.Log("animation scale completed");
        };

        // A cubic ease-out over 0.1 s, then a linear 0.06 s return chained with ContinueWith; only
        // the second tween carries the completion callback.
        _uiTween = gameObject.Tween("uiScale", startingScale, endScale, 0.1F, TweenScaleFunctions.CubicEaseOut, shakeAction, null)
            .ContinueWith(new Vector3Tween().Setup(endScale, finalScale, 0.06F, TweenScaleFunctions.Linear, shakeAction, shakeAction2));
    }

    public void StopShake()
    {
    }
}
