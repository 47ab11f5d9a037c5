/// <summary>
/// Which shortcut set a MsgChangeEquip or MsgChangeShortKey message is about.
/// </summary>
public enum SHORTKEY
{
	COSTUME,
	PET,
};
