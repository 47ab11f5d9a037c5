using UnityEngine;

public class UICameraSelfInit : MonoBehaviour
{
	void Start()
	{
		Camera lpCam = gameObject.GetComponent<Camera>();

		if( lpCam )
		{
			// 해상도를 1280x720 로 하고 픽셀퍼펙트 모드를 적용.
			lpCam.orthographicSize = (( Screen.height * 1280 ) / 720.0f ) / ( Screen.width );
		}
	}
}
