/*
 * A singleton component that owns one instance of each table manager, so other code reaches every
 * table through this single object. It stays alive across scene loads. It also runs, on its own
 * GameObject, the cooldown-check coroutines supplied by the mission and buy table managers. For
 * the shop check, it keeps one enumerator and restarts that same enumerator on each call.
 */
using UnityEngine;
using System.Collections;


public class Tablesmanager : Singleton<Tablesmanager>
{
	public CharacterTableManager 	m_CharacterTableManager 	= new CharacterTableManager();
	public CharacterBuildupTable 	m_CharacterBuildUpTable 	= new CharacterBuildupTable();
	public MonsterTableManager		m_MonsterTableManager		= new MonsterTableManager();
	public MissionTableManager		m_MissionTableManager		= new MissionTableManager();
	public AccessaryTableManager	m_AccessaryTableManager		= new AccessaryTableManager();
	public InfinityMissionTableManager m_InfinityTableManager 	= new InfinityMissionTableManager();
	public SellTableManager 		m_SellTableManager 			= new SellTableManager();
	public BuyTableManager			m_BuyTableManager			= new BuyTableManager();
	public SoulTableManager			m_SoulTableManager			= new SoulTableManager();
	public SpecialLinkTableManager	m_SpLinkTableManager		= new SpecialLinkTableManager();
	public DialogTableManager		m_DialogTableManager		= new DialogTableManager();
	public TextTableManager			m_TextTableManager			= new TextTableManager();
	public BossRaidMissionTableManager m_BossRaidTableManager	= new BossRaidMissionTableManager();
	public TutorialTabelManager 	m_TutorialTableManager 		= new TutorialTabelManager();
	public VipTableManager			m_VipTableManager			= new VipTableManager();

	/// <summary>
	/// Created once and reused, so StopCoroutine and StartCoroutine always act on the same
	/// enumerator.
	/// </summary>
	private IEnumerator shopco;

	void Awake()
	{
		// Keeps this object, and so every table it holds, alive when a new scene loads.
		DontDestroyOnLoad(gameObject);
	}


    public void BossMissionCoroutineStart()
    {
        // Each call creates and starts a new enumerator with no stop, so repeated calls run
        // several checks at once.
        StartCoroutine(m_MissionTableManager.BossMissioncoolTimeCheck());
    }

    public void ShopItemCoroutineStart()
    {
		if( shopco == null )
			shopco = m_BuyTableManager.ShopItemCooltimeCheck();

		GlobalUtils.DebugLog("Shop CoolTime Coroutine Start");
        // Stopping first keeps at most one run of the cached enumerator active. A restarted
        // enumerator resumes after its last yield rather than from the beginning.
        StopCoroutine(shopco);
		StartCoroutine(shopco);
    }
}
