/*
 * Wraps the Igaworks plugin as a scene singleton. Awake initializes the plugin and starts the
 * application, and Start opens a session. Init, called later with a user id, sets the user and
 * configures LiveOps notifications and popups. Pausing ends the session, pauses Vungle and
 * schedules a local push for when stamina will be full; resuming restarts the session and
 * refreshes stamina. The other public methods schedule local push events keyed by numeric ids and
 * report purchases by their last SKU segment.
 */
using UnityEngine;

public class AdbrixManager : MonoBehaviour 
{

	/// <summary>
	/// Local push ids. The world-boss methods pass 50 and 51 as literals, so changing a value here
	/// must be matched there.
	/// </summary>
	private enum PUSH_TYPE
	{
		_STORE = 1,
		_WORLDBOSS_1 = 50,
		_WORLDBOSS_2 = 51,
		_VOLT = 99,
	}

	private static AdbrixManager instance;
	public static AdbrixManager Instance
	{
		get { return instance; }
	}
	
	void Awake()
	{
		// Every Awake overwrites the static field, so Instance returns the most recently awakened
		// component.
		instance = this;
		
		IgaworksUnityAOS.IgaworksUnityPluginAOS.InitPlugin();
		IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.startApplication();
	}

	void Start () 
	{
		if(GlobalUtils.ServerURL > 0)
		{
			IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.startSession();
		}
		else
		{
			IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.startSession();
		}
	}

	/// <summary>
	/// Must run after Awake has initialized the plugin. It sets the user id before the LiveOps
	/// setup and then assigns the popup callbacks, which are the empty handlers below.
	/// </summary>
	public void Init(string userid)
	{
		IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.setUserId(userid);

		IgaworksUnityAOS.IgaworksUnityPluginAOS.LiveOps.initialize();
		
		// Push Notification icon style
		IgaworksUnityAOS.IgaworksUnityPluginAOS.LiveOps.setNotificationIconStyle("gamepush_icon", "app_icon", "ff9d261c");
		
		
		// Client Settings
		IgaworksUnityAOS.IgaworksUnityPluginAOS.LiveOps.setLiveOpsPopupEventListener();
		IgaworksUnityAOS.IgaworksUnityPluginAOS.LiveOps.requestPopupResource();
		IgaworksUnityAOS.IgaworksUnityPluginAOS.OnLiveOpsCancelPopupBtnClick = mOnLiveOpsPopupCancel;
		IgaworksUnityAOS.IgaworksUnityPluginAOS.OnLiveOpsPopupClick = mOnLiveOpsPopupClick;
	}

