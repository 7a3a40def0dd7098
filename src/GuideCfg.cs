/*
 * Builds a guide from a caller-supplied id and a JSON array, turning each array element, in order,
 * into a GuideStepCfg in steps.
 */
using System.Collections.Generic;

using LitJson;

public class GuideCfg
{
    public readonly int id;
    public readonly List<GuideStepCfg> steps;

    // Constructor
    public GuideCfg(int nId, JsonData data)
    {
        id = nId;

        steps = new List<GuideStepCfg>();
        for ( int i = 0; i < data.Count; i++)
        {
            GuideStepCfg  step = new GuideStepCfg(data[i]);
            steps.Add( step );
        }
    }
}
