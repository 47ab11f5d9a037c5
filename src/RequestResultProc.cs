/// <summary>
/// Optional reply reader of WebServerManager's request coroutines: turns the command and the
/// reply text into the result handed to the caller.
/// </summary>
public delegate WEBRESULT RequestResultProc(string strCmd, string strWWWText);
