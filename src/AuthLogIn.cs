/*
 * Runs app sign-in at startup. Awake hides the login panel, asks IntroManager to check the server,
 * and makes sure a FacebookController is attached. Init starts Google Play Games sign-in, and its
 * callback reads the auth type saved in PlayerPrefs to resume a Guest, Facebook or Google session,
 * or to show the panel so the user can choose. A sign-in that completes passes through
 * ClientStart, which hides the panel, tells IntroManager and saves the type. A failed Google
 * sign-in is retried every 3 seconds, and VR camera mode splits the UI across two half-width
 * cameras.
 */
using UnityEngine;

/// <summary>
/// 클라이언트 - 로그인
/// <pre>
/// - 게스트,페이스북,구글 로그인 모듈 클래스
/// - VR 모드에서의 카메라 추가 및 UI 셋팅
/// </pre>
/// </summary>
public class AuthLogIn : MonoBehaviour
{
	/// <summary>
	/// 각 인증 타입의 세부 구분
	/// </summary>
	public enum USER_TYPE
	{
		/// <summary>
		/// NONE is the value read back when nothing was saved; the sign-in callback shows the login
		/// panel for it.
		/// </summary>
		NONE,

		GUEST,
		FACEBOOK,
		TWITTER,
		KAKO,
		GOOGLE,
		SAMSUNGTV,

		/// <summary>
		/// These values are stored as ints in PlayerPrefs, so reordering members would change what
		/// saved values mean on the next launch.
		/// </summary>
		ETC = 99
	}
	
	UILabel m_infoLabel;

	/// <summary>
	/// 로그인 UI
	/// </summary>
	public GameObject panel;
	public GameObject goGuest;
	public GameObject goGoogle;
	public GameObject goFacebook;

	private IntroManager introMgr;
	FacebookController FBcontroller;

	/// <summary>
	/// The type is stored as an int and the user ID as a string; LoginCallBackGPGService reads both
	/// on the next launch to resume a session.
	/// </summary>
	private string UserTypeKey = "UserAuthType";
	private string UserIDKey = "UserAuthID";

	void Awake ()
	{
		panel.SetActive(false);

		// Looked up by scene object name, so renaming that object breaks Awake.
		introMgr = GameObject.Find("1-UI Root (2D)").GetComponent<IntroManager>();
		introMgr.ServerStatusCheck ();

		// Reuse an attached FacebookController or add one, so FacebookSignIn always has one to
		// call.
		FBcontroller = GetComponent<FacebookController>();
		if (null == FBcontroller)
		{
			FBcontroller = gameObject.AddComponent<FacebookController>();
		}
	}

	/// <summary>
	/// 디바이스 설치 후 처음 작동하는 로직
	/// </summary>
	public void Init()
	{
		USER_TYPE ut = (USER_TYPE)PlayerPrefs.GetInt(UserTypeKey, (int)USER_TYPE.NONE);

		goGuest.SetActive(false);
		goGoogle.SetActive(true);
		goFacebook.SetActive(true);

		// The panel stays hidden here; LoginCallBackGPGService decides later whether to show it.
		GoogleAutoSignIn();
	}

	void OnDestroy ()
	{
	}
	
	public void ClientStart(USER_TYPE ut)
	{
		// 로그인 UI 처리
		panel.SetActive(false);
		GameObject.Find("1-UI Root (2D)").GetComponent<IntroManager>().UserSignInSuc(ut);;

		// Saved last so the next launch's sign-in callback can skip the panel for this type.
		PlayerPrefs.SetInt(UserTypeKey, (int)ut);
	}


	// Google SignIn
	public void GoogleAutoSignIn () 
	{
		Singleton<GpgManager>.Instance.InitializeGPGService();
		panel.SetActive(false);
		// Invoke takes the method name as a string, so renaming GoogleSignInNext breaks this call
		// without a compile error.
		Invoke("GoogleSignInNext", 0.3f);
	}

   public void GoogleSignIn()
   {
			ClientStart(USER_TYPE.GOOGLE);

			// Social.localUser.id is only meaningful after the Google Play Games login has
			// succeeded.
			Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserID = UnityEngine.Social.localUser.id;

			PlayerPrefs.SetString(UserIDKey, UnityEngine.Social.localUser.id);
   }

	void GoogleSignInNext()
	{
		Singleton<GpgManager>.Instance.LoginGPGService(LoginCallBackGPGService);
	}


