/*
 * Runs on the first loading screen. Start picks the B or W progress background from a saved
 * preference. Update turns the Escape key into a quit confirmation: its OK handler,
 * SpecialBackKey, quits the app, while CancelFunction only logs. LodingView shows the loading
 * spinner.
 */
using UnityEngine;
using LitJson;
using System;

public class FirstLoadProcess : MonoBehaviour {
	
	public GameObject progress;
	public GameObject loading_spinner;
	// Use this for initialization
	void Start () {
        string loadingPref = PlayerPrefs.GetString(Singleton<StaticObject>.Instance.LoadingPrefKey);
        string[] temp = loadingPref.Split('_');
        // The preference is split on underscores and only its last part counts. For example, a
        // value ending in _B shows the B background and hides W; any other ending keeps whatever
        // the scene already shows.
        if (temp[(temp.Length - 1)]=="B")
        {
            ((GameObject)progress.transform.FindChild("Sprite_background_W").gameObject).SetActive(false);
            ((GameObject)progress.transform.FindChild("Sprite_background_B").gameObject).SetActive(true);
        }

	}
	
	// Update is called once per frame
	void Update () {
		if(0 < Application.absoluteURL.Length){
			try {
				JsonData jdata = JsonMapper.ToObject(Application.absoluteURL);
			} catch (JsonException) {
			}
		}

		if(Input.GetKeyDown(KeyCode.Escape)){
			
            switch (Application.systemLanguage)
            {
                case SystemLanguage.Korean:
                    Singleton<MessageBoxUI>.Instance.ShowMessgeBoxOK_Cancle("게임을 종료하시겠습니까?", this.gameObject, "SpecialBackKey", "CancelFunction");
                    break;
                default:
                    Singleton<MessageBoxUI>.Instance.ShowMessgeBoxOK_Cancle("Would you Quit Game?", this.gameObject, "SpecialBackKey", "CancelFunction");
                    break;
            }
		}
	}

	public void LodingView(){
		loading_spinner.SetActive(true);
	}

	void SpecialBackKey()
	{
		Debug.Log("Quit OKClicked");
		Application.Quit();
	}

	void CancelFunction()
	{
		Debug.Log("Quit Clicked");
	}
}
