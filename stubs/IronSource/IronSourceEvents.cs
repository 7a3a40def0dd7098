// Stands for IronSourceEvents, the IronSource SDK's static events (every one the glue subscribes), and
// plays the SDK's native side: what the agent posts is raised on the following frames, one event a
// frame and in order, from the Update of an object kept across scenes, so the game's handlers run in
// its frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

public class IronSourceEvents : MonoBehaviour
{
    public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
    public static event Action onRewardedVideoAdOpenedEvent;
    public static event Action onRewardedVideoAdStartedEvent;
    public static event Action onRewardedVideoAdEndedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdClickedEvent;
    public static event Action onRewardedVideoAdClosedEvent;
    public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;

    public static event Action onInterstitialAdReadyEvent;
    public static event Action<IronSourceError> onInterstitialAdLoadFailedEvent;
    public static event Action onInterstitialAdOpenedEvent;
    public static event Action onInterstitialAdShowSucceededEvent;
    public static event Action<IronSourceError> onInterstitialAdShowFailedEvent;
    public static event Action onInterstitialAdClickedEvent;
    public static event Action onInterstitialAdClosedEvent;

    public static event Action onBannerAdLoadedEvent;
    public static event Action<IronSourceError> onBannerAdLoadFailedEvent;
    public static event Action onBannerAdClickedEvent;
    public static event Action onBannerAdScreenPresentedEvent;
    public static event Action onBannerAdScreenDismissedEvent;
    public static event Action onBannerAdLeftApplicationEvent;

    static IronSourceEvents s_runner;
    static readonly Queue<KeyValuePair<int, Action>> s_queue = new Queue<KeyValuePair<int, Action>>();

    internal static void PostVideoAvailable()
    {
        Post(() => onRewardedVideoAvailabilityChangedEvent?.Invoke(true));
    }

    internal static void PostVideoShow()
    {
        Post(() => onRewardedVideoAdOpenedEvent?.Invoke());
        Post(() => onRewardedVideoAdRewardedEvent?.Invoke(new IronSourcePlacement()));
        Post(() => onRewardedVideoAdClosedEvent?.Invoke());
    }

    internal static void PostInterstitialReady(Action onReady)
    {
        Post(() =>
        {
            onReady();
            onInterstitialAdReadyEvent?.Invoke();
        });
    }

    internal static void PostInterstitialShow()
    {
        Post(() => onInterstitialAdOpenedEvent?.Invoke());
        Post(() => onInterstitialAdShowSucceededEvent?.Invoke());
        Post(() => onInterstitialAdClosedEvent?.Invoke());
    }

    internal static void PostBannerLoaded()
    {
        Post(() => onBannerAdLoadedEvent?.Invoke());
    }

    // queued with the frame it was posted in; raised on a later frame
    static void Post(Action raise)
    {
        if (s_runner == null)
        {
            s_queue.Clear();
            GameObject go = new GameObject("IronSourceEvents");
            DontDestroyOnLoad(go);
            s_runner = go.AddComponent<IronSourceEvents>();
        }
        s_queue.Enqueue(new KeyValuePair<int, Action>(Time.frameCount, raise));
    }

    void Update()
    {
        if (s_queue.Count > 0 && s_queue.Peek().Key < Time.frameCount)
        {
            s_queue.Dequeue().Value();
        }
    }
}
