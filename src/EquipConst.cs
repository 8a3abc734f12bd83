internal static class EquipConst
{
	/// <summary>
	/// Length of EquipSlotType and EquipSlotSprite, indexed by slot.
	/// </summary>
	public const int SLOT_COUNT = 7;

	/// <summary>
	/// The first two slots both hold weapons (EquipSlotType 1), so any slot index up to
	/// SLOT_WEAPON2 is a hand weapon slot.
	/// </summary>
	public const int SLOT_WEAPON1 = 0;
	public const int SLOT_WEAPON2 = 1;

	/// <summary>
	/// Slot type per slot index, where both weapon slots share type 1.
	/// </summary>
	public static int[] EquipSlotType = new int[] { 1, 1, 2, 3, 4, 5, 6 };

	public static string[] EquipSlotSprite = new string[]
	{
		"ui/atlas/equip/part_weapon.png",
		"ui/atlas/equip/part_weapon.png",
		"ui/atlas/equip/part_head.png",
		"ui/atlas/equip/part_cloths.png",
		"ui/atlas/equip/part_cloak.png",
		"ui/atlas/equip/part_shoe.png",
		"ui/atlas/equip/part_decorate.png"
	};
}
