// The rest: the game's own scripts written for its gaps, on the engine stand-in's frame loop.
using UnityEngine;
using Xunit;

public class RestTests
{
    // The guide's finger (UIFinger, a Paw) drags along a straight line, then taps from above a bottom button.
    [Fact]
    public void GuideFingerDragsThenTapsFromAbove()
    {
        Engine.Reset();
        UIFinger finger = null;
        Engine.Build(() => { finger = new GameObject("finger").AddComponent<UIFinger>(); });
        // Given one sprite so the click animation has a frame to show.
        finger._frameaniClick.m_aryFrameSprites = new Sprite[] { new Sprite() };
        Engine.Step();
        finger.BeginMoveBetweenTwoPoints(Vector3.zero, new Vector3(100, 0, 0));
        Engine.RunSeconds(0.5f);
        // A range, because frame timing varies: it only shows the finger is partway along, at
        // neither end.
        Assert.InRange(finger.transform.position.x, 30f, 70f);
        finger.SetType(3);
        finger.BeginClick();
        finger.SetPos(new Vector3(5, 5, 0));
        Engine.RunSeconds(0.5f);
        Assert.Equal(5f, finger.transform.position.x);
        // A negative y scale is the flip that makes type 3 tap from above.
        Assert.True(finger.transform.localScale.y < 0);
    }
}
