/*
 * Shows a credits popup whose only action is the exit button, which plays the button sound and
 * destroys the popup through PopupControl.
 */
using UnityEngine;

public class CreditPopup : MonoBehaviour {
	
	private static CreditPopup _Instance;
	public static CreditPopup Instance
	{ get 
		{
			if(_Instance == null)
				_Instance = FindObjectOfType(typeof(CreditPopup)) as CreditPopup;
			return _Instance;
		}
	}
	
	public GameObject ExitBtn = null;
	
	
	#region public method
	void Start()
	{
		UIEventListener.Get(this.ExitBtn).onClick = ExitClick;
	}
	void OnClose()
	{
		if(_Instance == this)
		{
			_Instance = null;
		}
	}
	
	void MsgClose()
	{
		this.OnClose();
	}
	#endregion

	public void ExitClick(GameObject obj)
	{
		SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
		
		PopupControl.Instance.PopupDestroy();
	}
}
