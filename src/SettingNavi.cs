/// <summary>
/// Eight settings entries numbered 0 to 7, and an index, name and object record.
/// </summary>
public enum SettingNavi
{
    HELP,
    BASE_SETTING,
    HOT_KEY,
    SOUND_VOLUME,
    BACK_LOGIN,
    BACK_VILLAGE,
    QUIT,
    GIVE_UP,
}

public struct settingItemData
{
    public int idx;
    public string name;
    public object data;
}
