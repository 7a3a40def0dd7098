/*
 * Orders MallGroupCfg by ascending sequence, e.g. 1 comes before 3 because 1 - 3 is negative.
 */
using System.Collections.Generic;

public class MallGroupComparer : IComparer<MallGroupCfg>
{
    public int Compare(MallGroupCfg x, MallGroupCfg y)
    {
        int xValue = x.sequence;
        int yValue = y.sequence;

        return (xValue - yValue);
    }
}
