/// <summary>
/// The states that a Place record's m_eState can take.
/// </summary>
public enum EPlaceState
{
	NEED_BUY,
	READY,
	TOWER,
	ATTACKED,
	CRUSH
}
