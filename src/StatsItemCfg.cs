/*
 * Reads one stats mapping from a JSON object: an id, an event id string and a numeric id given as
 * a string. Unknown keys are skipped without a log.
 */
using LitJson;

public class StatsItemCfg
{
    public readonly int id = 0;
    public readonly string eventId = null;
    public readonly int infocId = 0;

    // Constructor
    public StatsItemCfg(JsonData data)
    {
        foreach (var key in data.Keys)
        {
            switch (key)
            {
                case "id":
                    id = (int)data[key];
                    break;
                case "eventId":
                    eventId = (string)data[key];
                    break;
                case "infocId":
                    {
                        // A value that does not parse as an int leaves infocId at 0.
                        if (int.TryParse((string)data[key], out int k))
                        {
                            infocId = k;
                        }
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
