// Engine, scene and UI scripts: the game's small scene scripts running on the engine stand-in's
// frame loop (built as a scene would be, simulated time, FixedUpdate, coroutines).
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EngineTests
{
    /// <summary>
    /// Engine.Reset clears the objects and simulated time left by earlier tests. The object is
    /// created and set up inside Engine.Build, so its fields are set before the frame loop runs the
    /// script, as a scene would have them.
    /// </summary>
    static T BuildScene<T>(System.Action<T> setup) where T : Component
    {
        Engine.Reset();
        T script = null;
        Engine.Build(() =>
        {
            script = new GameObject(typeof(T).Name).AddComponent<T>();
            setup(script);
        });
        return script;
    }

    [Fact]
    public void BaseRotateTurnsItsObjectAtItsSpeed()
    {
        BaseRotate rotate = BuildScene<BaseRotate>(r =>
        {
            r.m_bRotating = true;
            r.m_fRotateSpeed = 90;
        });
        Engine.RunSeconds(1);
        // At 90 degrees per second, one simulated second gives about 90 on z; the range allows for
        // frame-step slack.
        Assert.InRange(rotate.transform.localEulerAngles.z, 88f, 92f);
    }

    [Fact]
    public void BaseScalePulsesThenHidesAndReportsTheEnd()
    {
        var ends = new List<Def.eScaleEndType>();
        BaseScale scale = BuildScene<BaseScale>(s =>
        {
            s.m_bAutoaPlay = true;
            s.m_bTriggerEvent = true;
            s.m_eEventType = Def.eScaleEndType.adventure_reward_show;
            s.eventScaleEnd += ends.Add;
        });
        // At 0.2 s the pulse is past 1.3 and the object is still shown. By 0.8 s in total it has
        // hidden itself and its shadow and raised eventScaleEnd once with the chosen type.
        Engine.RunSeconds(0.2f);
        Assert.True(scale.transform.localScale.x > 1.3f);
        Assert.True(scale.gameObject.activeSelf);
        Engine.RunSeconds(0.6f);
        Assert.False(scale.gameObject.activeSelf);
        Assert.False(scale._goShadow.activeSelf);
        Assert.Equal(new[] { Def.eScaleEndType.adventure_reward_show }, ends);
    }

    [Fact]
    public void DelayToInvokeRunsTheActionAfterTheDelay()
    {
        DelayToInvoke host = BuildScene<DelayToInvoke>(d => { });
        int calls = 0;
        // One frame is stepped, so the host script is already running when the coroutine is
        // started on it.
        Engine.Step();
        host.StartCoroutine(DelayToInvoke.DelayToInvokeDo(() => calls++, 0.5f));
        // At 0.4 s the 0.5 s delay has not yet passed, so there are no calls; after 0.6 s in total
        // there is exactly one.
        Engine.RunSeconds(0.4f);
        Assert.Equal(0, calls);
        Engine.RunSeconds(0.2f);
        Assert.Equal(1, calls);
    }
}
