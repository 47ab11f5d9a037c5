/// <summary>
/// State of a mail or notice: unread and read come from the server's READ flag. READ 1 is set when
/// the attachment is taken (M2, the "MailRead" request), so RECEIVE is the same state as READ.
/// </summary>
public enum MAILSTATE
{
	NONE,
	UNREAD,
	READ,
	RECEIVE = READ,
};
