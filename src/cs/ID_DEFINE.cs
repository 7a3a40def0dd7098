/*
 * Holds fixed numeric ids for cash, coin and skill-point items as static readonly fields, and
 * three planet ids as compile-time constants.
 */
using UnityEngine;

//ID
public static class ID_DEFINE
{
    public static readonly int RMB = 0;
    public static readonly int CASH = 110101;
    public static readonly int COINS_1 = 120101;
    public static readonly int COINS_2 = 120201;
    public static readonly int COINS_3 = 120301;
    public static readonly int SKILL_POINT_1 = 130101;
    public static readonly int SKILL_POINT_2 = 130201;
    public static readonly int SKILL_POINT_3 = 130301;
    public const int PLANET_1_ID = 1;
    public const int PLANET_2_ID = 2;
    public const int PLANET_3_ID = 3;
}
