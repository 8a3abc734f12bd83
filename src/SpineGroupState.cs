/// <summary>
/// Twelve states, IDLE at 0 to END3 at 11, numbered by declared order, not by name.
/// </summary>
public enum SpineGroupState {
	IDLE,
	ACTIVE,
	ACTIVE2,
	ACTIVE3,
	END,
	ACTIVE_LOOP,
	ACTIVE_LOOP2,
	ACTIVE_LOOP3,
	IDLE2,
	IDLE3,
	END2,
	END3
}