	//	로그인 성공 시 처리
	public void LoginCallBackGPGService(bool result)
	{
		Singleton<GpgManager>.Instance.bLogin = result;
		if(result == true)														// 로그인 성공 후 터치 가능하도록 하는 로직
		{
			if( null == m_infoLabel)
			{
				m_infoLabel = GameObject.Find("GameInfoText").GetComponent<UILabel>();
			}
			m_infoLabel.text += " Google signin succeeded\n";

			// GetInt with no default returns 0 when the key is missing, which maps to NONE, so a
			// first launch shows the panel.
			USER_TYPE ut = (USER_TYPE)PlayerPrefs.GetInt(UserTypeKey);
			switch (ut)
			{
				case USER_TYPE.NONE:
				panel.SetActive(true);
				break;

				case USER_TYPE.GUEST:
				ClientStart(USER_TYPE.GUEST);
				break;

				case USER_TYPE.FACEBOOK:
					string p = PlayerPrefs.GetString(UserIDKey);
					// A saved ID resumes the Facebook session after a 0.3 second delay; without
					// one the user chooses again from the panel.
					if(p.Length > 0)
					{
						Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserID = p;
						Invoke("FacebookSignIn", 0.3f);
					}
					else
						panel.SetActive(true);
				break;

				case USER_TYPE.TWITTER:
				break;

				case USER_TYPE.KAKO:
				break;

				case USER_TYPE.GOOGLE:
					string g = PlayerPrefs.GetString(UserIDKey);
					if(g.Length > 0)
					{
						Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserID = g;
						ClientStart(USER_TYPE.GOOGLE);
					}
					else
						panel.SetActive(true);
				break;

				case USER_TYPE.SAMSUNGTV:
				panel.SetActive(true);
				break;

				case USER_TYPE.ETC:
				break;
			}

			// The VR layout is applied only after a successful sign-in, whichever branch the
			// switch took.
			Singleton<StaticObject>.Instance.GetCameraMode();
			if (Singleton<StaticObject>.Instance.cameraMode == StaticObject.CAMERA_MODE.MODE_VR)
			{
				SetVRCamera();
			}

		}
		else
		{
			if( null == m_infoLabel)
			{
				m_infoLabel = GameObject.Find("GameInfoText").GetComponent<UILabel>();
			}
			m_infoLabel.text += " Google signin failed..\n";
			// Each failure schedules GoogleAutoSignIn again, which re-initialises the service and
			// logs in again, with no limit on the number of tries.
			Invoke("GoogleAutoSignIn", 3.0f);
		}
	}

	// FB
	public void FacebookSignIn ()
	{
		FBcontroller.Init(OnInit);
	}

	public void GuestSignIn()
	{
		ClientStart(USER_TYPE.GUEST);
	}

	#region Facebook
	void OnInit(SNSResult result)
	{
		if (result.code != 0)
		{
			Debug.LogError("OnInit Fail");
			panel.SetActive(true);
		}
		else
		{
			// An existing Facebook session takes its ID from the "id" field of the result JSON;
			// otherwise Login runs and OnLogin finishes the same steps.
			if (FBcontroller.isLoggedIn)
			{
				var r = LitJson.JsonMapper.ToObject(result.Text);

				Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserID = JsonUtil.GetSafeString(r,	"id");

				ClientStart(USER_TYPE.FACEBOOK);
				
				// The ID is saved so the FACEBOOK case in LoginCallBackGPGService can resume on
				// the next launch.
				PlayerPrefs.SetString(UserIDKey,  Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserID);
			}
			else
			{
				FBcontroller.Login(OnLogin);
			}
		}
	}

	void OnLogin(SNSResult result)
	{
		if (result.code != 0)
		{
			Debug.LogError("OnLoginDone Fail");
			panel.SetActive(true);
		}
		else
		{
			var r = LitJson.JsonMapper.ToObject(result.Text);

			Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserID = JsonUtil.GetSafeString(r,	"id");

			ClientStart(USER_TYPE.FACEBOOK);
				
			PlayerPrefs.SetString(UserIDKey,  Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserID);
		}
	}
	#endregion
	
	void SetVRCamera()
	{
		// Halving the x scale squeezes the panel into one half of the screen. The original camera
		// draws x 0–0.5 and the clone draws 0.5–1 with the same culling mask, so both halves show
		// the same UI.
		panel.transform.localScale = new Vector3(0.5f, 1f, 1f);

		GameObject m = GameObject.Find("MessageBoxUI");
		m.GetComponent<MessageBoxUI>().m_MessageboxUIRoot.transform.localScale = new Vector3(0.5f, 1f, 1f);

		
		GameObject cam = GameObject.Find("UICamera");
		cam.GetComponent<Camera>().rect = new Rect(0, 0, 0.5f, 1f);

		// The right-eye camera is created as a child of the original UI camera.
		GameObject tempcam = GlobalUtils.CreateInstObject("Prefab/Camera/Title/UICamera", "UICamera_R", cam.transform);
		tempcam.GetComponent<Camera>().cullingMask = cam.GetComponent<Camera>().cullingMask;
		tempcam.GetComponent<Camera>().rect = new Rect(0.5f, 0, 0.5f, 1f);
	}
}
