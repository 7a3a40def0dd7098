/*
 * Counts progress on timed tasks. Rewarded ad events arrive through a static event subscription
 * made in Awake. Other code can call TriggerTaskCountAdd on the instance that Awake stores. Each
 * call reads the task's count at one timestamp, adds one, caps it at the configured target, and
 * writes it back.
 */
using System;
using UnityEngine;

public class TaskManager : MonoBehaviour
{
    // 静态实例
    private static TaskManager s_Instance;

    private void Awake()
    {
        s_Instance = this;
        AdsController.AdsEvent += TriggerAdsTask;

    }

    public static TaskManager GetInstance()
    {
        return s_Instance;
    }

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    /// <summary>
    /// Only the Rewarded state advances task 102, and other ad states are ignored. The cast
    /// requires the event data to be AdsController.EventData.
    /// </summary>
    public void TriggerAdsTask(object obj, EventArgs eventArgs)
    {
        AdsController.EventData ev = (AdsController.EventData) eventArgs;
        if (ev.State == AdsState.Rewarded)
        {
            TriggerTaskCountAdd(102);
        }
    }

    public void TriggerTaskCountAdd(int nTaskId)
    {
        if (MapManager.GetInstance().GetCurDistrict().IsTheFirstTrackOfGame() &&
            MapManager.GetInstance().GetCurDistrict().GetLevel() < Configures.sys.taskCommon_openLevel)
        {
            return;
        }

        // One timestamp is read once and reused for the lookup, the read and the write, so all
        // three see the same moment.
        long currentTimestamp = SystemTime.GetInstance().GetTimestamp();
        TaskInfo task_info = Models.GetInstance().GetUserInfo().GetTask(nTaskId, currentTimestamp);
        if (task_info == null)
        {
            Debug.LogError("error : task_info == null");
            return;
        }

        int nCount = task_info.GetCount(currentTimestamp);
        // nNextValue keeps the count from before the increment. With args 3 and an old count of 2,
        // the new count is 3 and the stats event fires. With an old count of 3, the new count is
        // 4, it is clamped back to 3, and no event fires because the old count was not below the
        // target.
        int nNextValue = nCount;
        nCount += 1;
        TaskCfg cfg = Configures.task[nTaskId];
        if (nCount >= cfg.args)
        {
            nCount = cfg.args;
            if (nNextValue < cfg.args)
            {
                Controllers.stats.Event(26002, StatsActionType.Click, nTaskId, 0, 0);
            }
        }

        task_info.SetCount(nCount, currentTimestamp);
    }
}
