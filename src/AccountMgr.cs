using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// 账号与实名认证(防沉迷). Everything stays on this machine in PlayerPrefs: signing up keeps the
/// account name and a token made from it, and real-name verification keeps whether it passed and
/// whether the player is a minor. Nothing is sent anywhere.
/// </summary>
public class AccountMgr : Singleton<AccountMgr>
{
    /// <summary>
    /// Off, so the title screen starts and opens the saves without sign-up or real-name panels.
    /// </summary>
    public const bool REAL_NAME_ON = false;

    const string KEY_ACCOUNT = "account_name";
    const string KEY_TOKEN = "account_token";
    const string KEY_REALNAME = "account_realname";
    const string KEY_MINOR = "account_minor";

    public string lastLoginToken;
    public bool curRealnemState;
    public bool isMinor;

    public AccountMgr()
    {
        lastLoginToken = PlayerPrefs.GetString(KEY_TOKEN, string.Empty);
        curRealnemState = PlayerPrefs.GetInt(KEY_REALNAME, 0) == 1;
        isMinor = PlayerPrefs.GetInt(KEY_MINOR, 0) == 1;
    }

    /// <summary>
    /// 4 to 20 ASCII letters or digits.
    /// </summary>
    public static bool ValidateAccount(string account)
    {
        return IsLettersAndDigits(account, 4, 20);
    }

    /// <summary>
    /// 6 to 20 ASCII letters or digits.
    /// </summary>
    public static bool ValidatePassword(string pwd)
    {
        return IsLettersAndDigits(pwd, 6, 20);
    }

    static bool IsLettersAndDigits(string s, int minLen, int maxLen)
    {
        if (s == null || s.Length < minLen || s.Length > maxLen)
            return false;
        for (int i = 0; i < s.Length; i++)
        {
            char c = s[i];
            if (!((c >= '0' && c <= '9') || (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z')))
                return false;
        }
        return true;
    }

    static readonly int[] ID_WEIGHTS = { 7, 9, 10, 5, 8, 4, 2, 1, 6, 3, 7, 9, 10, 5, 8, 4, 2 };
    const string ID_CHECK_CODES = "10X98765432";

    /// <summary>
    /// An 18 character resident ID: 17 digits, then the ISO 7064 MOD 11-2 check character (a
    /// digit or X), with a real birth date yyyyMMdd at characters 7 to 14 that is not in the
    /// future. isMinor is whether the holder is under 18 today.
    /// </summary>
    public static bool ValidateIDAndCheckIfMinor(string id, out bool isMinor)
    {
        isMinor = false;
        if (id == null || id.Length != 18)
            return false;
        int sum = 0;
        for (int i = 0; i < 17; i++)
        {
            char c = id[i];
            if (c < '0' || c > '9')
                return false;
            sum += (c - '0') * ID_WEIGHTS[i];
        }
        if (char.ToUpperInvariant(id[17]) != ID_CHECK_CODES[sum % 11])
            return false;
        DateTime birth;
        if (!DateTime.TryParseExact(id.Substring(6, 8), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out birth))
            return false;
        DateTime today = DateTime.Now.Date;
        if (birth > today)
            return false;
        isMinor = birth.AddYears(18) > today;
        return true;
    }

    /// <summary>
    /// Minors may not play from 22:00 to 8:00.
    /// </summary>
    public bool IsWeekendNightTime()
    {
        int hour = DateTime.Now.Hour;
        return hour >= 22 || hour < 8;
    }

    /// <summary>
    /// Records a passed verification; the result is kept for later starts.
    /// </summary>
    public void realnameAccess(bool minor)
    {
        curRealnemState = true;
        isMinor = minor;
        PlayerPrefs.SetInt(KEY_REALNAME, 1);
        PlayerPrefs.SetInt(KEY_MINOR, minor ? 1 : 0);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Signs up on this machine: the name is kept and the token is a hash of name and password.
    /// </summary>
    public void userLogin(string account, string pwd)
    {
        byte[] hash = System.Security.Cryptography.SHA256.HashData(System.Text.Encoding.UTF8.GetBytes(account + ":" + pwd));
        lastLoginToken = Convert.ToHexString(hash);
        PlayerPrefs.SetString(KEY_ACCOUNT, account);
        PlayerPrefs.SetString(KEY_TOKEN, lastLoginToken);
        PlayerPrefs.Save();
    }
}
