/*
 * Clicking this object opens the gifticon shop popup through PopupControl.
 */
using UnityEngine;

public class GifticonShopSc : MonoBehaviour {

	void Start () {
		UIEventListener.Get(gameObject).onClick = BtnClick;
	}
	
	void Update () {
	}

	void BtnClick(GameObject obj)
	{
		PopupControl.Instance.GifticonShopPopup();
	}
}