	private void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus)
		{
			GlobalUtils.DebugLog("Vungle Pause");
			Vungle.onPause();
			// Before the session ends, schedules the stamina-full push from the remaining stamina
			// cooldown; SetVoltPuchCount holds the arithmetic.
			SetVoltPuchCount((long)Singleton<UserManager>.Instance.mOwnerExInfo.StaminaCooltime);
			IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.endSession();
		}
		else
		{	
			GlobalUtils.DebugLog("Vungle Resume");
			
			Vungle.onResume();
			IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.startSession();
			IgaworksUnityAOS.IgaworksUnityPluginAOS.LiveOps.resume();
			IgaworksUnityAOS.IgaworksUnityPluginAOS.LiveOps.requestPopupResource();
			
			// 볼트 초기화!!볼트 
			Singleton<UserManager>.Instance.StaminaTime();

			if(Singleton<StaticObject>.Instance.nowPage == StaticObject.LOBBY_PAGE.STORE)
			{
				Singleton<StaticObject>.Instance.lobbyManager.lobbyStore.RefreshCooltime();				
			}
		}
	}

	private void mOnEnableService(bool isSuccess) 
	{
	}


	private void mOnLiveOpsPopupCancel() 
	{
	}
	
	private void mOnLiveOpsPopupClick() 
	{
	}

	//월드 보스 푸시

	public void SettWorldBossPushTimer(int worldid , long time)
	{
		if(time <= 0) return;

		switch(worldid)
		{
		case 1 :
			// Cancelling the pending event with the same id first leaves at most one world-boss
			// push per world. A world id other than 1 or 2, or a non-positive time, schedules
			// nothing.
			IgaworksUnityAOS.IgaworksUnityPluginAOS.LiveOps.cancelClientPushEvent((int)PUSH_TYPE._WORLDBOSS_1);
			IgaworksUnityAOS.IgaworksUnityPluginAOS.LiveOps.setNormalClientPushEvent(time, "월드1 보스 잡을 시간!" , 50 , false);
			break;
		case 2 :
			IgaworksUnityAOS.IgaworksUnityPluginAOS.LiveOps.cancelClientPushEvent((int)PUSH_TYPE._WORLDBOSS_2);
			IgaworksUnityAOS.IgaworksUnityPluginAOS.LiveOps.setNormalClientPushEvent(time, "월드2 보스 잡을 시간!" , 51 , false);
			break;
		}
	}
	//1번 볼트
	public void SetVoltPuchCount(long time)
	{
		if(time <= 0) return;

		// Nothing is scheduled at 5 or more stamina. Each point below 4 adds 600 to the remaining
		// cooldown: stamina 2 with time 300 gives (4-2)*600+300 = 1500. The event uses id 1, and
		// no earlier event is cancelled.
		if(Singleton<UserManager>.Instance.mOwnerExInfo.Stamina >= 5)
			return;

		int plusMinute = (4 - Singleton<UserManager>.Instance.mOwnerExInfo.Stamina) ;

		long voltTime = (plusMinute * 10 * 60) + time; 

		IgaworksUnityAOS.IgaworksUnityPluginAOS.LiveOps.setNormalClientPushEvent(voltTime , "볼트가 가득 찼습니다!" , 1 , false);
	}

	public void ReStartItemPushCount(int itemsn , long time)
	{
		if(time <= 0) return;
		
		string text = string.Empty;
		
		// itemsn is also used as the push id. A value outside 1 to 4 still schedules a push, with
		// empty text.
		switch(itemsn)
		{
			
		case 1 :
			text = "소울 뽑을 시간!";
			break;
			
		case 2 :
			text = "고급 소울 뽑기 시간!";
			break;
			
		case 3 :
			text = "아이템 뽑기 시간!";
			break;
			
		case 4 :
			text = "고급 아이템 뽑기 시간!";
			break;
		}
		IgaworksUnityAOS.IgaworksUnityPluginAOS.LiveOps.setNormalClientPushEvent(time, text , itemsn , false);
	}


	public void OpenNoticePopup()
	{
		GlobalUtils.DebugLog("공지 팝업 추가");
		IgaworksUnityAOS.IgaworksUnityPluginAOS.LiveOps.showPopUp("notiecetest");
	}	
	
	//adbrix 종료 
	public void AdbrixEnd()
	{
		IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.endSession();
	}

	public void InAppBuy(string sku)
	{

		if(string.IsNullOrEmpty(sku)) return;

		// Only the segment after the last '.' is reported, so "a.b.gem100" gives "gem100". A sku
		// without dots is passed whole.
		string[] skus = sku.Split(new char[] {'.'});

		if(GlobalUtils.ServerURL > 0)
		{
			IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.buy(skus[skus.Length - 1]);
		}
		else
		{
			IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.buy(skus[skus.Length - 1]);
		}

	}

	public void HandleLiveOpsPopupGetPopupsResponded()
	{
	}

	public void TestPush()
	{
		// Schedules a push with a time of 3 and id 99, the same value as PUSH_TYPE._VOLT.
		IgaworksUnityAOS.IgaworksUnityPluginAOS.LiveOps.setNormalClientPushEvent(3, "textPush", 99, true);
	}

}
