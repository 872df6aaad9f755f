/*
 * Keeps world and mission tables loaded from JSON and works out which worlds, missions and boss
 * missions can be played. LoadMissionTable builds each world with up to three difficulty
 * dictionaries and a boss table keyed by difficulty. LoadCompleteMissionList then marks completed
 * missions, so it must run after the worlds exist. CheckPlayAbleMissionId turns completion into
 * open worlds and playable missions, and CheckBossMission picks a world's current boss. Boss cool
 * times from LoadBossMissionInfo are counted down in seconds by the BossMissioncoolTimeCheck
 * coroutine, and GetCurrentMission reads the selected world, difficulty and mission from the
 * shared StaticObject singleton.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using LitJson;

public class MissionTableManager 
{
	public class Mission
	{
		public int	MissionSN;
		public int	Difficult;
		public int  MissionType;
		
		public string SceneName;
		public string Name;
		public string Description;
		
		public int	Level;
		public int BossLevel;
		
		public int	ExecLineNumber;
		
		/// <summary>
		/// Filled from the mission row's TimePoint and PointShot fields.
		/// </summary>
		public int  TimeForRankS;
		public int  PointForRankS;
		
		public int	RewardExp;
		public int	RewardMaxGold;
		public int	RewardGold;
		
		public int RewardAccessary1;
		public int RewardAccessary2;

		public int RewardSoul1;
		public int RewardSoul2;

		public string RewardRatio;
		
		/// <summary>
		/// Complete, Score, PointShot, minClearTime, rankName and rank are set from completion
		/// records, not from the mission table.
		/// </summary>
		public bool Complete;
		public int Score;
		public int PointShot;
		public int minClearTime;
		public bool PlayAble;//default false;
		public string rankName;
		public int rank;
	}
	
	public class BossMission
	{
		public int WorldSN;
		public int MissionSN;
		public int LastBossMissionDifficult;
		public int BossMissionCoolTime;
	}

	public class WorldInfo
	{
		public int WorldSN;
		public string Name;
		public string Description;
		/// <summary>
		/// The index is difficulty minus one; a slot stays null until LoadMissionTable reads that
		/// difficulty.
		/// </summary>
		public Dictionary<int , Mission> []MissionList = new Dictionary<int, Mission>[3];
		/// <summary>
		/// Boss missions keyed by their Difficult value.
		/// </summary>
		public Dictionary<int , Mission> WorldBossMission = new Dictionary<int , Mission>();
		
		private Mission CurBossMission;

		public bool EnableBossMission = false;//control button to trigger

		public bool WorldOpen = false;

		/// <summary>
		/// Holds the MissionSN of the last boss row loaded for this world; IsBossMission and
		/// GetWorldID match against it.
		/// </summary>
		public int bossMissionSN;

		public Mission GetCurBossMission()
		{
			return CurBossMission;
		}

		public void SetCurBossMission( Mission mission)
		{
			CurBossMission = mission;
		}

	}

	public int PlayAbleDiffcult = 1;
	public int PlayableMissionID = 1;
	
	public Dictionary<int , WorldInfo> m_WorldList = new Dictionary<int, WorldInfo>();
	public Dictionary<int , BossMission> m_WorldMissionBossList = null;

	public MissionTableManager()
	{
	}
	
	public WorldInfo GetWorldInfo( int WorldID )
	{	
		if( !m_WorldList.ContainsKey( WorldID ) )
		{
			return null;
		}

		return m_WorldList[WorldID];
	}
	
	/// <summary>
	/// DiffultID 1 to 3 maps to slots 0 to 2. Values above 3 return null, values below 1 are not
	/// checked and must not be passed, and a valid slot may still be null.
	/// </summary>
	public Dictionary<int , Mission> MissionList( int worldid, int DiffultID )
	{
		WorldInfo _info = GetWorldInfo( worldid );

		if( _info == null )
			return null;
		
		if( DiffultID > 3 ) 
			return null;
		
		int diff = DiffultID - 1;
		return _info.MissionList[diff];
	}

	public int LastOpenedDifficulty( int worldid )
	{
		WorldInfo _info = GetWorldInfo( worldid );
		
		if( _info == null )
			return 0;
		
		// Checks difficulty 3, then 2, and returns the first that has any playable mission. For
		// example, playable missions only on difficulty 2 give 2; none on 2 or 3 gives 1.
		for( int i = 3; i >= 2; i-- ) 
		{
			if(_info.MissionList[i-1] != null)
			{
				foreach(Mission mission in _info.MissionList[i-1].Values)
				{
					if(mission.PlayAble)
						return i;
				}

			}
		}
		
		return 1;
	}

	public int LastOpenedWorld()
	{
		// Starts at 1, so the result is 1 when no world is open; otherwise it is the largest
		// WorldSN that is open.
		int missionWorldSN = 1;
		foreach( WorldInfo info in m_WorldList.Values )
		{
			if(info.WorldOpen && missionWorldSN<info.WorldSN){
				missionWorldSN=info.WorldSN;
			}
		}
		return missionWorldSN;
	}
	
	/// <summary>
	/// Uses the same difficulty mapping as MissionList. The difficulty's dictionary must already be
	/// loaded, because a null slot is not checked.
	/// </summary>
	public Mission GetMission( int WorldID , int Diffcult , int MissionID )
	{
		if(!m_WorldList.ContainsKey(WorldID))
			return null;
		
		if(Diffcult>3) 
			return null;
		
		int diff = Diffcult - 1;
		WorldInfo _info = m_WorldList[WorldID];
		
		if(_info.MissionList[diff].ContainsKey(MissionID))
		{
			return _info.MissionList[diff][MissionID];
		}
		return null;
	}
	
	/// <summary>
	/// On the in-game page this is the selected regular mission. On the world boss page it is the
	/// boss chosen by CheckBossMission. Any other page gives null.
	/// </summary>
	public Mission GetCurrentMission()
	{
		if(Singleton<StaticObject>.Instance.gamePage == StaticObject.GAME_PAGE.INGAME)
		{
        	return GetMission(Singleton<StaticObject>.Instance.SelectWorldID, Singleton<StaticObject>.Instance.SelectDiffultID, Singleton<StaticObject>.Instance.SelectMissionID);
		}
		else if( Singleton<StaticObject>.Instance.gamePage == StaticObject.GAME_PAGE.WORLDBOSS ) 
		{
			WorldInfo _info = GetWorldInfo( Singleton<StaticObject>.Instance.SelectWorldID);
			if( _info == null )
				return null;

			return _info.GetCurBossMission();

		}
		
		return null;
	}
	
	public void LoadMissionTable( JsonData JsonData )
	{
		if( JsonData == null )
			return;
		
		for (int x = 0; x < JsonData.Count; x++) 
		{	
			JsonData item = JsonData [x];
			
			WorldInfo info = new WorldInfo();
			info.WorldSN = JsonUtil.GetSafeInt32( item , "WorldSN" );
			info.Description = JsonUtil.GetSafeString( item, "Description" );
			info.Name = JsonUtil.GetSafeString( item, "Name" );
			
			// Add throws on a repeated WorldSN, so a manager can load a given world only once.
			m_WorldList.Add(info.WorldSN , info);
			
			JsonData difficultyList = JsonUtil.GetSafeJsonObj( item , "mission_list");
			
			for (int i = 0; i < difficultyList.Count; i++) 
			{
				JsonData item1 = difficultyList[i];
				
				int diffcult = JsonUtil.GetSafeInt32( item1 , "Difficult" );
				// A Difficult of 1 to 3 is expected. The slot is replaced each time, so a repeated
				// difficulty keeps only its last list.
				int dfcId = diffcult - 1;
				
				info.MissionList[dfcId] = new Dictionary<int, Mission>();
				Dictionary<int, Mission> MissionList = info.MissionList[dfcId];
			
				JsonData list= JsonUtil.GetSafeJsonObj(item1 , "list");
				
				for (int j = 0; j < list.Count; j++) 
				{					
					JsonData tableInfo = list[j];
					
					Mission missionInfo = new Mission();
					missionInfo.MissionSN = JsonUtil.GetSafeInt32(tableInfo , "MissionSN");
					missionInfo.Difficult = JsonUtil.GetSafeInt32(tableInfo , "Difficult");

					missionInfo.MissionType = JsonUtil.GetSafeInt32(tableInfo , "MissionType");

					missionInfo.SceneName = JsonUtil.GetSafeString(tableInfo , "SceneName");
					missionInfo.Name = JsonUtil.GetSafeString(tableInfo , "Name"); 
					missionInfo.Description = JsonUtil.GetSafeString(tableInfo , "Description"); 
					
					missionInfo.Level = JsonUtil.GetSafeInt32(tableInfo , "Level");
					missionInfo.BossLevel = JsonUtil.GetSafeInt32(tableInfo , "BossLevel");
					missionInfo.ExecLineNumber = JsonUtil.GetSafeInt32(tableInfo , "ExecLineNumber");
					missionInfo.TimeForRankS = JsonUtil.GetSafeInt32(tableInfo , "TimePoint");
					missionInfo.PointForRankS = JsonUtil.GetSafeInt32(tableInfo , "PointShot");
					
					missionInfo.RewardExp = JsonUtil.GetSafeInt32(tableInfo , "RewardExp");
					missionInfo.RewardMaxGold = JsonUtil.GetSafeInt32(tableInfo , "RewardMaxGold");
					missionInfo.RewardGold = JsonUtil.GetSafeInt32(tableInfo , "RewardGold");

					missionInfo.RewardAccessary1 = JsonUtil.GetSafeInt32(tableInfo , "RewardAccessary1");
					missionInfo.RewardAccessary2 = JsonUtil.GetSafeInt32(tableInfo , "RewardAccessary2");

					missionInfo.RewardSoul1 = JsonUtil.GetSafeInt32(tableInfo , "RewardSoul1");
					missionInfo.RewardSoul2 = JsonUtil.GetSafeInt32(tableInfo , "RewardSoul2");
					
					missionInfo.RewardRatio = JsonUtil.GetSafeString(tableInfo , "RewardRatio"); 
					missionInfo.RewardRatio = JsonUtil.GetSafeString(tableInfo , "RewardRatio"); 
					
					MissionList.Add(missionInfo.MissionSN , missionInfo);
				}
			}

			JsonData bossMissionList = JsonUtil.GetSafeJsonObj( item , "worldboss_list");
			
			for (int i = 0; i < bossMissionList.Count; i++) 
			{
				JsonData tableInfo = bossMissionList[i];

				Mission missionInfo = new Mission();
				missionInfo.MissionSN = JsonUtil.GetSafeInt32(tableInfo , "MissionSN");
				missionInfo.Difficult = JsonUtil.GetSafeInt32(tableInfo , "Difficult");
				
				missionInfo.SceneName = JsonUtil.GetSafeString(tableInfo , "SceneName");
				missionInfo.Name = JsonUtil.GetSafeString(tableInfo , "Name"); 
				missionInfo.Description = JsonUtil.GetSafeString(tableInfo , "Description"); 
				
				missionInfo.Level = JsonUtil.GetSafeInt32(tableInfo , "Level");
				
				missionInfo.RewardExp = JsonUtil.GetSafeInt32(tableInfo , "RewardExp");
				missionInfo.RewardGold = JsonUtil.GetSafeInt32(tableInfo , "RewardGold");
				
				missionInfo.RewardAccessary1 = JsonUtil.GetSafeInt32(tableInfo , "RewardAccessary");
				
				missionInfo.RewardSoul1 = JsonUtil.GetSafeInt32(tableInfo , "RewardSoul");

				// Add throws if two boss rows share a Difficult. bossMissionSN ends up holding the
				// MissionSN of the last row.
				info.WorldBossMission.Add(missionInfo.Difficult , missionInfo );
				info.bossMissionSN = missionInfo.MissionSN;
			}
		}
		
		// Clears the stored last world, difficulty and mission in the singleton after each load.
		Singleton<StaticObject>.Instance.lastMission = 0;
		Singleton<StaticObject>.Instance.lastDifficult = 0;
		Singleton<StaticObject>.Instance.lastWorld = 0;

	}
	
	/// <summary>
	/// Needs LoadMissionTable to have run first. Each record's world is found by searching for its
	/// MissionSN, and a record whose mission cannot be found changes nothing.
	/// </summary>
	public void LoadCompleteMissionList( JsonData JsonData )
	{
		if( JsonData == null )
			return;

		for(int i=0 ; i< JsonData.Count ; i++)
		{
			JsonData data = JsonData[i];
			
			int MissionSN = JsonUtil.GetSafeInt32(data , "MissionSN");
			int Difficult = JsonUtil.GetSafeInt32(data , "Difficult");
			int Score = JsonUtil.GetSafeInt32(data , "Score");
			int TimePoint = JsonUtil.GetSafeInt32(data , "TimePoint");
			int PointShot = JsonUtil.GetSafeInt32(data , "PointShot");

			// GetWorldID returns -1 when no world matches, and that lookup then finds no world and
			// so no mission.
			int worldSN = GetWorldID( MissionSN );

			// Boss records set only completion, score and best time. Regular records also take
			// shot points and the ranking from rank_info, whose PointShot fills rank.
			if( IsBossMission( MissionSN ) )
			{
				Mission mission = GetWorldBoss( worldSN , Difficult );
				if( mission != null )
				{
					mission.Complete = true;
					mission.Score = Score;
					mission.minClearTime = TimePoint;
				}
			}
			else
			{
				Mission mission = GetMission( worldSN , Difficult ,MissionSN );
				
				JsonData rankInfo = JsonUtil.GetSafeJsonObj(data , "rank_info");
				if( mission != null )
				{
					mission.Complete = true;
					mission.Score = Score;
					mission.PointShot = PointShot;
					mission.minClearTime = TimePoint;
					mission.rankName = JsonUtil.GetSafeString(rankInfo, "NickName");
					mission.rank = JsonUtil.GetSafeInt32(rankInfo , "PointShot");
				}
			}
		}
	}
	
	public void LoadBossMissionInfo( JsonData boss_mission_info )
	{	
		if( boss_mission_info == null )
			return;

		// An empty array leaves the previous list, or null, in place; a non-empty array replaces
		// its contents.
		if(boss_mission_info.Count > 0)
		{
			
			if( m_WorldMissionBossList == null )
			{
				m_WorldMissionBossList = new Dictionary<int , BossMission>();
			}
			else
			{
				m_WorldMissionBossList.Clear();
			}
		}



		for(int i=0 ; i < boss_mission_info.Count ; i++) 
		{	
			BossMission info = new BossMission();
			
			info.WorldSN = JsonUtil.GetSafeInt32( boss_mission_info[i] , "WorldSN" );
			info.MissionSN = JsonUtil.GetSafeInt32( boss_mission_info[i] , "MissionSN" );
			info.LastBossMissionDifficult = JsonUtil.GetSafeInt32( boss_mission_info[i] , "LastBossMissionDifficult" );
			info.BossMissionCoolTime = JsonUtil.GetSafeInt32( boss_mission_info[i] , "BossMissionCooltime" );
			// Converts minutes to seconds to match the one-second step of
			// BossMissioncoolTimeCheck, so 5 becomes 300. Add throws on a repeated WorldSN.
			info.BossMissionCoolTime *= 60; //minute
			
			m_WorldMissionBossList.Add( info.WorldSN , info );
		}



		// Reads each cool time from the JSON again and schedules a world-boss push timer for every
		// world whose cool time is positive.
		for (int i = 0; i < boss_mission_info.Count; i++) 
		{
			int coolTime = JsonUtil.GetSafeInt32(boss_mission_info[i], "BossMissionCooltime") * 60;
			if(coolTime>0)
				AdbrixManager.Instance.SettWorldBossPushTimer( JsonUtil.GetSafeInt32( boss_mission_info[i] , "WorldSN" ) ,coolTime);
		}
	}



	/// <summary>
	/// Walks worlds and difficulty slots in dictionary and array order. checkFlag starts true and
	/// opens each world until some world has an incomplete difficulty-1 mission; world 1 is always
	/// opened. Within a world, each completed mission becomes playable, and so does the first
	/// incomplete mission met in an open world. For example, world 1 with A done and B not makes A
	/// and B playable and stops later worlds from opening here. Flags are only ever set to true,
	/// never cleared.
	/// </summary>
	public void CheckPlayAbleMissionId()
	{
		bool checkFlag = true;

		foreach( KeyValuePair<int ,WorldInfo> pair in m_WorldList )
		{
			int worldSN = pair.Key;
			// Reset for each world but not for each difficulty, so at most one incomplete mission
			// per world is unlocked.
			bool checkFlag2 =true;;

			if(checkFlag || worldSN==1){
				pair.Value.WorldOpen = true;

			}

			for( int dif = 0; dif < pair.Value.MissionList.Length; dif++ )
			{
				Dictionary< int , Mission> MissionList = pair.Value.MissionList[dif];

				if(MissionList==null){
					Debug.LogWarning("m_WorldList["+worldSN+"].MissionList["+dif+"] is null");
					continue;
				}

				foreach( KeyValuePair< int , Mission> pair2 in MissionList )
				{

					if( pair2.Value.Complete ) // if complete
					{
						pair2.Value.PlayAble = true;
					}
					else // if not complete
					{
						if(checkFlag2 && pair.Value.WorldOpen){
							pair2.Value.PlayAble = true;
							checkFlag2=false;
						}

						// Only incomplete difficulty-1 missions stop later worlds from opening;
						// incomplete missions on higher difficulties do not.
						if(dif==0)
							checkFlag = false;

					}
				} // For each Mission List
			}// For each list
		}// For each list
	}



	/// <summary>
	/// WorldID must exist, because a null world is not checked. Any difficulty slot whose missions
	/// are all complete, including an empty slot, enables the boss. The boss table is then walked
	/// in enumeration order, making each boss current with its difficulty key until the first
	/// incomplete one, so once all are complete the last one stays current.
	/// </summary>
	public void CheckBossMission( int WorldID)
	{
		WorldInfo _info = GetWorldInfo( WorldID );

		_info.EnableBossMission = false;

		if(_info.WorldBossMission.Count <= 0)
			return ;

		for( int listdif = 0; listdif < _info.MissionList.Length; listdif++ ) 
		{
			Dictionary< int , Mission> MissionList = _info.MissionList[listdif];

			if( MissionList == null )
				continue;

			bool bComplete = true;

			foreach( KeyValuePair< int , Mission> pair in MissionList )
			{
				if( !pair.Value.Complete )
					bComplete = false;
			}
			
			if( bComplete )
			{
				_info.EnableBossMission = true;
				
				foreach( KeyValuePair< int , Mission> pair in _info.WorldBossMission )
				{
					_info.SetCurBossMission( pair.Value );
					Singleton<StaticObject>.Instance.BossDifficultID = pair.Key;
					if( !pair.Value.Complete )
					{
						break;
					}
				}

			}
		}
		
	}

	public Mission GetWorldBoss( int WorldId , int DiffcultId )
	{
		WorldInfo _info = GetWorldInfo( WorldId );

		if( _info == null )
			return null;

		if( _info.WorldBossMission.ContainsKey( DiffcultId ) )
			return _info.WorldBossMission[DiffcultId];

		return null;
		
	}

	/// <summary>
	/// Only the stored boss SN and the difficulty-1 list are searched, so a mission listed only on
	/// higher difficulties gives -1. The difficulty-1 slot must be loaded.
	/// </summary>
	private int GetWorldID( int missionID )
	{
		foreach( KeyValuePair<int , WorldInfo> pair in m_WorldList )
		{
			if(pair.Value.bossMissionSN==missionID)
				return pair.Key;

			foreach( KeyValuePair<int , Mission> pair2 in pair.Value.MissionList[0])
			{
				if(pair2.Value.MissionSN==missionID)
				{
					return pair.Key;
				}
			}
		}
		
		return -1;
	}
	/// <summary>
	/// Matches only the bossMissionSN stored for each world.
	/// </summary>
	private bool IsBossMission( int missionID )
	{
		foreach( KeyValuePair<int , WorldInfo> pair in m_WorldList )
		{
			if(pair.Value.bossMissionSN==missionID)
				return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Never finishes. Run as a coroutine, it lowers each positive cool time by one about once per
	/// second and stops at zero. Only the values change, not the dictionary itself, so changing
	/// them during enumeration is allowed.
	/// </summary>
	public IEnumerator BossMissioncoolTimeCheck()
	{
		while(true)
		{
			if(m_WorldMissionBossList!=null){
				
				foreach( KeyValuePair< int , BossMission> bossinfo in m_WorldMissionBossList )
				{
					if(bossinfo.Value.BossMissionCoolTime>0)
						bossinfo.Value.BossMissionCoolTime--;
					else
					{
					}
				}
			}
			
			yield return new WaitForSeconds(1);
		}
	}
	
	public LitJson.JsonData MissionCompleteList;
}
