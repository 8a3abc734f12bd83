/// <summary>
/// Character offsets that BloodUI adds to each character of a popup string; miss instead replaces
/// the whole string.
/// </summary>
public class BloodFontType
{
	public const char normal_hurt = '\0';

	public const char crit_hurt = '\n';

	public const char add_hp = '\u0014';

	public const char add_hp_big = '\u001e';

	public const char player_hurt = '(';

	public const char player_hurt_big = '2';

	public const char buff_hurt = '<';

	public const char buff_hurt_big = 'F';

	public const char miss = '/';
}
