/*
 * Builds a text table keyed by each JSON key parsed as an int, and also copies the entry under
 * 99999 into languageDesc.
 */
using System.Collections.Generic;

using LitJson;

public class InfoCfg
{
    public readonly Dictionary<int, string> tipInfos;
    public readonly string languageDesc;

    // Constructor
    public InfoCfg(JsonData data)
    {
        tipInfos = new Dictionary<int, string>();

        foreach (var key in data.Keys)
        {
            int k = int.Parse(key);

            // Keys such as "01" and "1" both parse to 1, so the second Add throws.
            tipInfos.Add(k, (string)data[key]);

            if(k == 99999)
            {
                languageDesc = (string)data[key];
            }
        }
    }
}
