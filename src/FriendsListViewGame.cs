/// <summary>
/// Friend list view with the same RunList: it hides the list, posts a loading message, and sends no
/// request.
/// </summary>
public class FriendsListViewGame : FriendsListView
{
    public override void RunList()
    {
		if (m_lpControlData == null)
			return;

		if (m_lpControlData.lpListParent)
		{
			m_lpControlData.lpListParent.SetActive(false);
		}

		mNortifyTarget.SendMessage("MsgChangeMessage", "목록을 받아오고 있습니다.\n잠시만 기다려 주십시요.");
    }
}
