using UnityEngine;

// 로비/인트로의 VR 모드 시선 커서
public class OutGameCursor : MonoBehaviour
{
	Transform spriteTr;

	Transform SpriteTr
	{
		get
		{
			if (null == spriteTr)
				spriteTr = transform.FindChild("Sprite");
			return spriteTr;
		}
	}

	// VR 모드일 때만 커서를 보이고, 화면 반쪽(한쪽 눈) 비율에 맞춘다
	public void SetCameraMode()
	{
		bool bVR = Singleton<StaticObject>.Instance.cameraMode == StaticObject.CAMERA_MODE.MODE_VR;
		SpriteTr.gameObject.SetActive(bVR);
		transform.localScale = bVR ? new Vector3(0.5f, 1f, 1f) : Vector3.one;
	}

	// xRatio : 화면 너비에 대한 커서의 가로 위치 (0.25 = 왼쪽 눈 화면의 가운데)
	public void SetCursorCenter(float xRatio)
	{
		SpriteTr.localPosition = new Vector3((xRatio - 0.5f) * Screen.width, 0f, SpriteTr.localPosition.z);
	}
}
