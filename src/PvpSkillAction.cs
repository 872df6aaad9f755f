/*
 * Plays out one summoned skill character on the PvP opponent's side. A SkillActionStart variant
 * stores the skill data and, for most types, runs the character to a spot beside the opponent
 * model. On arrival MoveComplete either plays an attack animation, whose effect is applied later
 * through AttackHit, or starts a coroutine that applies a buff to the PvpEnemyTeam singleton.
 * OffSkill undoes the buff after Duration_base seconds. CheckAttack then runs the character off,
 * and SkillComplete hides it.
 */
using System.Collections;

using UnityEngine;


public class PvpSkillAction : MonoBehaviour
{
	/// <summary>
	/// Set by every SkillActionStart variant. All the switches read its AttType, so it must be set
	/// before any movement or callback happens.
	/// </summary>
	GogCharacterBase mSkillInfo;
 
	/// <summary>
	/// Set only through SkillActionStart_Slow and toggled by SlowSkill.
	/// </summary>
	GameObject slow_wall;
	
	/// <summary>
	/// Looked up in Start from the object named "Player"; it receives DAMAGE hits.
	/// </summary>
	PlayerEvent playerEvent;

	/// <summary>
	/// The current effect instance under the opponent model. It is shared by MoveComplete,
	/// AttackHit, the coroutines and OffSkill, which deactivates it.
	/// </summary>
	GameObject skillEffect;
	
	void Start()
	{
		playerEvent = GameObject.Find( "Player" ).GetComponent<PlayerEvent>();
	}
	
    void Update()
    {
        
    }

    /// <summary>
    /// dir runs from the opponent model toward the camera, so start lies 3 units behind the model,
    /// at the model's height. Because dir includes the height difference, the flat distance can be
    /// less than 3. Worked example: with the camera straight ahead on +Z, dir is (0,0,1), start is
    /// (0,0,-3), and turning dir 90° about up gives (1,0,0), so the target is 0.5 to the model's
    /// side. iTween calls MoveComplete on this object after 0.1 s.
    /// </summary>
    void MoveSkillCharacter()
    {
		Transform pvpModel = EasyFind<PvpEnemyTeam>.instance.pvpModel;
		Vector3 dir = (Camera.main.transform.position - pvpModel.position).normalized;
		Vector3 start = pvpModel.position - dir * 3.0f;
		start.y = pvpModel.position.y;
		transform.position = start;

		Vector3 moveDir = Quaternion.AngleAxis( 90.0f, Vector3.up ) * dir;
		Vector3 pos = pvpModel.position + moveDir * 0.5f;

		transform.LookAt( pos );
		GetComponent<Animation>().Play( "Run" );
		iTween.MoveTo (this.gameObject, iTween.Hash("time",0.1f,"position",pos,"onComplete","MoveComplete", "oncompletetarget", gameObject ));
    }
	
	/// <summary>
	/// SLOW and DAMAGE share one attack animation, and their effect comes later in AttackHit.
	/// SHOT_POW and UNBEATABLE create their effect inactive so the coroutine can switch it on after
	/// its 0.5 s delay. Types not listed here, such as COIN and AUTOBOMB, do nothing on arrival.
	/// </summary>
	void MoveComplete()
	{
		switch( mSkillInfo.AttType )
		{
		case GogCharacterBase.ATT_TYPE.SLOW :		
		case GogCharacterBase.ATT_TYPE.DAMAGE :
			GetComponent<Animation>().CrossFade( "Attack1" );
			GetComponent<Animation>().PlayQueued( "Stand" );
			break;
			
		case GogCharacterBase.ATT_TYPE.SHIELD :
			StartCoroutine( Skill_Shield() );
			break;
			
		case GogCharacterBase.ATT_TYPE.SHOT_POW :
			skillEffect = GlobalUtils.CreateInstObject( "Effects/RealisticEffectsPack/PowerUpEff",
						"PowUp", EasyFind<PvpEnemyTeam>.instance.pvpModel );
			
			skillEffect.SetActive( false );
			StartCoroutine( Skill_PowerUp() );
			break;
			
		case GogCharacterBase.ATT_TYPE.DEFENCEUP :
			StartCoroutine( Skill_DefenceUp() );
			break;
			
		case GogCharacterBase.ATT_TYPE.COOLTIME :
			GetComponent<Animation>().CrossFade( "Attack1" );
			GetComponent<Animation>().CrossFadeQueued( "Stand" );
			break;
			
		case GogCharacterBase.ATT_TYPE.UNBEATABLE :
			skillEffect = GlobalUtils.CreateInstObject( "Effects/RealisticEffectsPack/SkillUnbeatable",
						 "Unbeatable", EasyFind<PvpEnemyTeam>.instance.pvpModel );
						 
			skillEffect.SetActive( false );
			StartCoroutine( Skill_Unbeatable() );
			break;
		}
	}
	
