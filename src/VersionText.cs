/*
 * Shows the app version, prefixed with "v", on the required UILabel during Awake.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class VersionText : MonoBehaviour
{
	// Unity Messages
	void Awake () {
		UILabel lpLabel	= gameObject.GetComponent<UILabel>();
		if (lpLabel) {
			lpLabel.text	= "v" + Application.version;
		}
	}
}
