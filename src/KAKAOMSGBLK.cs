/// <summary>
/// Kakao message setting, the DENY value of a KH request and reply. NONE asks for the current
/// setting; a reply of BLOCK means the player refuses messages.
/// </summary>
public enum KAKAOMSGBLK
{
	NONE	= 0,
	BLOCK	= 1,
};
