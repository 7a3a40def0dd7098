// Stand-in for DigitalRuby.Tween: Tween<T>/ITween<T>/Vector3Tween, the GameObject.Tween extensions,
// TweenFactory (keys, the running list, ticked once a frame by the engine) and the easing functions.
// A tween runs from start to end over its duration, calling progress each frame and completion at the
// end, then starts the tween chained to it by ContinueWith (which is Stopped until then). A new tween
// replaces a running one with the same key. Stop(Complete) jumps to the end and calls completion.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DigitalRuby.Tween
{
    public enum TweenState { Running, Paused, Stopped }

    public enum TweenStopBehavior { DoNotModify, Complete }

    public interface ITween
    {
        object Key { get; }
        TweenState State { get; }
        void Start();
        void Pause();
        void Resume();
        void Stop(TweenStopBehavior stopBehavior);
        bool Update(float elapsedTime);
    }

    public interface ITween<T> : ITween where T : struct
    {
        T CurrentValue { get; }
        float CurrentProgress { get; }
    }

    public class Tween<T> : ITween<T> where T : struct
    {
        static readonly Func<T, T, float, T> s_Lerp = MakeLerp();

        /// <summary>
        /// Only float, Vector2 and Vector3 get an interpolation in this stub, so for any other T
        /// the lerp is null and the first value update throws; the library also tweens colors,
        /// Vector4 values and quaternions.
        /// </summary>
        static Func<T, T, float, T> MakeLerp()
        {
            object f = null;
            if (typeof(T) == typeof(float)) f = (Func<float, float, float, float>)((a, b, t) => a + (b - a) * t);
            if (typeof(T) == typeof(Vector2)) f = (Func<Vector2, Vector2, float, Vector2>)((a, b, t) => a + (b - a) * t);
            if (typeof(T) == typeof(Vector3)) f = (Func<Vector3, Vector3, float, Vector3>)((a, b, t) => a + (b - a) * t);
            return (Func<T, T, float, T>)f;
        }

        T m_Start;
        T m_End;
        float m_Duration;
        float m_Time;
        Func<float, float> m_ScaleFunc;
        Action<ITween<T>> m_Progress;
        Action<ITween<T>> m_Completion;
        ITween m_ContinueWith;
        internal bool m_HasObject;
        internal GameObject m_GameObject;

        public object Key { get; internal set; }
        public TweenState State { get; private set; }
        public T CurrentValue { get; private set; }
        public float CurrentProgress { get; private set; }
        public GameObject GameObject { get { return m_GameObject; } set { m_GameObject = value; m_HasObject = value != null; } }

        public Tween()
        {
            State = TweenState.Stopped;
        }

        public Tween<T> Setup(T start, T end, float duration, Func<float, float> scaleFunc, Action<ITween<T>> progress, Action<ITween<T>> completion = null)
        {
            m_Start = start;
            m_End = end;
            m_Duration = Math.Max(0f, duration);
            m_ScaleFunc = scaleFunc ?? TweenScaleFunctions.Linear;
            m_Progress = progress;
            m_Completion = completion;
            m_Time = 0;
            CurrentValue = start;
            CurrentProgress = 0;
            return this;
        }

        /// <summary>Starts the given tween (same key and object) when this one ends; returns it, for chains.</summary>
        public Tween<TNewTween> ContinueWith<TNewTween>(Tween<TNewTween> tween) where TNewTween : struct
        {
            tween.Key = Key;
            tween.GameObject = m_GameObject;
            m_ContinueWith = tween;
            return tween;
        }

        /// <summary>Resumes a paused tween; starts a stopped one from its beginning.</summary>
        public void Start()
        {
            if (State == TweenState.Paused)
            {
                State = TweenState.Running;
                return;
            }
            if (State == TweenState.Stopped)
            {
                m_Time = 0;
                CurrentValue = m_Start;
                CurrentProgress = 0;
                State = TweenState.Running;
                TweenFactory.AddTween(this);
            }
        }

        public void Pause()
        {
            if (State == TweenState.Running)
            {
                State = TweenState.Paused;
            }
        }

        public void Resume()
        {
            if (State == TweenState.Paused)
            {
                State = TweenState.Running;
            }
        }

        public void Stop(TweenStopBehavior stopBehavior)
        {
            if (State == TweenState.Stopped)
            {
                return;
            }
            State = TweenState.Stopped;
            TweenFactory.Forget(this);
            if (stopBehavior == TweenStopBehavior.Complete)
            {
                m_Time = m_Duration;
                UpdateValue();
                m_Completion?.Invoke(this);
            }
        }

        void UpdateValue()
        {
            CurrentProgress = m_Duration <= 0 ? 1f : Math.Min(1f, m_Time / m_Duration);
            CurrentValue = s_Lerp(m_Start, m_End, m_ScaleFunc(CurrentProgress));
            m_Progress?.Invoke(this);
        }

        /// <summary>One frame; true when the tween is over (or its object is gone) and leaves the running list.</summary>
        public bool Update(float elapsedTime)
        {
            if (m_HasObject && m_GameObject == null)
            {
                State = TweenState.Stopped;
                return true;
            }
            if (State != TweenState.Running)
            {
                return State == TweenState.Stopped;
            }
            m_Time += elapsedTime;
            if (m_Time < m_Duration)
            {
                UpdateValue();
                return false;
            }
            m_Time = m_Duration;
            UpdateValue();
            State = TweenState.Stopped;
            m_Completion?.Invoke(this);
            if (m_ContinueWith != null && State == TweenState.Stopped)
            {
                m_ContinueWith.Start();
            }
            return true;
        }
    }

    public class Vector3Tween : Tween<Vector3> { }

    public static class TweenFactory
    {
        static readonly List<ITween> s_Tweens = new List<ITween>();

#pragma warning disable CA2255 // plugged into the frame loop when the assembly loads
        [System.Runtime.CompilerServices.ModuleInitializer]
#pragma warning restore CA2255
        internal static void Plug()
        {
            Engine.UpdateHooks.Add(() => Update(Time.deltaTime));
        }

        internal static void AddTween(ITween tween)
        {
            if (tween.Key != null)
            {
                foreach (ITween t in s_Tweens.ToArray())
                {
                    if (t != tween && tween.Key.Equals(t.Key))
                    {
                        t.Stop(TweenStopBehavior.DoNotModify);
                    }
                }
            }
            if (!s_Tweens.Contains(tween))
            {
                s_Tweens.Add(tween);
            }
        }

        internal static void Forget(ITween tween)
        {
            s_Tweens.Remove(tween);
        }

        /// <summary>A new running tween with this key (it replaces a running one with the same key).</summary>
        public static Tween<T> Tween<T>(object key, T start, T end, float duration, Func<float, float> scaleFunc, Action<ITween<T>> progress, Action<ITween<T>> completion = null) where T : struct
        {
            Tween<T> t = typeof(T) == typeof(Vector3) ? (Tween<T>)(object)new Vector3Tween() : new Tween<T>();
            t.Key = key;
            t.Setup(start, end, duration, scaleFunc, progress, completion);
            t.Start();
            return t;
        }

        /// <summary>Stops every running tween with this key; true when there was one.</summary>
        public static bool RemoveTweenKey(object key, TweenStopBehavior stopBehavior)
        {
            bool found = false;
            foreach (ITween t in s_Tweens.ToArray())
            {
                if (key != null && key.Equals(t.Key))
                {
                    t.Stop(stopBehavior);
                    found = true;
                }
            }
            return found;
        }

        public static void Clear()
        {
            foreach (ITween t in s_Tweens.ToArray())
            {
                t.Stop(TweenStopBehavior.DoNotModify);
            }
            s_Tweens.Clear();
        }

        /// <summary>Advances every running tween; the engine calls it once a frame.</summary>
        public static void Update(float deltaTime)
        {
            foreach (ITween t in s_Tweens.ToArray())
            {
                try
                {
                    if (s_Tweens.Contains(t) && t.Update(deltaTime))
                    {
                        s_Tweens.Remove(t);
                    }
                }
                catch (Exception e)
                {
                    s_Tweens.Remove(t);
                    Debug.LogException(e);
                }
            }
        }
    }

    public static class GameObjectTweenExtensions
    {
        public static Vector3Tween Tween(this GameObject obj, object key, Vector3 start, Vector3 end, float duration, Func<float, float> scaleFunc, Action<ITween<Vector3>> progress, Action<ITween<Vector3>> completion = null)
        {
            return (Vector3Tween)Tween<Vector3>(obj, key, start, end, duration, scaleFunc, progress, completion);
        }

        public static Tween<T> Tween<T>(this GameObject obj, object key, T start, T end, float duration, Func<float, float> scaleFunc, Action<ITween<T>> progress, Action<ITween<T>> completion = null) where T : struct
        {
            Tween<T> t = TweenFactory.Tween(key, start, end, duration, scaleFunc, progress, completion);
            t.GameObject = obj;
            return t;
        }
    }

    /// <summary>
    /// This stub has five curves; the library also offers in-out, quartic, quintic, sine and other
    /// curves.
    /// </summary>
    public static class TweenScaleFunctions
    {
        public static readonly Func<float, float> Linear = p => p;
        public static readonly Func<float, float> QuadraticEaseIn = p => p * p;
        public static readonly Func<float, float> QuadraticEaseOut = p => p * (2f - p);
        public static readonly Func<float, float> CubicEaseIn = p => p * p * p;
        public static readonly Func<float, float> CubicEaseOut = p => { float q = p - 1f; return q * q * q + 1f; };
    }
}
