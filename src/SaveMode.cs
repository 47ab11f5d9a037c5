/// <summary>
/// The FORCE value of a save request (WebServerManager.SaveUserData's iForce): a forced save
/// overwrites the server copy.
/// </summary>
public enum SAVEMODE
{
	NORMAL	= 0,
	FORCE	= 1,
};

/// <summary>
/// Which save list SaveBackupListPopup shows: RECOVER asks the server for G4, BACKUP for G5.
/// </summary>
public enum SAVEFILETYPE
{
	BACKUP,
	RECOVER,
};

/// <summary>
/// The player's answer when the server holds another save; the numbers are the message button ids
/// that BISC.MsgSelectSaveData receives.
/// </summary>
public enum SERVERSAVESELECT
{
	REPLACE		= 0,	// send the device save
	RESERVE		= 1,	// load the server save
	NOTSELECT	= 2,	// quit
};
