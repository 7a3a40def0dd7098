/*
 * Gathers stateless static helpers for the game. They cover trigonometry in degrees and the start
 * speed and deceleration for a motion that stops at its end. They also abbreviate money with
 * k/m/b/t and two-letter suffixes, build localized duration text, draw random numbers, convert
 * directions to angles and compute day-start times. Each call works only from its arguments,
 * Unity's random generator or Configures text.
 */
using System.Collections.Generic;
using UnityEngine;

public class GalsaRelMath : MonoBehaviour
{
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// A truncated degrees-to-radians factor, so 180 degrees becomes 3.14154 rather than pi.
	/// Radian2Angel divides by the same factor, so a round trip returns the input.
	/// </summary>
	public const float ANGLE_TO_RADIAN_XISHU = 0.017453f;
	
	//角度转弧度
	public static float Angle2Radian(float fAngle)
	{
		return (ANGLE_TO_RADIAN_XISHU * fAngle);
	}
	//弧度转角度
	public static float Radian2Angel(float fRadian)
	{
		return (fRadian / ANGLE_TO_RADIAN_XISHU);
	}
	/// <summary>
	/// These take angles in degrees.
	/// </summary>
	public static float Cos(float fAngle)
	{
		return Mathf.Cos(Angle2Radian(fAngle));
	}
	public static float Tan(float fAngle)
	{
		return Mathf.Tan(Angle2Radian(fAngle));
	}
	public static float Sin(float fAngle)
	{
		return Mathf.Sin(Angle2Radian(fAngle));
	}
	//抛物线s=1/2at^2+v0t
	public static float GetV0(float s ,float t)
	{
		// With the deceleration from GetA, the motion covers s in time t and ends at speed zero.
		// For s = 10 and t = 2, v0 = 10 and a = -5, and 10*2 - 0.5*5*4 = 10.
		return 2 * s / t;
	}
	public static float GetA(float s,float t)
	{
		return -2 * s / (t * t);
	}

	public const int SECONDS_PER_MIN = 60;
    public const int SECONDS_PER_HOUR = 3600;
    public const int SECONDS_PER_DAY = 86400;
	public static string FormatMoneyToString(System.Object mObj)
    {
        // Unboxes straight to double, so the argument must be a boxed double; a boxed int throws
        // InvalidCastException.
        double number = (double)mObj;

        string[] hualphabetArr = new string[26];
        for (int i = 0; i < 26; i++)
        {
            hualphabetArr[i] += (char)('a' + i);
        }
        List<string> strList = new List<string>();
        strList.Add("k");
        strList.Add("m");
        strList.Add("b");
        strList.Add("t");
        // Adds 96 two-letter suffixes after k, m, b and t, running from aa up to dr.
        int length = 4 * 24;
        int col = 26;
        for (int i = 0; i < length; i++)
        {
            // 二位数计算
            int first = i / col;
            int second = i % col;
            string name = hualphabetArr[first] + hualphabetArr[second];
            strList.Add(name);
        }
        string numStr = "";
        // The format rounds to a whole number and shows 0 as an empty string, which is replaced by
        // "0". Splitting on commas assumes the current culture groups digits with a comma.
        string numberStr = number.ToString("###,###") == "" ? "0" : number.ToString("###,###");
        string[] strings = numberStr.Split(',');
        // Values with three or more digit groups keep the first two groups plus a suffix chosen by
        // how many groups were dropped. For example 1,234,567 has 3 groups and becomes "1,234k",
        // while 12,345 is returned unchanged.
        if (strings.Length > 2)
        {
            int dotLength = strings.Length - 3;
            numStr = strings[0] + "," + strings[1] + strList[dotLength];
        }
        else
        {
            numStr = numberStr;
        }
        return numStr;
    }

	public static string GetFormatMoney(double nValue,bool isDot = true)
    {
        return FormatMoneyToString(nValue);
    }

