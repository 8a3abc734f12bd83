/*
 * Formats second counts, dates and numbers as display strings. Some methods use fixed unit
 * letters, and others build localised units from T.t keys. Each method works on its own with
 * integer division, so every unit is truncated rather than rounded. The methods differ in how they
 * treat zero and negative input, so a caller must pick the method whose edge cases fit.
 */
using System;
internal static class ConvertUtils
{
    /// <summary>
    /// Hours and minutes appear once any larger unit is nonzero, and seconds are zero-padded only
    /// after a minute: 3725 gives "1h2m05s", 65 gives "1m05s" and 9 gives "9s".
    /// </summary>
    public static string GetTimeStr(int totalSecond)
    {
        if (totalSecond <= 0)
            return "0s";
        int h = totalSecond / 3600;
        int m = totalSecond % 3600 / 60;
        int s = totalSecond % 60;
        string ret = "";
        if (h > 0)
        {
            ret += h.ToString() + "h";
        }
        if (h > 0 || m > 0)
        {
            ret += m.ToString() + "m";
        }
        if (h > 0 || m > 0)
        {
            if (s < 10)
                ret += "0" + s.ToString() + "s";
            else
                ret += s.ToString() + "s";
        }
        else
        {
            ret += s.ToString() + "s";
        }
        return ret;
    }

    /// <summary>
    /// Seconds are dropped and anything under a minute is shown as one minute. 30 gives 1 minute,
    /// 3600 gives 1 hour 0 minutes and 3725 gives 1 hour 2 minutes.
    /// </summary>
    public static string GetTimeStr2(int totalSecond)
    {
        if (totalSecond <= 0)
            return "0" + T.t("time_s");
        int h = totalSecond / 3600;
        int m = totalSecond % 3600 / 60;
        string ret = "";
        if (h > 0)
        {
            ret += h.ToString() + T.t("time_h");
        }
        if (h > 0 || m > 0)
        {
            ret += m.ToString() + T.t("time_m");
        }
        else
        {
            ret = "1" + T.t("time_m");
        }
        return ret;
    }

    /// <summary>
    /// A negative value means no expiry and zero means expired. Otherwise only the largest nonzero
    /// unit is shown: 90000 gives 1 day.
    /// </summary>
    public static string GetDressTimeStr(int totalSecond)
    {
        if (totalSecond < 0)
            return T.t("forever");
        if (totalSecond == 0)
        {
            return T.t("out_of_date");
        }
        int d = totalSecond / (24 * 3600);
        totalSecond %= 24 * 3600;
        int h = totalSecond / 3600;
        totalSecond %= 3600;
        int m = totalSecond / 60;
        int s = totalSecond % 60;

        if (d > 0)
        {
            return d.ToString() + T.t("time_d");
        }
        if (h > 0)
        {
            return h.ToString() + T.t("time_h");
        }
        if (m > 0)
        {
            return m.ToString() + T.t("time_m");
        }
        return s.ToString() + T.t("time_s");
    }

    /// <summary>
    /// Counts seconds from midnight, 1 January 1970, with no time-zone conversion, and does not pad
    /// the parts: 86400 gives "1970-1-2".
    /// </summary>
    public static string GetTimeStr3(int secondFrom1970)
    {
        DateTime date = new DateTime(1970, 1, 1);
        date = date.AddSeconds(secondFrom1970);
        return date.Year.ToString() + "-" + date.Month.ToString() + "-" + date.Day.ToString();
    }

    /// <summary>
    /// 59 gives "59s", 3599 gives "59m" and 7200 gives "2h".
    /// </summary>
    public static string GetBuffTimeStr(int totalSecond)
    {
        if (totalSecond < 60)
            return totalSecond.ToString() + "s";
        if (totalSecond < 60 * 60)
            return (totalSecond / 60).ToString() + "m";
        return (totalSecond / 3600).ToString() + "h";
    }