	/// <summary>
	/// Only SLOW, DAMAGE and COOLTIME act here. COOLTIME sets the rate on the opponent and
	/// schedules OffSkill to clear it after Duration_base seconds.
	/// </summary>
	public void AttackHit( string attackEffect )
	{
		switch( mSkillInfo.AttType )
		{
		case GogCharacterBase.ATT_TYPE.SLOW :			
			StartCoroutine( SlowSkill() );
			break;
		
		case GogCharacterBase.ATT_TYPE.DAMAGE :
			playerEvent.SkillDamage( mSkillInfo.Power_base );
			EasyFind<SoundManager>.instance.PlaySfx (transform, SOUNDIDX.AC_LASTSHOT);
			break;
			
		case GogCharacterBase.ATT_TYPE.SHIELD :
			break;
			
		case GogCharacterBase.ATT_TYPE.SHOT_POW :
			break;
			
		case GogCharacterBase.ATT_TYPE.DEFENCEUP :
			break;
			
		case GogCharacterBase.ATT_TYPE.COOLTIME :
			EasyFind<PvpEnemyTeam>.instance.CoolTimeRate = mSkillInfo.Power_base;
			Invoke( "OffSkill", mSkillInfo.Duration_base );
			
			skillEffect = GlobalUtils.CreateInstObject( "Effects/RealisticEffectsPack/CoolTimeEff",
					"CoolTimeEffect", EasyFind<PvpEnemyTeam>.instance.pvpModel );
			
			skillEffect.transform.localScale = new Vector3( 1.0f, 2.0f, 1.0f );
			skillEffect.SetActive( true );
			break;
		}
	}
	
	/// <summary>
	/// Runs to a point 30 units past the model on the side away from the camera, at model height,
	/// over 1 s, then SkillComplete runs.
	/// </summary>
	public void CheckAttack()
	{
		Transform pvpModel = EasyFind<PvpEnemyTeam>.instance.pvpModel;
		Vector3 dir = (Camera.main.transform.position - pvpModel.position).normalized;
		Vector3 end = pvpModel.position - dir * 30.0f;
		end.y = pvpModel.position.y;
		transform.LookAt( end );
		
		GetComponent<Animation>().Play( "Run" );
		iTween.MoveTo (this.gameObject, iTween.Hash("time",1.0f,"position", end, "onComplete","SkillComplete" ));
	}
	
	/// <summary>
	/// A SLOW character is left active because SlowSkill hides it itself once the wall's duration
	/// ends.
	/// </summary>
	void SkillComplete()
	{
		if( GogCharacterBase.ATT_TYPE.SLOW != mSkillInfo.AttType )
		{
			gameObject.SetActive( false );
		}
	}
	
	/// <summary>
	/// Slows shots and shows the wall for Duration_base seconds, then restores the speed and hides
	/// both the wall and this character.
	/// </summary>
	IEnumerator SlowSkill()
	{
		slow_wall.SetActive( true );
		EasyFind<MatchingTeam>.instance.SetShotSpeed();
		
		yield return new WaitForSeconds( mSkillInfo.Duration_base );
		
		EasyFind<MatchingTeam>.instance.InitShotSpeed();
		slow_wall.SetActive( false );
		gameObject.SetActive( false );
	}
	
	void ShieldOn()
	{
		EasyFind<PvpEnemyTeam>.instance.SetSheldPower( mSkillInfo.Power_base );
		Invoke( "ShieldOff", mSkillInfo.Duration_base );
	}
	
