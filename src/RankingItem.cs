/*
 * List row view for one RankingData: InitData fills the labels and rank badge and shows the row,
 * or clears the labels and hides the row when given null. Its click handlers forward the row's
 * data by SendMessage to mNortifyTarget.
 */
using UnityEngine;

public class RankingItem : MonoBehaviour {

	[SerializeField] private UILabel m_lpRankText = null;
	[SerializeField] private UILabel m_lpNickText = null;
	[SerializeField] private UILabel m_lpScoreText = null;
	[SerializeField] private UISprite m_lpRankBG = null;
	[SerializeField] private UIOnOff m_lpMyScoreMode = null;

	[SerializeField] private GameObject m_lpInfoBtn = null;
	[SerializeField] private GameObject m_lpReuestFriendBtn = null;
	[SerializeField] protected GameObject m_lpNortifyTarget = null;
	public GameObject mNortifyTarget { get { return m_lpNortifyTarget; } set { m_lpNortifyTarget = value; } }

	private RankingData m_lpData = null;
	public void InitData( RankingData pData )
	{
		this.m_lpData = pData;
		if( this.m_lpData!=null )
		{
			// Ranks above 3 show the number on a plain box. Ranks 1 to 3 hide the number and use a
			// numbered badge sprite instead; for example, rank 2 gives RankNo_02.
			if( this.m_lpData.iRank>3 )
			{
				this.m_lpRankText.text = this.m_lpData.iRank.ToString();
				this.m_lpRankText.gameObject.SetActive( true );
				this.m_lpRankBG.spriteName = "plus_box_icon";
			}
			else
			{
				this.m_lpRankText.gameObject.SetActive( false );
				this.m_lpRankBG.spriteName = string.Format( "RankNo_{0}", this.m_lpData.iRank.ToString( "D2" ) );
			}

			this.m_lpNickText.text = this.m_lpData.StrUserNick;
			this.m_lpScoreText.text = this.m_lpData.iScore.ToString();
			// Highlights the player's own row, but only when the UIOnOff is assigned.
			if( this.m_lpMyScoreMode )
				this.m_lpMyScoreMode.ChangeState( this.m_lpData.bMine );
			this.gameObject.SetActive( true );
		}
		else
		{
			this.m_lpRankText.text = string.Empty;
			this.m_lpNickText.text = string.Empty;
			this.m_lpScoreText.text = string.Empty;
			this.gameObject.SetActive( false );
		}
	}

	private void OnInfoClick( GameObject obj )
	{
		// Does nothing while the row is empty; the target needs a method named MsgInfoView that
		// takes a RankingData.
		if( this.m_lpData==null )
		{
			return;
		}
		if( this.mNortifyTarget )
		{
			this.mNortifyTarget.SendMessage( "MsgInfoView", this.m_lpData );
		}
	}

	private void OnReuestFriendClick( GameObject obj )
	{
		// Does nothing while the row is empty; the target needs a method named MsgRequestFriend
		// that takes a RankingData.
		if( this.m_lpData==null )
		{
			return;
		}
		if( this.mNortifyTarget )
		{
			this.mNortifyTarget.SendMessage( "MsgRequestFriend", this.m_lpData );
		}
	}
}
