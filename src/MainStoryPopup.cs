/*
 * Plays a story cut-scene by switching the Story objects on and off, one step per click or
 * automatically. isCheck gates each step: StoryPlay clears it, Update counts dTime down and sets
 * it again, then counts AutoNextTime down and calls StoryNextClick itself at zero. Step 9 leaves
 * the popup, moving into the game from the title scene or destroying the popup elsewhere, which
 * Exit also does at any time.
 */
using System.Collections;
using UnityEngine;

public class MainStoryPopup : MonoBehaviour 
{
	public GameObject StoryBtn;
	public GameObject ExitBtn;
	public int index = 0;
	public GameObject[] Story = new GameObject[9];
	public bool isCheck = true;
	public float dTime = 1.5f;
	public float AutoNextTime = 2f;

	// Use this for initialization
	void Start () 
	{
		UIEventListener.Get(StoryBtn).onClick = StoryNextClick;
		UIEventListener.Get(ExitBtn).onClick = ExitClick;
		StartCoroutine (StoryPlay ());
	}

	void Update()
	{
		// For a normal step a click is ignored for 1.5 s, then auto-advance comes 2 s later, so
		// with no input the frames change every 3.5 s; step 7 uses 2 s and 3 s.
		if (isCheck == false) 
		{
			dTime -= Time.deltaTime;
			if(dTime <= 0)
			{
				dTime = 1.5f;
				isCheck = true;
			}
		}
		else
		{
			AutoNextTime -= Time.deltaTime;
			if(AutoNextTime <= 0)
			{
				AutoNextTime = 2f;
				StoryNextClick(null);
			}
		}
	}

	void StoryNextClick(GameObject obj)
	{
		// 効果音実行
		SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
		StartCoroutine (StoryPlay ());
	}

	IEnumerator StoryPlay()
	{
		// Clicks made while isCheck is false do nothing, and index moves only when a step actually
		// runs.
		if (isCheck) 
		{
			isCheck = false;
			AutoNextTime = 3f;
			switch(index)
			{
			case 0:
				dTime = 1.5f;
				AutoNextTime = 2f;
				Story[0].SetActive(true);
				break;
			case 1:
				dTime = 1.5f;
				AutoNextTime = 2f;
				Story[1].SetActive(true);
				break;
			case 2:
				dTime = 1.5f;
				AutoNextTime = 2f;
				Story[0].SetActive(false);
				Story[1].SetActive(false);
				Story[2].SetActive(true);
				// isCheck is already false during this 0.2 s wait, so no other step can start
				// before index is incremented.
				yield return new WaitForSeconds(0.2f);
				iTween.ShakePosition(Story[2], new Vector3(0.25f, 0.25f,0f),0.5f);
				break;
			case 3:
				dTime = 1.5f;
				AutoNextTime = 2f;
				Story[2].SetActive(false);
				Story[3].SetActive(true);
				break;
			case 4:
				dTime = 1.5f;
				AutoNextTime = 2f;
				Story[4].SetActive(true);
				break;
			case 5:
				dTime = 1.5f;
				AutoNextTime = 2f;
				Story[3].SetActive(false);
				Story[4].SetActive(false);
				Story[5].SetActive(true);
				break;
			case 6:
				dTime = 1.5f;
				AutoNextTime = 2f;
				Story[5].SetActive(false);
				Story[6].SetActive(true);
				break;
			case 7:
				dTime = 2f;
				AutoNextTime = 3f;
				Story[6].SetActive(false);
				Story[7].SetActive(true);
				break;
			case 8:
				dTime = 1.5f;
				AutoNextTime = 2f;
				Story[7].SetActive(false);
				Story[8].SetActive(true);
				yield return new WaitForSeconds(0.2f);
				iTween.ShakePosition(Story[8], new Vector3(0.05f, 0.25f,0f),0.25f);
				break;
			case 9:
				if(GameManager.mainScene == MainScene.Title)
				{
					MenuControl.Instance.InGameMove();
				}
				else PopupControl.Instance.PopupDestroy ();
				break;
			}

			index ++;
		}
	}

	void ExitClick(GameObject obj)
	{
		if(GameManager.mainScene == MainScene.Title)
		{
			MenuControl.Instance.InGameMove();
		}
		else PopupControl.Instance.PopupDestroy ();
	}
}