    /// <summary>
    /// Shows the two largest units from the first nonzero one: 90061 gives 1 day 1 hour, 3661 gives
    /// 1 hour 1 minute.
    /// </summary>
    public static string GetTimeStr4(int totalSecond)
    {
        if (totalSecond <= 0)
            return "0" + T.t("time_s");
        int d = totalSecond / (24 * 3600);
        totalSecond %= 24 * 3600;
        int h = totalSecond / 3600;
        totalSecond %= 3600;
        int m = totalSecond / 60;
        int s = totalSecond % 60;
       
        if (d > 0)
            return d.ToString() + T.t("time_d") + h.ToString() + T.t("time_h");
        if (h > 0)
            return h.ToString() + T.t("time_h") + m.ToString() + T.t("time_m");
        if (m > 0)
            return m.ToString() + T.t("time_m") + s.ToString() + T.t("time_s");

        return s.ToString() + T.t("time_s");
    }

    /// <summary>
    /// Every part is padded to at least two digits, and hours are not capped: 3661 gives "01:01:01"
    /// and 360000 gives "100:00:00".
    /// </summary>
    public static string GetTimeStr5(int seconds)
    {
        var h = seconds / 3600;
        var m = seconds % 3600 / 60;
        var s = seconds % 60;
        return (h < 10 ? ("0") : "") + h + ":" + (m < 10 ? ("0") : "") + m + ":" + (s < 10 ? ("0") : "") + s;

    }

    /// <summary>
    /// Lists every unit from the largest nonzero one down: 3661 gives "1h 1m 1s".
    /// </summary>
    public static string GetTimeStr6(int totalSecond)
    {
        if (totalSecond <= 0)
            return "0s";
        int d = totalSecond / (24 * 3600);
        totalSecond %= 24 * 3600;
        int h = totalSecond / 3600;
        totalSecond %= 3600;
        int m = totalSecond / 60;
        int s = totalSecond % 60;

        if (d > 0)
            return d.ToString() + "d " + h.ToString() + "h " + m.ToString() + "m " + s.ToString() + "s";
        if (h > 0)
            return h.ToString() + "h " + m.ToString() + "m " + s.ToString() + "s";
        if (m > 0)
            return m.ToString() + "m " + s.ToString() + "s";
        return s.ToString() + "s";
    }

    /// <summary>
    /// Fetched from T.t on first use and fetched again while it is still empty.
    /// </summary>
    private static string money_k;
    /// <summary>
    /// Values of 100000 or more are divided by 10000 and truncated: 123456 gives "12" plus the
    /// suffix, while 99999 is shown in full.
    /// </summary>
    public static string GetMoneyStr(int num)
    {
        if (string.IsNullOrEmpty(money_k))
        {
            money_k = T.t("money_k");
        }

        if (num >= 100000)
        {
            return (num / 10000).ToString() + money_k;
        }
        return num.ToString();
    }

    /// <summary>
    /// Boundaries are inclusive. Up to 60 seconds shows 1 minute, 3600 shows 60 minutes, 86400
    /// shows 24 hours and anything longer shows whole days.
    /// </summary>
    public static string GetOnlineStateTimeStr(int totalSecond)
    {
        if(totalSecond <= 60)
        {
            return string.Format(T.t("offline_minute"), 1);
        }
        if(totalSecond <= 3600)
        {
            return string.Format(T.t("offline_minute"), totalSecond / 60);
        }
        if (totalSecond <= 3600 * 24)
        {
            return string.Format(T.t("offline_hour"), totalSecond / 3600);
        }
        return string.Format(T.t("offline_day"), totalSecond / (3600 * 24));
    }

    /// <summary>
    /// Inserts a comma every three digits counting from the right. Working right to left keeps the
    /// earlier insert positions valid: for 1234567, the commas go in at index 4 and then index 1,
    /// giving "1,234,567".
    /// </summary>
    public static string NumToStr(long num)
    {
        var str = num.ToString();
        var length = str.Length;
        for (int i = length - 1; i > 0; i--)
        {
            if ((length - i) % 3 == 0)
            {
                str = str.Insert(i, ",");
            }
        }
        return str;
    }
}