	/// <summary>
	/// A shield power of 0 is how the shield is turned off.
	/// </summary>
	void ShieldOff()
	{
		EasyFind<PvpEnemyTeam>.instance.SetSheldPower( 0 );
	}
	
	/// <summary>
	/// The 0.5 s wait lets the attack animation start before the buff applies. The second wait, the
	/// Attack1 length plus 0.2 s, lets the animation finish before the character runs off.
	/// </summary>
	IEnumerator Skill_PowerUp()
	{
		GetComponent<Animation>().CrossFade( "Attack1" );
		GetComponent<Animation>().CrossFadeQueued( "Stand" );
		
		yield return new WaitForSeconds( 0.5f );
		
		EasyFind<PvpEnemyTeam>.instance.powerUpRate = mSkillInfo.Power_base;
		Invoke( "OffSkill", mSkillInfo.Duration_base );
		
		if( null != skillEffect ) skillEffect.SetActive( true );
		
		yield return new WaitForSeconds( GetComponent<Animation>()["Attack1"].length + 0.2f );
		CheckAttack();
	}

	/// <summary>
	/// OffSkill for SHIELD also calls ShieldOff, so the shield is cleared both by ShieldOff's own
	/// Invoke and by OffSkill after the same duration.
	/// </summary>
	IEnumerator Skill_Shield()
	{
		GetComponent<Animation>().CrossFade( "concen" );
		GetComponent<Animation>().CrossFadeQueued( "Stand" );
		
		yield return new WaitForSeconds( 0.5f );
		
		ShieldOn();
		Invoke( "OffSkill", mSkillInfo.Duration_base );
		
		yield return new WaitForSeconds( GetComponent<Animation>()["concen"].length + 0.2f );
		CheckAttack();
	}
	
	/// <summary>
	/// Destroys any earlier effect first, then creates a fresh one 1 unit above the model, doubled
	/// in height and tipped 90° on X. Its first child spins ping-pong to 180° over 10 s, and a
	/// TweenRotation is added when the prefab lacks one.
	/// </summary>
	IEnumerator Skill_DefenceUp()
	{
		GetComponent<Animation>().CrossFade( "Attack1" );
		GetComponent<Animation>().CrossFadeQueued( "Stand" );
		
		yield return new WaitForSeconds( 0.5f );
		EasyFind<PvpEnemyTeam>.instance.DefenceUpRate = (int)mSkillInfo.Power_base;

		if( skillEffect ) { Destroy( skillEffect ); }
		skillEffect = GlobalUtils.CreateInstObject( "Effects/RealisticEffectsPack/DefenceUpEff",
					"DefenceUpEff", EasyFind<PvpEnemyTeam>.instance.pvpModel );
					
		skillEffect.transform.localPosition = Vector3.up;
		skillEffect.transform.localScale = new Vector3( 1.0f, 2.0f, 1.0f );
		skillEffect.transform.localEulerAngles = new Vector3( 90.0f, 0, 0 );
		skillEffect.SetActive( true );
		
		TweenRotation tr = skillEffect.transform.GetChild( 0 ).gameObject.GetComponent<TweenRotation>();
		if( null == tr )
		{
			tr = skillEffect.transform.GetChild( 0 ).gameObject.AddComponent<TweenRotation>();
		}
		
		tr.to = new Vector3( 0, 180, 0 );
		tr.style = UITweener.Style.PingPong;
		tr.duration = 10;
		
		Invoke( "OffSkill", mSkillInfo.Duration_base );
		
		yield return new WaitForSeconds( GetComponent<Animation>()["Attack1"].length + 0.2f );
		CheckAttack();
	}
	
	IEnumerator Skill_CoolTime()
	{
		yield return null;
	}
	
	/// <summary>
	/// Uses the "Attack" clip rather than "Attack1", both for the crossfade and for the wait before
	/// running off.
	/// </summary>
	IEnumerator Skill_Unbeatable()
	{
		GetComponent<Animation>().CrossFade( "Attack" );
		GetComponent<Animation>().CrossFadeQueued( "Stand" );
		
		yield return new WaitForSeconds( 0.5f );
		
		EasyFind<PvpEnemyTeam>.instance.SkillBeatable = true;
		Invoke( "OffSkill", mSkillInfo.Duration_base );
		
		if( null != skillEffect ) skillEffect.SetActive( true );
		
		yield return new WaitForSeconds( GetComponent<Animation>()["Attack"].length + 0.2f );
		CheckAttack();
	}
	