	//时间格式化
	public static string  FormatTime(int nSeconds, bool bShowSec = false)
	{
		string szTime = "";
		
        // Zero returns a bare "0" with no unit text.
        if (nSeconds == 0)
		{
			return "0" ;
		}

		int nDay = 0;
		int nHour = 0;
		int nMin =0 ;
		System.TimeSpan ts = new System.TimeSpan(0, 0, nSeconds);
        // Unit labels come from Configures text ids, so the output follows the loaded language.
        string szDay = Configures.GetInfo(10102);
        string szHour = Configures.GetInfo(10100);
        string szMin = Configures.GetInfo(10101);
        string szSec = Configures.GetInfo(10099);
        if (bShowSec)
        {
            if (ts.Days > 0)
            {
                szTime = string.Format("{0:D1}"+szDay+"{1:D2}"+ szHour+"{2:D2}"+szMin+"{3:D2}"+szSec, ts.Days, ts.Hours, ts.Minutes, ts.Seconds);
            }
            else if (ts.Hours > 0)
            {
                szTime = string.Format("{0:D1}"+ szHour+"{1:D2}"+szMin+"{2:D2}"+szSec, ts.Hours, ts.Minutes, ts.Seconds);
            }
            else if (ts.Minutes > 0)
            {
                szTime = string.Format("{0:D1}"+szMin+"{1:D2}"+szSec, ts.Minutes, ts.Seconds);
            }
            else
            {
                szTime = string.Format("{0:D1}"+szSec, ts.Seconds);
            }            
        }
        else
        {
            if (ts.Days > 0)
            {
                szTime = string.Format("{0:D1}"+szDay+"{1:D2}"+szHour+"{2:D2}"+szMin, ts.Days, ts.Hours, ts.Minutes);
            }
            else if (ts.Hours > 0)
            {
                szTime = string.Format("{0:D1}"+szHour+"{1:D2}" + szMin, ts.Hours, ts.Minutes);
            }
            else if (ts.Minutes > 0)
            {
                // Even without bShowSec, durations under an hour show minutes and seconds.
                szTime = string.Format("{0:D1}"+szMin+"{1:D2}"+szSec, ts.Minutes, ts.Seconds);
            }
            else
            {
                szTime = string.Format("{0:D1}"+szSec, ts.Seconds);
            }            
            // These totals drive the overrides below, which replace the text for exact multiples.
            // For 3600, "1 hour 00 min" becomes "1 hour". For 86400, the day text becomes "24
            // hours 00 min" and then "1 day".
            nDay = nSeconds / SECONDS_PER_DAY;
            nHour = nSeconds / SECONDS_PER_HOUR;
            nMin =  nSeconds / SECONDS_PER_MIN;
            if (nHour == 24)
            {
                szTime = string.Format("{0:D1}"+szHour+"{1:D2}"+szMin, nHour, ts.Minutes);
            }
            // nMin < 60 limits this to whole minutes under an hour. 5400 gives nMin 90, so its "1
            // hour 30 min" text stays.
            if (nSeconds % SECONDS_PER_MIN == 0 && nMin < SECONDS_PER_MIN)
            {
                szTime = string.Format("{0:D1}"+szMin, nMin);
            }
            if (nSeconds % SECONDS_PER_HOUR == 0 && nHour < 24)
            {
                szTime = string.Format("{0:D1}"+szHour, nHour);
            }
            if (nSeconds % SECONDS_PER_DAY == 0 && nDay > 0)
            {
                szTime = string.Format("{0:D1}"+szDay, nDay);
            }        
            
        }
        return szTime;
    }

	public static int GetRandomIndex(int nStartIndex,int EndIndex) 
    {
        // Unity's int Range excludes EndIndex.
        return UnityEngine.Random.Range(nStartIndex, EndIndex);
    }

	/// <summary>
	/// Returns degrees from 0 up to 360, counter-clockwise from +x. For (-1, 1), atan gives 45 and
	/// the second-quadrant branch makes it 135. The zero vector gives 270.
	/// </summary>
	public static float Dir2Angle(float fDirX, float fDirY)
    {
        float fAngle = 0f;
        if (fDirX == 0)
        {
            if (fDirY > 0)
            {
                fAngle = 90;
            }
            else
            {
                fAngle = 270;
            }
        }
        else if (fDirY == 0)
        {
            if (fDirX > 0)
            {
                fAngle = 0;
            }
            else
            {
                fAngle = 180;
            }
        }
        else
        {
            fAngle = Mathf.Abs(Mathf.Atan(fDirY / fDirX));
            fAngle = Radian2Angel(fAngle);

            if (fDirX < 0 && fDirY > 0)//第二象限 
            {
                fAngle = 180 - fAngle;
            }
            else if (fDirX < 0 && fDirY < 0)//第三象限 
            {
                fAngle = 180 + fAngle;
            }
            else if (fDirX > 0 && fDirY < 0)//第四象限 
            {
                fAngle = 360 - fAngle;
            }
        }
        return fAngle;
    }

	public static float GetRandomValue(float fMin, float fMax)
    {
        // Unity's float range includes both ends.
        return UnityEngine.Random.RandomRange(fMin, fMax);
    }
    //fmax不被包含
    public static int GetRandomValue(int nMin, int nMax)
    {
        return UnityEngine.Random.RandomRange(nMin, nMax);
    }

    public static bool IsEvenNumber(int num) {
        // Negative odd numbers give a remainder of -1, so they return false, while -4 returns
        // true.
        return (num % 2) == 0;
    }

    public static System.DateTime GetZeroTimeOfDay(System.DateTime dtTime)
    {
        // Only hours, minutes and seconds are removed, so milliseconds stay: 14:25:36.500 becomes
        // 00:00:00.500 on the same date.
        System.DateTime timeRes = dtTime.AddHours(-dtTime.Hour);
        timeRes = timeRes.AddMinutes(-dtTime.Minute);
        timeRes = timeRes.AddSeconds(-dtTime.Second);
        return timeRes;
    }

    public static System.DateTime GenerateTimeByHourMinSec(System.DateTime dtZeroTime, double dHour, double dMin, double dSec)
    {
        // Fractional arguments are allowed. Adding 8, 30 and 0 to midnight gives 08:30.
        System.DateTime timeRes = dtZeroTime;
        timeRes = timeRes.AddHours(dHour);
        timeRes = timeRes.AddMinutes(dMin);
        timeRes = timeRes.AddSeconds(dSec);
        return timeRes;
    }
}
