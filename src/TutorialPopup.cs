/*
 * Pages through tutorial images with left and right buttons, choosing the atlas and sprite for the
 * current page and updating the page label and subtitles. Exiting marks the tutorial as seen in
 * UserData and closes the popup through PopupControl.
 */
using UnityEngine;

public class TutorialPopup : MonoBehaviour
{
	public UIAtlas TutorialAtlas01;
	public UIAtlas TutorialAtlas02;
	public UIAtlas TutorialAtlas03;
	public UIAtlas TutorialAtlas04;
	public UIAtlas TutorialAtlas05;

	public UISprite Image;
	public GameObject ExitBtn;
	public GameObject LeftBtn;
	public GameObject RightBtn;
	public UILabel PageLabel;

	[SerializeField] private SubtitleControl m_lpSubtitle ;
	[SerializeField] private int m_iLastPage = 5 ;
	private int index = 0;

	private void Start()
	{
		UIEventListener.Get (ExitBtn).onClick = ExitBtnClick;
		UIEventListener.Get (LeftBtn).onClick = LeftBtnClick;
		UIEventListener.Get (RightBtn).onClick = RightBtnClick;
		if( m_lpSubtitle ) m_lpSubtitle.CheckLanguage() ;

		SetInfo ();
	}

	private void SetInfo()
	{
		// Two pages share each atlas, except index 8. Example: index 3 uses TutorialAtlas02 and
		// sprite tutorial_04. Indices past 8 keep the previous atlas.
		switch (index) {
		case 0:
		case 1:
			Image.atlas = TutorialAtlas01;
			break;
		case 2:
		case 3:
			Image.atlas = TutorialAtlas02;
			break;
		case 4:
		case 5:
			Image.atlas = TutorialAtlas03;
			break;
		case 6:
		case 7:
			Image.atlas = TutorialAtlas04;
			break;
		case 8:
			Image.atlas = TutorialAtlas05;
			break;
		}

		int pageIndex = index + 1 ;
		if( m_lpSubtitle ) m_lpSubtitle.ChangePage( pageIndex ) ;

		Image.spriteName = "tutorial_0" + pageIndex;

		PageLabel.text = string.Format ("{0}/{1}", pageIndex, m_iLastPage );
	}

	private void ExitBtnClick(GameObject obj)
	{
		if (UserData.GameData.Tutorial == false) {
			UserData.GameData.Tutorial = true;

			PopupControl.Instance.PopupDestroy ();
		} else {
			PopupControl.Instance.PopupDestroy ();
		}
	}

	private void LeftBtnClick(GameObject obj)
	{
		if (index > 0) {
			index--;
		}
		SetInfo ();
	}

	private void RightBtnClick(GameObject obj)
	{
		// The index stops at m_iLastPage - 1, so with the default of 5 the last page is index 4,
		// labelled 5/5.
		if (index < m_iLastPage-1) {
			index++;
		}
		SetInfo ();
	}
}