	/// <summary>
	/// Resets the one value that this skill type changed, then hides any remaining effect.
	/// DEFENCEUP destroys its effect here instead.
	/// </summary>
	void OffSkill()
	{
		switch( mSkillInfo.AttType )
		{
		case GogCharacterBase.ATT_TYPE.SLOW :
			break;
			
		case GogCharacterBase.ATT_TYPE.DAMAGE :
			break;
			
		case GogCharacterBase.ATT_TYPE.SHIELD :
			ShieldOff();
			break;
			
		case GogCharacterBase.ATT_TYPE.SHOT_POW :
			EasyFind<PvpEnemyTeam>.instance.powerUpRate = 0.0f;
			break;
			
		case GogCharacterBase.ATT_TYPE.DEFENCEUP :
			EasyFind<PvpEnemyTeam>.instance.DefenceUpRate = 0;

			if( skillEffect ) { Destroy( skillEffect ); }
			break;
			
		case GogCharacterBase.ATT_TYPE.COOLTIME :
			EasyFind<PvpEnemyTeam>.instance.CoolTimeRate = 0.0f;
			break;
			
		case GogCharacterBase.ATT_TYPE.UNBEATABLE :
			EasyFind<PvpEnemyTeam>.instance.SkillBeatable = false;
			break;
		}
		
		if( null != skillEffect ) skillEffect.SetActive( false );
	}
	
	public void SkillActionStart( GogCharacterBase skillInfo )
	{
		mSkillInfo = skillInfo;
		MoveSkillCharacter();
	}
	
	public void SkillActionStart_Slow( GameObject wall, GogCharacterBase skillInfo )
	{
		slow_wall = wall;
		mSkillInfo = skillInfo;
		MoveSkillCharacter();
	}
	
	/// <summary>
	/// Only stores the data and does not move; PvpSkillPlay deactivates the character right after
	/// this call.
	/// </summary>
	public void SkillActionStart_COINMOUSE( GogCharacterBase skillInfo )
	{
		mSkillInfo = skillInfo;
	}
	
	/// <summary>
	/// The component is added and initialised only on first use, so a reused character does not get
	/// InitSkill's animation event a second time. The arguments are duration, damage distance 4,
	/// and power.
	/// </summary>
	public void SkillActionStart_AUTOBOMB( GogCharacterBase skillInfo )
	{
		mSkillInfo = skillInfo;
		PvpSkill_AutoBomb autoBomb = gameObject.GetComponent<PvpSkill_AutoBomb>();
		if( null == autoBomb ) 
		{
			autoBomb = gameObject.AddComponent<PvpSkill_AutoBomb>();
			autoBomb.InitSkill();
		}
		
		autoBomb.SkillStart( mSkillInfo.Duration_base, 4.0f, (int)mSkillInfo.Power_base, 0 );
	}
	
	/// <summary>
	/// Like SkillActionStart, this stores the data and starts the run-in; the per-type behaviour
	/// happens in MoveComplete.
	/// </summary>
	public void SkillActionStart_SHIELD( GogCharacterBase skillInfo ) 
	{
		mSkillInfo = skillInfo;
		MoveSkillCharacter();
	}
	
	public void SkillActionStart_POWUP( GogCharacterBase skillInfo )
	{
		mSkillInfo = skillInfo;
		MoveSkillCharacter();
	}
	
	public void SkillActionStart_DEFENCEUP( GogCharacterBase skillInfo )
	{
		mSkillInfo = skillInfo;
		MoveSkillCharacter();
	}
	
	public void SkillActionStart_COOLTIME( GogCharacterBase skillInfo )
	{
		mSkillInfo = skillInfo;
		MoveSkillCharacter();
	}
	
	public void SkillActionStart_UNBEATABLE( GogCharacterBase skillInfo )
	{
		mSkillInfo = skillInfo;
		MoveSkillCharacter();
	}
}
