/// <summary>
/// Seven serializable kinds, Sound through ScreenBlur, numbered 0 to 6; Unity stores the number, so
/// reordering changes saved values.
/// </summary>
[System.Serializable]
public enum ActionTostType
{
    Sound,
    Bullet,
    Effect,
    FrameData,
    Summon,
    Shake,
    ScreenBlur,
}
