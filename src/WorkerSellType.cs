// How an admin leaves a track (TrackInfo.RemoveWorker).
public enum WorkerSellType
{
    Normal = 0, // sold for coins
    Ads,        // replaced after an ad
    Del,        // removed with the track's reset
}
