// Why an admin left its track: sold, swapped by an ad draw, or deleted
public enum WorkerSellType
{
    Normal = 0,
    Ads,
    Del,
}
