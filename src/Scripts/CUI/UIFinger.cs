using UnityEngine;

// The guides' pointing finger: Paw under the name the guides use.
// Type 1 taps a point, 3 taps a point from above (bottom buttons), 2 drags between two points.
public class UIFinger : Paw
{
    const float MOVE_TIME = 1.0f;
    const float WAIT_TIME = 0.3f;

    public void SetVisible(bool bVisible, bool bJustUI = false)
    {
        gameObject.SetActive(bVisible);
    }

    public void SetType(int nType)
    {
        SetReverse(nType == 3);
        if (nType != 2)
        {
            EndMove();
        }
    }

    public void SetPos(Vector3 vecPos)
    {
        transform.position = vecPos;
    }

    public void BeginClick()
    {
        SetAlpha(1f);
        _frameaniClick.BeginPlay(true);
    }

    public void BeginMoveBetweenTwoPoints(Vector3 vecStart, Vector3 vecEnd)
    {
        SetReverse(false);
        SetAlpha(1f);
        BeginMove(vecStart, vecEnd, MOVE_TIME, WAIT_TIME, true);
    }

    // Upside down: points down at a button at the bottom of the screen
    public void SetReverse(bool bReverse)
    {
        Vector3 vecScale = transform.localScale;
        vecScale.y = bReverse ? -Mathf.Abs(vecScale.y) : Mathf.Abs(vecScale.y);
        transform.localScale = vecScale;
    }

    public void SetBaseScaleEnabled(bool bEnabled)
    {
        _basescalePaw.enabled = bEnabled;
    }
}
