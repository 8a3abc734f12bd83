/// <summary>
/// Thirteen categories numbered 0 to 12, ENEMY_KILL first and DEATH last.
/// </summary>
public enum AnalysisType
{
    ENEMY_KILL,
    RIPOSTE,
    MAX_COMBO,
    SKILL_USE,
    TALENT,
    CLIENT_RUNNING,
    MAP_ENTER,
    ENCHANCE,
    BREAK,
    ITEM,
    EVENT,
    INTERACTIVE,
    DEATH,
}
