/*
 * Detects the platform, device ID and system language once, and carries the user's session values
 * (SN, auth code, nickname and so on), which other code fills and reads. SerchAppMainInfo runs the
 * three Set steps in order, and the two detection steps each add a line to an on-screen label
 * named "GameInfoText" when one is found.
 */
using UnityEngine;
using LitJson;

/// <summary>
/// 앱 기본 정보
/// </summary>
/// 
public class AppMainInfo
{
	/// <summary>
	/// 유저 SN
	/// </summary>
	public int m_UserSN;							
	/// <summary>
	/// 인증코드
	/// </summary>
	public string m_UserAuthCode = string.Empty;					
	public string m_PatchVer = string.Empty;
	public string m_UserID = string.Empty;							
	public string m_DeviceID = string.Empty;						
	public string m_NickName = string.Empty;						
	public int m_OSType;							
	public int m_AppRunType;						
	public int m_IsMember;							
	public string m_szNationType = string.Empty;	
	public string m_szLanguageType = string.Empty;	
	public string m_uid = string.Empty;

	private UILabel infoLabel;						

	public AppMainInfo()
	{
	}

    /// <summary>
    /// Static, so the once-only guard is shared by every AppMainInfo instance: after the first
    /// call, SerchAppMainInfo returns at once even on another instance, whose detected fields keep
    /// their defaults.
    /// </summary>
    static bool isAppInfoSet = false;
    public void SerchAppMainInfo()
	{
        if (isAppInfoSet)
            return;

		SetDeviceInfo();
		SetNation();
		SetAppRunType();

        isAppInfoSet = true;            
	}
	
	void SetDeviceInfo()
	{
		// Platforms not listed fall to default, leaving m_DeviceID empty and m_OSType at 0; the
		// Windows, Metro and macOS cases all give 3.
		switch(Application.platform)
		{
		case RuntimePlatform.IPhonePlayer:
			m_DeviceID = SystemInfo.deviceUniqueIdentifier;
			m_OSType = 1;
			break;
		case RuntimePlatform.Android:
			m_DeviceID = SystemInfo.deviceUniqueIdentifier;
			m_OSType = 2;
			break;
		case RuntimePlatform.SamsungTVPlayer:
			m_DeviceID = SystemInfo.deviceUniqueIdentifier;
			m_OSType = 4;
			break;
		case RuntimePlatform.WindowsPlayer:
		case RuntimePlatform.WindowsEditor:
		case RuntimePlatform.MetroPlayerX86:
		case RuntimePlatform.MetroPlayerX64:
		case RuntimePlatform.MetroPlayerARM:
			m_DeviceID = SystemInfo.deviceUniqueIdentifier;
			m_OSType = 3;
			break;
		case RuntimePlatform.OSXEditor:
		case RuntimePlatform.OSXPlayer:
			m_DeviceID = SystemInfo.deviceUniqueIdentifier;
			m_OSType = 3;
			break;
		default:
			break;
		}		
		
		InfoTextOut(Application.platform.ToString() + " : " + m_DeviceID);
	}
	
	void SetNation()
	{
		// Any language not listed, e.g. French, takes the default pair "US" and "UnitedStates",
		// spelled differently from the English case's "United States".
		switch(Application.systemLanguage)
		{
		case SystemLanguage.Korean:
			m_szNationType = "KR";
			m_szLanguageType = "Korean";
		break;
		case SystemLanguage.English:
			m_szNationType = "US";
			m_szLanguageType = "United States";
		break;
		case SystemLanguage.Japanese:
			m_szNationType = "JP";
			m_szLanguageType = "Japan";
		break;
		case SystemLanguage.ChineseSimplified:
		case SystemLanguage.ChineseTraditional:
		case SystemLanguage.Chinese:
			m_szNationType = "CN";
			m_szLanguageType = "China";
		break;
		default:
			m_szNationType = "US";
			m_szLanguageType = "UnitedStates";
		break;
		}
		
		InfoTextOut("Language : " + Application.systemLanguage.ToString());
	}
	
	void SetAppRunType()
	{
		m_AppRunType = 5;
	}

	void InfoTextOut(string str)
	{
		// The label is searched for by name only while none is cached; if no such object exists,
		// the text is dropped and the search repeats on the next call.
		if( null == infoLabel )
		{
			GameObject obj = GameObject.Find("GameInfoText");
			if( obj )
			{
				infoLabel = obj.GetComponent<UILabel>();
				infoLabel.text += str + "\n";
			}							
		}
	}
}
