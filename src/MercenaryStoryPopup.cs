/*
 * Shows one story panel picked from GameManager.GETPETSTATE and closes on click once 3 s have
 * passed. FREE_PET also grants the pet on start and replays the fade on close, and closing resets
 * GETPETSTATE to NONE.
 */
using UnityEngine;

public class MercenaryStoryPopup : MonoBehaviour 
{
	public enum MERCENARY_STORY
	{
		NONE,
		FREE_PET,
		BUY_PET_1,
		BUY_PET_2,
		BUY_PET_3,
		BUY_PET_4,
		BUY_PET_5,
		BUY_PET_6,
		BUY_PET_7,
		BUY_PET_8,
		BUY_PET_9,
	}
	public MERCENARY_STORY MercenaryStory = MERCENARY_STORY.NONE;
	public GameObject[] Story = new GameObject[5];
	public bool isClick;
	public float dTime;

	// Use this for initialization
	void Start () 
	{
		MercenaryStory = (MERCENARY_STORY)GameManager.GETPETSTATE;
		SetInfo ();

		if (MercenaryStory == MERCENARY_STORY.FREE_PET)
			InGameScene.Instance.GetFreePet ();

		this.gameObject.transform.localPosition = new Vector3 (0, 0, -300f);
		UIEventListener.Get (this.gameObject).onClick = StoryClick;
	}

	void Update()
	{
		if(!isClick)
		{
			dTime += Time.deltaTime;
			// Clicks before this point are ignored by StoryClick.
			if(dTime >= 3f)
				isClick = true;
		}
	}

	public void SetInfo()
	{
		// Panels are indexed by enum value minus one, so FREE_PET (1) shows Story[0] and BUY_PET_1
		// (2) shows Story[1].
		Story[(int)MercenaryStory - 1].SetActive(true);
	}

	public void StoryClick(GameObject obj)
	{
		if(isClick)
		{
			if (MercenaryStory == MERCENARY_STORY.FREE_PET)
				InGameScene.Instance.ReFadePlay ();
			GameManager.GETPETSTATE = GameManager.GetPetType.NONE;
			PopupControl.Instance.PopupDestroy();
		}
	}
}
