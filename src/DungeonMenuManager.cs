/*
 * Builds the dungeon side of the lobby menu at runtime: Init finds fixed child objects under
 * "Dungeon/" and attaches the matching lobby page component to each, keeping the references in the
 * public fields for other code to reach.
 */
using UnityEngine;

public class DungeonMenuManager : MonoBehaviour {

	public LobbyManager mLobbyManager;
	public LobbyStage mLobbyStage;
	public LobbyInGameReady mInGameReady;
	public LobbySelectDungeon mSelectDungeon;
	public LobbyInfinity mLobbyInfinity;
	public LobbyBossRaid mLobbyBossRaid;
	public LobbyPVP mLobbyPVP;
	public HLobbyShopBranch mLobbyBranch;


	public void Init( LobbyManager lobbyManager )
	{
		// A null manager logs a warning and returns before any child is searched, so every page
		// field keeps its previous value.
		if ( lobbyManager == null )
		{
			Debug.LogWarning("DungeonMenuManager Init() : lobbyManager is null!!");
			return;
		}
		
		mLobbyManager			= lobbyManager;
		
		mLobbyStage				= transform.FindChild("Dungeon/7_MissionSelect").gameObject.AddComponent<LobbyStage>();
		mLobbyInfinity			= transform.FindChild("Dungeon/8_Mission(Infinity)").gameObject.AddComponent<LobbyInfinity>();
		// Only the infinity and boss raid pages receive the manager through InitialSetup here; the
		// other pages just get their component attached.
		mLobbyInfinity.InitialSetup(mLobbyManager);
		mInGameReady			= transform.FindChild("Dungeon/13_InGameReady").gameObject.AddComponent<LobbyInGameReady>();
		mSelectDungeon			= transform.FindChild("Dungeon/7_DungeonSelect").gameObject.AddComponent<LobbySelectDungeon>();
		mLobbyPVP				= transform.FindChild("Dungeon/4_PVP").gameObject.AddComponent<LobbyPVP>();
		mLobbyBranch			= transform.FindChild("Dungeon/15_BranchShop").gameObject.AddComponent<HLobbyShopBranch>();
		mLobbyBossRaid			= transform.FindChild("Dungeon/16_Mission(BossRaid)").gameObject.AddComponent<LobbyBossRaid>();
		mLobbyBossRaid.InitialSetup(mLobbyManager);

	}
}
