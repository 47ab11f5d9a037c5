/*
 * Holds the player's login ID, ID source, nickname and email. It starts from the "0" null ID, the
 * GOOGLE source and "NoName". The OnSuccess methods overwrite all four fields after a GPSManager
 * or Kakao login, and SocialFormID prefixes the ID with a letter for its source.
 */
using SharpBag;
using UnityEngine;

public class PlayerLogIn
{
    // Public, Protected
    public PlayerLogIn() { }

    public PlayerLogIn( string strIDParam, IDSOURCE eIDSrcParam = IDSOURCE.GOOGLE, string strNickParam = "NoName", string strEMailParam = "" )
    {
        m_strLoginID = strIDParam;
        m_eIDSource = eIDSrcParam;
        m_strNick = strNickParam;
        m_strEMail = strEMailParam;
    }
    public enum IDSOURCE
    {
        NONE = 0,
        GOOGLE,
        FACEBOOK,
        KAKAO,

        /// <summary>
        /// DEFAULT is an alias sharing GOOGLE's value 1, not a fifth source.
        /// </summary>
        DEFAULT = GOOGLE
    }

    // Properties
    static private string s_strNullLoginID      = "0";
    static public  string strNullLoginID        { get { return s_strNullLoginID; } }
    public string       strLoginID              { get { return m_strLoginID; } }
    public IDSOURCE     eIDSource               { get { return m_eIDSource; } }
    public string       strNick                 { get { return m_strNick; } }
    public string       strEMail                { get { return m_strEMail; } }
    /// <summary>
    /// Indexes the prefix array by the enum value: NONE gives "_", GOOGLE "G", FACEBOOK "F" and
    /// KAKAO "K". For example, KAKAO with ID "123" yields "K123". Any value above 3 is outside the
    /// array.
    /// </summary>
    public string SocialFormID()
    {
        string[] pszIDHead = {"_", "G", "F", "K"};
        return pszIDHead[(int)eIDSource] + strLoginID;
    }
    public void OnSuccessGPSLogIn()
    {
        m_strLoginID    = GPSManager.Instance.GetUserID();
        m_eIDSource     = IDSOURCE.GOOGLE;
        m_strNick       = GPSManager.Instance.GetUserNick();
        m_strEMail      = GPSManager.Instance.GetUserEMail();
    }
    public void OnSuccessKakaoLogIn( int iKakaoUID, string strNick )
    {
        m_strLoginID    = iKakaoUID.ToString();
        m_eIDSource     = IDSOURCE.KAKAO;
        m_strNick       = strNick;
        // Kakao login supplies no email, so an address from an earlier login is cleared.
        m_strEMail      = string.Empty;
    }

    // Members
    private string m_strLoginID = s_strNullLoginID;
    private IDSOURCE m_eIDSource = IDSOURCE.GOOGLE;
    private string m_strNick = "NoName";
    private string m_strEMail = string.Empty;
}
