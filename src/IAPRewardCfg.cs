/*
 * Reads one reward entry, putting "r_id" into rewardId and "r_num" into num; other keys are
 * skipped silently, and absent ones leave 0.
 */
using LitJson;

public class IAPRewardCfg
{
    public readonly int rewardId;
    public readonly int num;

    // Constructor
    public IAPRewardCfg(JsonData data)
    {
        foreach (var key in data.Keys)
        {
            switch (key)
            {
                case "r_id":
                    rewardId = (int)data[key];
                    break;
                case "r_num":
                    num = (int)data[key];
                    break;
            }
        }
    }
}
