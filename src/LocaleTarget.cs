/*
 * While enabled, this registers its GameObject with the locale manager and unregisters it when
 * disabled, but only if a manager exists. On a table load it rebroadcasts MsgChangeLanguage to
 * itself and its children.
 */
using UnityEngine;

public class LocaleTarget : MonoBehaviour
{
	void OnEnable()
	{
		// 매니저에 등록한다.
		LocaleManager.Instance.AddNotifyTarget(gameObject);
	}

	void OnDisable()
	{
		// 매니저가 아직 살아 있을때만.
		if (LocaleManager.CheckInstance() == true)
		{
			// 매니저에 해제한다.
			LocaleManager.Instance.RemoveNotifyTarget(gameObject);
		}
	}

	protected virtual void MsgTextTableLoaded()
	{
		gameObject.BroadcastMessage("MsgChangeLanguage", SendMessageOptions.DontRequireReceiver);
	}
}
