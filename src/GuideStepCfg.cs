/*
 * Reads one guide step from a JSON object, mapping "cfgId", "text", "force", "black" and
 * "needLevel" onto the readonly fields; other keys are skipped without a log, and absent keys
 * leave the initializer values.
 */
using LitJson;

public class GuideStepCfg
{
    public readonly int id = 0;
    public readonly string txt = null;
    public readonly bool force = false;
    public readonly bool black = false;
    public readonly int needLv = 0;

    // Constructor
    public GuideStepCfg(JsonData data)
    {
        // Key order in the object does not matter, because each key sets only its own field.
        foreach (var key in data.Keys)
        {
            switch (key)
            {
                case "cfgId":
                    id = (int)data[key];
                    break;
                case "text":
                    txt = (string)data[key];
                    break;
                case "force":
                    force = (bool)data[key];
                    break;
                case "black":
                    black = (bool)data[key];
                    break;
                case "needLevel":
                    needLv = (int)data[key];
                    break;
            }
        }
    }
}
