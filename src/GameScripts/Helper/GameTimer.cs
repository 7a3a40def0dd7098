/*
 * Runs frame-driven callbacks after a delay and at an interval, for a set number of repeats.
 * GameTimer is a singleton MonoBehaviour kept across scene loads. Schedule stores a GameTimerNode
 * under a new integer id, and Update advances every running node each frame, fires its callback
 * and removes nodes marked stopped. Pause and Resume act on one node, while PauseAll and ResumeAll
 * freeze or restart the whole Update.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public enum GameTimerState
{
    Running,
    Pausing,
    Stoped
}

public class GameTimerNode
{
    /// <summary>
    /// 延迟触发器
    /// </summary>
    public float delay;
    /// <summary>
    /// 间隔时间
    /// </summary>
    public float interval;
    /// <summary>
    /// 循环总步数
    /// </summary>
    public int repeatCount;
    /// <summary>
    /// 已经经过的步数
    /// </summary>
    public int loopedCount;
    /// <summary>
    /// 循环触发的函数
    /// </summary>
    public Action<float> callback;
    /// <summary>
    /// 循环状态
    /// </summary>
    public GameTimerState state;
    /// <summary>
    /// 已经经过的 时间
    /// </summary>
    public float loopedSecond;
}

public class GameTimer : MonoBehaviour
{
    private static GameTimer m_sInstance = null;

    protected GameObject m_selfGameObject;

    /// <summary>
    /// Defaults to Running, the enum's first value, so timers run without any ResumeAll call.
    /// </summary>
    private GameTimerState m_eState;

    private long m_nLooped;

    public static GameTimer GetInstance()
    {
        if (m_sInstance == null)
        {
            // An existing component in the scene is reused; m_selfGameObject is set only when the
            // component is created here.
            m_sInstance = GameObject.FindObjectOfType(typeof(GameTimer)) as GameTimer;
            if (m_sInstance == null)
            {
                GameObject go = new GameObject("Controller_GameTimer");
                GameObject.DontDestroyOnLoad(go);
                m_sInstance = go.AddComponent<GameTimer>();
                m_sInstance.m_selfGameObject = go;

            }
        }

        return m_sInstance;
    }


    /// <summary>
    /// 生成计时器 
    /// </summary>
    /// <param name="funCallback">回调函数</param>
    /// <param name="fInterval"> 回调时间间隔0表示一帧回调一次</param>
    /// <param name="fDelay"> 延迟时间</param>
    /// <param name="nRepeat">循环次数</param>
    /// <returns></returns>
    public int Schedule(Action<float> funCallback, float fInterval, float fDelay = 0, int nRepeat = Int32.MaxValue)
    {
        GameTimerNode node = new GameTimerNode();
        node.delay = fDelay;
        node.loopedCount = 0;
        node.repeatCount = nRepeat;
        node.callback = funCallback;
        node.interval = fInterval;
        node.loopedSecond = 0;
        node.state = GameTimerState.Running;

        // Ids start at 1 and are used with Pause, Resume and GetLoopedCount. With the default
        // nRepeat, the timer runs until it is stopped.
        int nTimerID = m_nTimerGeneratedCount++;
        m_dicTimers.Add(nTimerID, node);
        return nTimerID;
    }

    public void ScheduleOnce(Action<float> callback, float delay)
    {
        // Interval 0 and one repeat mean the callback fires once, on the first frame where elapsed
        // time reaches delay, and then the timer stops.
        Schedule(callback, 0, delay, 1);
    }

    /// <summary>
    /// 停止 所用计时器
    /// </summary>
    public void StopAll()
    {
        // Only marks nodes as stopped; Update removes them on its next run, which does not happen
        // while PauseAll is in effect.
        foreach (var v in m_dicTimers)
        {
            v.Value.state = GameTimerState.Stoped;
        }
    }
    /// <summary>
    /// 暂停计时器触发
    /// </summary>
    /// <param name="nTimerId"></param>
    public void Pause(int nTimerId)
    {
        GameTimerNode node;
        if (m_dicTimers.TryGetValue(nTimerId, out node) && node.state == GameTimerState.Running)
        {
            node.state = GameTimerState.Pausing;
        }
    }

    public void PauseAll()
    {
        if (m_eState == GameTimerState.Running)
        {
            m_eState = GameTimerState.Pausing;
        }
    }
    /// <summary>
    /// 恢复计时器 从暂停状态中恢复
    /// </summary>
    /// <param name="nTimerId"></param>
    public void Resume(int nTimerId)
    {
        GameTimerNode node;
        if (m_dicTimers.TryGetValue(nTimerId, out node) && node.state == GameTimerState.Pausing)
        {
            node.state = GameTimerState.Running;
        }
    }

    public void ResumeAll()
    {
        if (m_eState == GameTimerState.Pausing)
        {
            m_eState = GameTimerState.Running;
        }
    }
    /// <summary>
    /// 返回 计时器已经经过的步数
    /// </summary>
    /// <param name="nTimerId"></param>
    /// <returns></returns>
    public int GetLoopedCount(int nTimerId)
    {
        GameTimerNode node;
        if (m_dicTimers.TryGetValue(nTimerId, out node))
        {
            return node.loopedCount;
        }
        // Unknown or already removed ids give 0, the same value as a timer that has not fired yet.
        return 0;
    }

    private Dictionary<int, GameTimerNode> m_dicTimers = new Dictionary<int, GameTimerNode>();
    private int m_nTimerGeneratedCount = 1;

    void Update()
    {
        if (m_dicTimers.Count < 1)
            return;
        if (m_eState != GameTimerState.Running)
        {
            return;
        }
        float dt = Time.deltaTime;

        m_nLooped++;
        // 将待删除计时器缓存
        List<int> timerCache = new List<int>();
        // Iterates over a copy so that callbacks can schedule timers without breaking the loop;
        // timers added this way start on the next frame.
        foreach (var kV in new List<KeyValuePair<int, GameTimerNode>>(m_dicTimers))
        {
            GameTimerNode node = kV.Value;
            if (node.state == GameTimerState.Running)
            {

                // Paused nodes skip this step, so their elapsed time does not advance.
                node.loopedSecond += dt;

                if (node.loopedSecond < node.delay)
                    continue;
                // A zero interval fires every frame. Otherwise a fire happens when the number of
                // whole intervals since the delay exceeds the fires so far: with delay 1 and
                // interval 0.5, elapsed 1.4 gives floor(0.8) = 0 and no fire, and elapsed 1.6
                // gives 1 > 0 and fires. At most one fire happens per frame, so a long frame's
                // missed intervals are caught up one per frame. The callback receives the
                // interval, not the frame time.
                if (Math.Abs(node.interval) < 0.00001f || Math.Floor((node.loopedSecond - node.delay) / node.interval) > node.loopedCount )
                {
                    ++node.loopedCount;
                    node.callback(node.interval);
                    if (node.loopedCount >= node.repeatCount)
                    {
                        node.state = GameTimerState.Stoped;
                    }
                }
            }
            else if (node.state == GameTimerState.Stoped)
            {
                // Stopped nodes are removed one frame after they stop, so GetLoopedCount still
                // finds them until then.
                timerCache.Add(kV.Key);
            }
        }

        // 删除 已结束计时器
        foreach (var timerId in timerCache)
        {
            m_dicTimers.Remove(timerId);
        }
    }
}
