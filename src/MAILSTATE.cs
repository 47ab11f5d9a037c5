/// <summary>
/// State of a mail or notice: unread and read come from the server's READ flag, RECEIVE once its
/// attachment has been taken.
/// </summary>
public enum MAILSTATE
{
	NONE,
	UNREAD,
	READ,
	RECEIVE,
};
