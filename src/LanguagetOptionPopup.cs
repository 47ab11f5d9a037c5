/*
 * A popup for choosing the UI language from buttons that each carry a UILanguageName child. Open
 * loads the prefab from Resources only when no instance is held and keeps the result in a static
 * field; Close destroys it and clears the field so the next Open builds a new one. OnResultSave
 * maps a web save result: success logs out and reloads scene 0, and each error code goes to a
 * GameSceneHelper handler or the save-confirm popup.
 */
using UnityEngine;

public class LanguagetOptionPopup : MonoBehaviour
{
	[SerializeField]
	protected GameObject ExitBtn;
	[SerializeField]
	protected GameObject[] m_aLanguageBtn = new GameObject[0];

	protected static LanguagetOptionPopup m_lpInstance = null;

	public static LanguagetOptionPopup Open(GameObject lpParent)
	{
		if (!m_lpInstance)
		{
			GameObject original = Resources.Load("Prefab/PopupPrefab/LanguageOptionPopupObj") as GameObject;
			if ((bool)original)
			{
				// With a parent, NGUITools.AddChild attaches the copy under it; with none, the
				// copy is instantiated at the scene root.
				GameObject gameObject = (!lpParent) ? Object.Instantiate(original) : NGUITools.AddChild(lpParent, original);
				if ((bool)gameObject)
				{
					m_lpInstance = gameObject.GetComponent<LanguagetOptionPopup>();
					// A prefab without this component is destroyed, so null is returned and a
					// later Open tries again.
					if (!m_lpInstance)
					{
						Object.Destroy(gameObject);
					}
				}
			}
		}
		return m_lpInstance;
	}

	public static void Close()
	{
		if ((bool)m_lpInstance)
		{
			Object.Destroy(m_lpInstance.gameObject);
			m_lpInstance = null;
		}
	}

	private void Start()
	{
		for (int i = 0; i < m_aLanguageBtn.Length; i++)
		{
			if ((bool)m_aLanguageBtn[i])
			{
				UIEventListener.Get(m_aLanguageBtn[i]).onClick = OnLanguageClick;
			}
		}
		UIEventListener.Get(ExitBtn).onClick = OnExitClick;
	}

	public void OnLanguageClick(GameObject obj)
	{
		SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
		UILanguageName componentInChildren = obj.GetComponentInChildren<UILanguageName>();
		// Picking the language already in use only plays the sound; otherwise the choice is saved
		// before the language is switched.
		if ((bool)componentInChildren && componentInChildren.eLanguage != LocaleManager.Instance.eCurrentLanguage)
		{
			LocaleManager.SaveLanguageOption(componentInChildren.eLanguage);
			LocaleManager.Instance.ChangeLanguage(componentInChildren.eLanguage, true);
		}
	}

	public void OnExitClick(GameObject obj)
	{
		SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
		Close();
	}

	private static void OnResultSave(WEBRESULT pResult)
	{
		if (pResult.eResult == WEBRESULT.CODE.SUCCESS)
		{
			NetworkManager.Instance.Logout(false);
			Application.LoadLevel(0);
			return;
		}
		// Codes not listed, including any unknown one, fall to the disconnect handler.
		switch (pResult.eResult)
		{
		case WEBRESULT.CODE.DUPLICATE_LOGIN:
		case WEBRESULT.CODE.WRONG_DATA:
		case WEBRESULT.CODE.ALREDY_ANOTHER_DEVICE_SAVE:
			PopupControl.Instance.SystemConfirmPopup();
			SystemConfirmPopup.Instance.ChangeMode(SystemConfirmPopup.MODE.CONFIRMSAVE);
			break;
		case WEBRESULT.CODE.NEED_UPDATE:
			GameSceneHelper.OnNeedUpdate();
			break;
		case WEBRESULT.CODE.BLOCKED_ACCOUNT:
			GameSceneHelper.OnBlockedAccount();
			break;
		case WEBRESULT.CODE.WRONG_ACCOUNT:
		case WEBRESULT.CODE.WRONG_TOKEN:
			GameSceneHelper.OnAccountError();
			break;
		default:
			GameSceneHelper.OnWebDisconnect();
			break;
		}
	}
}
