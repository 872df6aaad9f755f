/*
 * Drives one row of a lobby friends list. SetFriendList fills a character icon, a name and a
 * last-login label from a FriendManager.GOGFriend, and shows or hides the add, delete and present
 * buttons according to the list type. Awake must run first, because it finds the child widgets and
 * wires the click handlers that the rest of the class uses. Each click opens an OK/Cancel box that
 * names a method on this object. That method starts a FriendManager request or posts a GOGWebMsg,
 * and a success callback, also named by string, checks the JSON result before updating the parent
 * LobbyFriend or LobbyManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class FriendList : HLobbyUIBase
{
	private LobbyMatchingItem	lobbyMatchingItem;
	
	private UILabel				Username;
	private GameObject			DetailInfo;
	
	/// <summary>
	/// Friend record from the last SetFriendList call. Every request and confirmation method reads
	/// its FriendUserSN or nickname, so those methods need SetFriendList to have run first.
	/// </summary>
	FriendManager.GOGFriend		GogFriend;
	/// <summary>
	/// Decides which buttons SetFriendList hides and which action AddFriendClick and
	/// DeleteFriendClick take.
	/// </summary>
	FriendManager.FriendListType	FriendListType;
	
	/// <summary>
	/// Parent list; the success callbacks call its Click and Load methods once a request has gone
	/// through.
	/// </summary>
	private LobbyFriend			m_lobbyFriend;
	
	private Vector3				buttonDelPos = new Vector3(420.0f, 10.0f, 0.0f);
	/// <summary>
	/// Relies on the icon, labels and buttons that Awake found. ClickCallBackObj may be null, in
	/// which case ListClick sends nothing.
	/// </summary>
	public void					SetFriendList(FriendManager.GOGFriend gogfriend, FriendManager.FriendListType listType, LobbyFriend lobbyFriend, GameObject ClickCallBackObj = null)
	{
		Character character 		= new Character();
		character.baseData 			= new Character.CharacterBase();
		character.updateData		= new Character.CharacterUpdateData();
		character.baseData.szName	= gogfriend.FriendNickName;
		character.baseData.szFileName = gogfriend.FriendCharacterFile;
		character.baseData.Star		= gogfriend.FriendCharacterStar;
		character.baseData.CharacterSN	= gogfriend.FriendCharSN;
		// FriendCharacterLevel is copied into both CurExpPerLevel and Level of the throwaway
		// Character that only feeds the icon.
		character.updateData.CurExpPerLevel = gogfriend.FriendCharacterLevel;
		character.updateData.CharacterListSN = gogfriend.FriendUserSN;
		character.updateData.Level	= gogfriend.FriendCharacterLevel;
		character.updateData.buildUp		= gogfriend.FriendCharacterEnchantLevel;
		lobbyMatchingItem.SetCharacter(character, LobbyMatchingItem.Mode.FRIEND);
		Username.text		= gogfriend.FriendNickName;
		
		//접속 : 접속을 종료 한 시간
		long	recentTime	= long.Parse(gogfriend.FriendLastLoginTime);
		// FriendLastLoginTime is parsed as a whole number of minutes, and long.Parse throws if it
		// is not numeric. Example: 1500 gives 25 hours and 1 day, so the day text shows 1; 90
		// gives 1 hour; 45 falls through to the minutes text showing 45.
		int		totalHour	= (int)((recentTime)/60);
		int		totalDay	= (int)(totalHour/24);
		
		if ( totalDay > 0 )
		{
			DetailInfo.GetComponent<UILabel>().text	= string.Format( GlobalUtils.GetText("t_friend_recent_day"), totalDay );
		}else
		if ( totalHour > 0 )
		{
			DetailInfo.GetComponent<UILabel>().text	= string.Format( GlobalUtils.GetText("t_friend_recent_hour"), totalHour );
		}else
		{
			DetailInfo.GetComponent<UILabel>().text	= string.Format( GlobalUtils.GetText("t_friend_recent_mins"), recentTime );
		}
		
		GogFriend		= gogfriend;
		FriendListType	= listType;
		m_lobbyFriend	= lobbyFriend;
		
		// buttonAdd and buttonDel are used here without a null check, so rows of these list types
		// need both children, while Button_Send may be absent.
		switch ( listType )
		{
			case FriendManager.FriendListType.RECOMMEND:
			case FriendManager.FriendListType.SEARCH:
				buttonDel.gameObject.SetActive(false);
				if ( null != buttonPresent )	buttonPresent.gameObject.SetActive(false);
				break;
			case FriendManager.FriendListType.REQUEST:
				buttonAdd.gameObject.SetActive(false);
				if ( null != buttonPresent )	buttonPresent.gameObject.SetActive(false);
				break;
			case FriendManager.FriendListType.MYFRIEND:
				// The present button shows only while the cooldown is zero or less;
				// PresentToFriendOK hides it again when the server returns a positive cooldown.
				if ( null != buttonPresent )	buttonPresent.gameObject.SetActive(GogFriend.FriendPresentCooltime <= 0);
				break;
			case FriendManager.FriendListType.ACCEPTWAIT:
				buttonDel.gameObject.SetActive(false);
				break;
		}
		
		mClickCallBackObj	= ClickCallBackObj;
	}
	
	private		Transform	buttonAdd;
	private		Transform	buttonDel;
	
	private		Transform	buttonPresent;
	private		Transform	buttonVisit;
	
	private		UIToggle	mUIToggle;
	
	private		GameObject	mClickCallBackObj;
	
	private		bool		bSelected = false;
	
	void Awake()
	{
		// Children are found by fixed names. A missing CharacterBaseIcon, 1_Label_UserName or
		// 2_Label_CharacterInfo throws here, so renaming them in the prefab means changing these
		// strings.
		lobbyMatchingItem	= transform.FindChild("CharacterBaseIcon").GetComponent<LobbyMatchingItem>();
		Username			= transform.FindChild("1_Label_UserName").GetComponent<UILabel>();
		DetailInfo			= transform.FindChild("2_Label_CharacterInfo").gameObject;
		
		Transform buttonTransform = transform.FindChild("Button_Delete");
		if(buttonTransform != null)
		{
			UIButton deleteFriendBtn = buttonTransform.GetComponentInChildren<UIButton>();
			if(deleteFriendBtn != null)
			{
				EventDelegate.Set(deleteFriendBtn.onClick, DeleteFriendClick);
			}
		}
		
		buttonTransform	= transform.FindChild("Button_Add");
		if(buttonTransform != null)
		{
			UIButton addFriendBtn = buttonTransform.GetComponentInChildren<UIButton>();
			
			if(addFriendBtn != null)
			{
				EventDelegate.Set(addFriendBtn.onClick, AddFriendClick);
			}
		}
		
		// The Sprite_BG toggle makes the whole row selectable. optionCanBeNone lets it be switched
		// off again, so ListClick can also report deselection.
		mUIToggle	= transform.FindChild("Sprite_BG").GetComponent<UIToggle>();
		if (null != mUIToggle)
		{
			mUIToggle.optionCanBeNone = true;
			EventDelegate.Set(mUIToggle.onChange, ListClick);
		}
		// The background's own UIButton is disabled, so clicks there only drive the toggle.
		var uiButton	= transform.FindChild("Sprite_BG").GetComponent<UIButton>();
		if (null != uiButton)
		{
			uiButton.enabled	= false;
		}
		
		// SetButton wires the Sprite child of each button and records it in mtrButton;
		// EventDelegate.Set replaces any earlier onClick handlers on that widget.
		buttonAdd	= transform.FindChild("Button_Add");
		if (null != buttonAdd)
		{
			SetButton("Button_Add/Sprite", AddFriendClick);
		}
		buttonDel	= transform.FindChild("Button_Delete");
		if (null != buttonDel)
		{
			SetButton("Button_Delete/Sprite", DeleteFriendClick);
		}
		buttonPresent	= transform.FindChild("Button_Send");
		if (null != buttonPresent)
		{
			SetButton("Button_Send/Sprite", ClickPresent);
		}
		buttonVisit		= transform.FindChild("Button_Visit");
		if (null != buttonVisit)
			SetButton("Button_Visit/Sprite", ClickVisit);
		
		// Replaces the icon's own click handler with the empty DoNothing, so tapping the icon in
		// this list has no effect.
		var uiButtonChar	= lobbyMatchingItem.transform.GetComponent<UIButton>();
		EventDelegate.Set(uiButtonChar.onClick, DoNothing);
	}
	
	/// <summary>
	/// Only RECOMMEND, SEARCH and ACCEPTWAIT rows react. The last string given to the message box
	/// is the name of the method on this object that OK runs, so renaming ERequestFriendProcess or
	/// ERequestFriendAceeptProcess means changing these strings too.
	/// </summary>
	public void	AddFriendClick()
	{
		string	str = string.Empty;
		switch ( FriendListType )
		{
			case FriendManager.FriendListType.RECOMMEND:
			case FriendManager.FriendListType.SEARCH:
				str	= string.Format( GlobalUtils.GetText("t_friend_request_ask"), GogFriend.FriendNickName);
				Singleton<MessageBoxUI>.Instance.ShowMessgeBoxOK_Cancle( str, this.gameObject, "ERequestFriendProcess" );
				break;
			case FriendManager.FriendListType.ACCEPTWAIT:
				str	= string.Format( GlobalUtils.GetText("t_friend_request_accept"), GogFriend.FriendNickName);
				Singleton<MessageBoxUI>.Instance.ShowMessgeBoxOK_Cancle( str, this.gameObject, "ERequestFriendAceeptProcess" );
				break;
		}
	}
	
	/// <summary>
	/// Starts the FriendManager coroutine on this component with code 0 and names
	/// RequestFriendSuccess as its callback. The accept, cancel, reject and delete methods below
	/// differ only in code (3, 1, 2, 4) and callback name.
	/// </summary>
	public void	ERequestFriendProcess()
	{
		StartCoroutine( Singleton<FriendManager>.Instance.RequestFriendProc( 0, GogFriend.FriendUserSN, this.gameObject, "RequestFriendSuccess" ) );
	}
	
	public void	ERequestFriendAceeptProcess()
	{
		StartCoroutine( Singleton<FriendManager>.Instance.RequestFriendProc( 3, GogFriend.FriendUserSN, this.gameObject, "RequestFriendAceeptSuccess" ) );
	}
	
	/// <summary>
	/// Chooses the confirmation text and OK method by list type. RECOMMEND and SEARCH rows do
	/// nothing here, which matches their hidden delete button.
	/// </summary>
	public void	DeleteFriendClick()
	{
		if ( FriendListType == FriendManager.FriendListType.ACCEPTWAIT )
		{
			string	str = string.Empty;
			str	= string.Format( GlobalUtils.GetText("t_friend_delete_wait"), GogFriend.FriendNickName);
			Singleton<MessageBoxUI>.Instance.ShowMessgeBoxOK_Cancle( str, this.gameObject, "ERequestFriendRejectiProcess" );
		}else
		if ( FriendListType == FriendManager.FriendListType.REQUEST )
		{
			string	str = string.Empty;
			str	= string.Format( GlobalUtils.GetText("t_friend_delete_ask"), GogFriend.FriendNickName);
			Singleton<MessageBoxUI>.Instance.ShowMessgeBoxOK_Cancle( str, this.gameObject, "ERequestFriendCancleProcess" );
			
		}else
		if ( FriendListType == FriendManager.FriendListType.MYFRIEND )
		{
			string	str = string.Empty;
			str	= string.Format( GlobalUtils.GetText("t_friend_delete_friend"), GogFriend.FriendNickName);
			Singleton<MessageBoxUI>.Instance.ShowMessgeBoxOK_Cancle( str, this.gameObject, "ERequestFriendDeleteProcess" );
		}	
	}
	
	/// <summary>
	/// Like every success callback here, it returns early when ErrorMessageProcess has already
	/// shown an error. On success it drops the friend from FriendManager's recommendations, calls
	/// the parent's ClickRequest, and hides this row's add button.
	/// </summary>
	public	void	RequestFriendSuccess( WWW www )
	{
		if ( ErrorMessageProcess(www) )		return;
		
		Singleton<MessageBoxUI>.Instance.ShowMessgeBox("t_friend_request_done");
		Singleton<FriendManager>.Instance.RemoveRecommandFriend( GogFriend );
		m_lobbyFriend.ClickRequest();
		buttonAdd.gameObject.SetActive(false);
	}
	
	public	void	ERequestFriendCancleProcess()
	{
		StartCoroutine( Singleton<FriendManager>.Instance.RequestFriendProc( 1, GogFriend.FriendUserSN, this.gameObject, "RequestFriendCancleSuccess" ) );
	}
	
	public	void	RequestFriendCancleSuccess( WWW www )
	{
		if ( ErrorMessageProcess(www) )		return;
		
		Singleton<MessageBoxUI>.Instance.ShowMessgeBox("t_friend_request_canceled");
		m_lobbyFriend.ClickRequest();
	}
	
	public	void	ERequestFriendRejectiProcess()
	{
		StartCoroutine( Singleton<FriendManager>.Instance.RequestFriendProc( 2, GogFriend.FriendUserSN, this.gameObject, "RequestFriendRejectiSuccess" ) );
	}
	
	public	void	RequestFriendRejectiSuccess( WWW www )
	{
		if ( ErrorMessageProcess(www) )		return;
		
		Singleton<MessageBoxUI>.Instance.ShowMessgeBox("t_friend_reject_done");
		// The record is removed from FriendManager's request data before the parent switches view
		// with ClickStandBy.
		Singleton<FriendManager>.Instance.RemoveRequestFriend( GogFriend );
		m_lobbyFriend.ClickStandBy();
	}
	
	public	void	RequestFriendAceeptSuccess( WWW www )
	{
		if ( ErrorMessageProcess(www) )		return;
		
		// The recommendation list is reloaded through the parent before the accepted message and
		// ClickStandBy.
		m_lobbyFriend.LoadFriendRecommendList();
		
		Singleton<MessageBoxUI>.Instance.ShowMessgeBox("t_friend_accepted");
		m_lobbyFriend.ClickStandBy();
	}
	
	public	void	ERequestFriendDeleteProcess()
	{
		StartCoroutine( Singleton<FriendManager>.Instance.RequestFriendProc( 4, GogFriend.FriendUserSN, this.gameObject, "RequestFriendDeleteSuccess" ) );
	}
	
	public	void	RequestFriendDeleteSuccess( WWW www )
	{
		if ( ErrorMessageProcess(www) )		return;
		
		Singleton<MessageBoxUI>.Instance.ShowMessgeBox("t_friend_deleted");
		m_lobbyFriend.ClickFriendButton();
	}
	
	public	bool	ErrorMessageProcess( WWW www )
	{
		JsonData	jsonResult	= JsonMapper.ToObject(www.text);
		int			result		= JsonUtil.GetSafeInt32(jsonResult, "result");
		if ( result == 1 )	return false;
		
		if ( result == 312 )
		{
			Singleton<MessageBoxUI>.Instance.ShowMessgeBox( "t_Add_Friend_Limit_Time", null, null );
		}
		else
		{
			string	message		= JsonUtil.GetSafeString(jsonResult, "message");
			Singleton<MessageBoxUI>.Instance.ErrorMessage( result, message );
		}
		return true;
	}
	
	/// <summary>
	/// Fires on every toggle change, including being switched off, and passes the friend record by
	/// SendMessage. The receiving object therefore needs methods named FriendListClickOn and
	/// FriendListClickOff.
	/// </summary>
	public	void	ListClick()
	{
		if ( mUIToggle.value == true )
		{
			if ( null != mClickCallBackObj )
			{
				mClickCallBackObj.SendMessage("FriendListClickOn", GogFriend);
			}
		}else
		{
			if ( null != mClickCallBackObj )
			{
				mClickCallBackObj.SendMessage("FriendListClickOff", GogFriend);
			}
		}
	}
	
	/// <summary>
	/// Empty target, used both for the icon click and as the Cancel method name in the visit and
	/// present boxes.
	/// </summary>
	void DoNothing()
	{
		
	}
	
	void ClickVisit()
	{
		string	str = string.Empty;
		str	= string.Format( GlobalUtils.GetText("t_friend_visit_confirm"), GogFriend.FriendNickName);
		Singleton<MessageBoxUI>.Instance.ShowMessgeBoxOK_Cancle( str, this.gameObject, "VisitFriendReq", "DoNothing" );
	}
	
	void ClickPresent()
	{
		string	str = string.Empty;
		str	= string.Format( GlobalUtils.GetText("t_friend_present_confirm"), GogFriend.FriendNickName);
		Singleton<MessageBoxUI>.Instance.ShowMessgeBoxOK_Cancle( str, this.gameObject, "PresentToFriend", "DoNothing" );
	}
	
	/// <summary>
	/// Posts the friend's user serial to the friendvisit endpoint, with the player's serial and
	/// auth code in the path. The loading circle stays up until VisitFriendOK or VisitFriendFail
	/// hides it.
	/// </summary>
	void VisitFriendReq()
	{
		GOGWebMsg msg = new GOGWebMsg();
		string UserSN	= Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString();
		string Auth		= Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;
		
		msg.SetUrl( GlobalUtils.SER_URL() + "GOG/friend/friendvisit/" + UserSN + "/" + Auth );
		msg.AddKeyValue( "nFriendUserSN", GogFriend.FriendUserSN );
		msg.SetCallbackInfo(this.gameObject, "VisitFriendOK", "VisitFriendFail");
		
		GOGNetwork network = Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>();
		network.Send(msg, GOGNetwork.WebMessageType.POST);
		Singleton<StaticObject>.Instance.LoadingCircle().SetActive(true);
	}
	
	/// <summary>
	/// Runs only on result 1. It rebuilds LobbyManager's visit data before OpenHome: a UserInfo
	/// with the friend's level and nickname, and a fresh dictionary of the friend's characters.
	/// </summary>
	void VisitFriendOK( WWW www )
	{
		Singleton<StaticObject>.Instance.LoadingCircle().SetActive(false);
		
		JsonData	jsonResult	= JsonMapper.ToObject(www.text);
		int			result		= JsonUtil.GetSafeInt32(jsonResult, "result");
		if ( result != 1 )
		{
			string	message		= JsonUtil.GetSafeString(jsonResult, "message");
			Singleton<MessageBoxUI>.Instance.ErrorMessage( result, message );
			return;
		}
		
		LobbyManager		lobbyManager	= Singleton<StaticObject>.Instance.lobbyManager;
		
		// 친구의 정보.
		JsonData	jsonFriendInfo		= JsonUtil.GetSafeJsonObj(jsonResult, "friend_info");
		int			nLevel				= JsonUtil.GetSafeInt32(jsonFriendInfo, "Level");
		string		szNickName			= JsonUtil.GetSafeString(jsonFriendInfo, "NickName");
		int			nPresentCooltime	= JsonUtil.GetSafeInt32(jsonFriendInfo, "PresentCooltime");
		
		lobbyManager.infoFriendUserVisiting			= new UserInfo();
		lobbyManager.infoFriendUserVisiting.Level	= nLevel;
		lobbyManager.infoFriendUserVisiting.Name	= szNickName;
		// The experience fields are set to the fixed values 0 and 1 instead of being read from the
		// response.
		lobbyManager.infoFriendUserVisiting.CurExpPerLevel		= 0;
		lobbyManager.infoFriendUserVisiting.TotalExpPerLevel	= 1;
		
		// 캐릭터 상황
		lobbyManager.dicFriendsHomeCharacter		= new Dictionary<int, GogCharacterInfo>();
		
		JsonData	jsonCharacterInfo	= JsonUtil.GetSafeJsonObj(jsonResult, "character_list");
		// character_list is read as an array, and each entry is keyed by its position (0, 1,
		// 2...). The character table lookup by CharacterSN supplies name, star, scale and
		// rotation, while the file name and level come from the response.
		for ( int i = 0 ; i < jsonCharacterInfo.Count ; i++ )
		{
			int			SN		= JsonUtil.GetSafeInt32(jsonCharacterInfo[i], "CharacterSN");
			string		Name	= JsonUtil.GetSafeString(jsonCharacterInfo[i], "Name");
			string		File	= JsonUtil.GetSafeString(jsonCharacterInfo[i], "File");
			int			Level	= JsonUtil.GetSafeInt32(jsonCharacterInfo[i], "Level");
			int			Star	= JsonUtil.GetSafeInt32(jsonCharacterInfo[i], "Star");
			int			SlotPos	= JsonUtil.GetSafeInt32(jsonCharacterInfo[i], "SlotPos");		// 홈화면에서 사용...
			
			GogCharacterInfo	noobProgrammer = new GogCharacterInfo();
			noobProgrammer.m_GogCharacterBase.CharacterSN	= SN;
			noobProgrammer.m_CharacterUpdateData.Level		= Level;
			// Every visited character gets team position 1; SlotPos is passed through unchanged
			// from the response.
			noobProgrammer.m_CharacterUpdateData.teamPos	= 1;
			noobProgrammer.m_CharacterUpdateData.SlotPos	= SlotPos;		// 집에서 사용
			
			GogCharacterBase	gogBase = Singleton<Tablesmanager>.Instance.m_CharacterTableManager.GetCharacterTable(SN);
			noobProgrammer.m_GogCharacterBase.Name			= gogBase.Name;
			noobProgrammer.m_GogCharacterBase.FileName		= File;
			noobProgrammer.m_GogCharacterBase.Star			= gogBase.Star;
			noobProgrammer.m_GogCharacterBase.Scale			= gogBase.Scale;
			noobProgrammer.m_GogCharacterBase.Rotation		= gogBase.Rotation;
			
			lobbyManager.dicFriendsHomeCharacter.Add( i, noobProgrammer );
		}
		
		// The mode and the changed flag are set before OpenHome, so the home screen opens in visit
		// mode with the new character dictionary.
		lobbyManager.lobbyHomeMode					= LobbyHome.Mode.VISIT_FRIEND;
		lobbyManager.mbLobbyTeamChanged				= true;
		lobbyManager.OpenHome();
	}
	
	void VisitFriendFail( WWW www )
	{
		Singleton<StaticObject>.Instance.LoadingCircle().SetActive(false);
	}
	
	/// <summary>
	/// Starts PresentToFriendReq by name, so this string has to match the coroutine's method name.
	/// </summary>
	void PresentToFriend()
	{
		StartCoroutine("PresentToFriendReq");
	}
	
	IEnumerator PresentToFriendReq(  )
	{
		// Waits 0.1 seconds before building the request. The rest mirrors VisitFriendReq but
		// targets friendpresent and reports to PresentToFriendOK.
		yield return new WaitForSeconds( 0.1f );
		
		GOGWebMsg msg = new GOGWebMsg();
		string UserSN	= Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString();
		string Auth		= Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;
		
		msg.SetUrl( GlobalUtils.SER_URL() + "GOG/friend/friendpresent/" + UserSN + "/" + Auth );
		msg.AddKeyValue( "nFriendUserSN", GogFriend.FriendUserSN );
		msg.SetCallbackInfo(this.gameObject, "PresentToFriendOK", "PresentToFriendFail");
		
		GOGNetwork network = Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>();
		network.Send(msg, GOGNetwork.WebMessageType.POST);
		Singleton<StaticObject>.Instance.LoadingCircle().SetActive(true);
	}
	
	void PresentToFriendOK( WWW www )
	{
		Singleton<StaticObject>.Instance.LoadingCircle().SetActive(false);
		
		JsonData	jsonResult	= JsonMapper.ToObject(www.text);
		int			result		= JsonUtil.GetSafeInt32(jsonResult, "result");
		if ( result != 1 )
		{
			string	message		= JsonUtil.GetSafeString(jsonResult, "message");
			Singleton<MessageBoxUI>.Instance.ErrorMessage( result, message );
			return;
		}
		
		JsonData	jsonFriendInfo		= JsonUtil.GetSafeJsonObj(jsonResult, "friend_info");
		int			nFriendUserSN		= JsonUtil.GetSafeInt32(jsonFriendInfo, "FriendUserSN");
		int			nPresentCooltime	= JsonUtil.GetSafeInt32(jsonFriendInfo, "PresentCooltime");
		
		// The returned cooldown is written into the GogFriend record, so a later SetFriendList
		// with that same record keeps the button hidden. A zero cooldown leaves the button visible
		// and shows no message.
		GogFriend.FriendPresentCooltime	= nPresentCooltime;
		
		if ( nPresentCooltime > 0 )
		{
			buttonPresent.gameObject.SetActive(false);
			Singleton<MessageBoxUI>.Instance.ShowMessgeBox("t_friend_present_done");
		}
	}
	
	/// <summary>
	/// Hides the loading circle. Only a result of exactly 0 shows the raw response text; any other
	/// result shows nothing.
	/// </summary>
	private	void	MissionRewardReExecFail( WWW www )
	{
		Singleton<StaticObject>.Instance.LoadingCircle().SetActive(false);
		
		JsonData	jsonResult	= JsonMapper.ToObject(www.text);
		int			result		= JsonUtil.GetSafeInt32(jsonResult, "result");
		if ( result == 0 )
		{
			Singleton<MessageBoxUI>.Instance.ShowMessgeBox("MissionRewardReExecFail: " + www.text );
			return;
		}
	}
}
