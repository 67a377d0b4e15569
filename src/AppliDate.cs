/*
 * Keeps the install date and the previous launch date in PlayerPrefs and reports how many whole
 * days have passed since each. The static constructor loads both values on first use, writing
 * today for any missing key and flagging the first startup when the install key was absent. Dates
 * are stored as their date part only, and the getters also drop the time of day.
 */
using UnityEngine;
using System;

public class AppliDate
{

    public static DateTime NowDate
    {
        get
        {
            return DateTime.Now;
        }
    }
    static DateTime beforedate;
    public static DateTime BeforeDate
    {
        get
        {
            return beforedate.Date;
        }
        set
        {
            beforedate = value;
            // Only the date part is stored, as a ToBinary long written as a decimal string; the
            // static constructor parses it back.
            PlayerPrefs.SetString("前回起動した日", beforedate.Date.ToBinary().ToString());
        }
    }
    static DateTime installdate;

    public static DateTime InstallDate
    {
        get
        {
            return installdate.Date;
        }
        private set
        {
            installdate = value;
            PlayerPrefs.SetString("インストした日", installdate.Date.ToBinary().ToString());
        }
    }

    public static bool IsFirstStartup
    {
        get;
        private set;
    }

    //インストールしてから何日経過しているのかを返す
    public static int CourseInstDays()
    {
        // NowDate keeps the time of day while InstallDate is midnight, and TimeSpan.Days
        // truncates. An install on the 1st checked on the 4th at 15:00 gives 3.
        return NowDate.CourseDays(InstallDate);
    }

    //前回起動してから何日経過しているのかを返す
    public static int CourseBeforeDays()
    {
        return NowDate.CourseDays(BeforeDate);
    }

    /// <summary>
    /// An existing previous-launch key is only read back here, so the stored date changes only when
    /// a caller assigns BeforeDate.
    /// </summary>
    static AppliDate()
    {
        if (!PlayerPrefs.HasKey("前回起動した日"))
        {
            BeforeDate = DateTime.Now;
        }
        else
        {
            long temp = 0;
            // A failed parse leaves temp at 0, which FromBinary turns into DateTime.MinValue.
            long.TryParse(PlayerPrefs.GetString("前回起動した日"), out temp);
            beforedate = DateTime.FromBinary(temp);
        }

        if (!PlayerPrefs.HasKey("インストした日"))
        {
            IsFirstStartup = true;
            InstallDate = DateTime.Now;
        }
        else
        {
            IsFirstStartup = false;
            long temp = 0;
            long.TryParse(PlayerPrefs.GetString("インストした日"), out temp);
            installdate = DateTime.FromBinary(temp);
        }
    }

    public static void Debug_NextDay()
    {
    }
}


public static class DateExtention
{
    public static int CourseDays( this DateTime self, DateTime sub )
    {
        TimeSpan span = self - sub;
        // Partial days are dropped, and the result is negative when sub is later than self.
        return span.Days;
    }
}
