/*
 * Loops a simple NGUI tween on a target object through four phases driven by chained coroutines.
 * Each DoAni call starts the tween for the current phase and then schedules DoNextAni, which
 * waits, moves to the next phase and calls DoAni again. Start records the target's initial
 * position and scale, and the return half of the cycle tweens back to them. Once enableAni is
 * false, the loop ends at its next step.
 */
using UnityEngine;
using System.Collections;

public class HUISimpleAni : MonoBehaviour {
	
	public enum AniType {
		NONE,
		ALPHA,
		MOVE_LEFT_RIGHT,
		MOVE_UP_DOWN,
		SCALE_UP_DOWN
	}
	
	/// <summary>
	/// FORMER tweens away from the start state and LATTER tweens back, while the INTERVAL phases
	/// start no tween and only wait. With the defaults one full cycle takes 0.5 + 0.2 + 0.5 + 0.2 =
	/// 1.4 seconds.
	/// </summary>
	enum Phase {
		FORMER,
		INTERVAL1,
		LATTER,
		INTERVAL2
	}
	
	//PUBLIC
	public AniType aniType;
	public GameObject tweenTarget;
	public float timePerHalfCycle = 0.5f;
	public float timeHalfCycleInterval = 0.2f;
	
	public int pixelDistance = 10;
	public float scaleFactor = 1.2f;
	public float alphaFrom = 1.0f;
	public float alphaTo = 0;
	
	public float speedRotate = 1;
	
	Vector3 initPos;
	Vector3 initScale;
	
	bool mEnableAni = true;
	public bool enableAni {
		get {
			return mEnableAni;
		}
		set {
			mEnableAni = value;
			if(mEnableAni) {
				DoAni();
			}
		}
	}
	
	Phase aniPhase;
	
	void Start() {
		if(tweenTarget == null) {
			tweenTarget = this.gameObject;
		}
		initPos = tweenTarget.transform.localPosition;
		initScale = tweenTarget.transform.localScale;
		DoAni();
	}
	
	void OnEnable() {
		DoAni();
	}
	
	public void Play() {
		aniPhase = Phase.FORMER;
		DoAni();
	}
	
	public void Stop() {
		this.StopAllCoroutines();
		enableAni = false;
	}
	
	void DoAni() {
		if(!enableAni) {
			return;
		}
		if(aniType == AniType.NONE) {
			return;
		}
		if(tweenTarget == null) {
			return;
		}
		switch(aniType) {
		case AniType.ALPHA:
			if(aniPhase == Phase.FORMER) {
				TweenAlpha.Begin(tweenTarget, timePerHalfCycle, alphaTo);
			}
			else if(aniPhase == Phase.LATTER) {
				TweenAlpha.Begin(tweenTarget, timePerHalfCycle, alphaFrom);
			}
			break;
		case AniType.MOVE_UP_DOWN:
			
			if(aniPhase == Phase.FORMER) {
				// Moves up by pixelDistance, for example from (0,0) to (0,10) with the default of
				// 10. The left-right case below subtracts on x instead.
				TweenPosition.Begin(tweenTarget, timePerHalfCycle, initPos + new Vector3(0, pixelDistance));
			}
			else if(aniPhase == Phase.LATTER) {
				TweenPosition.Begin(tweenTarget, timePerHalfCycle, initPos);
			}
			break;
		case AniType.MOVE_LEFT_RIGHT:
			if(aniPhase == Phase.FORMER) {
				TweenPosition.Begin(tweenTarget, timePerHalfCycle, initPos - new Vector3(pixelDistance, 0));
			}
			else if(aniPhase == Phase.LATTER) {
				TweenPosition.Begin(tweenTarget, timePerHalfCycle, initPos);
			}
			break;
		case AniType.SCALE_UP_DOWN:
			
			if(aniPhase == Phase.FORMER) {
				// The target size is absolute, scaleFactor times one, and is not relative to
				// initScale.
				TweenScale.Begin(tweenTarget, timePerHalfCycle, scaleFactor * Vector3.one);
			}
			else if(aniPhase == Phase.LATTER) {
				TweenScale.Begin(tweenTarget, timePerHalfCycle, initScale);
			}
			break;
		}
		switch(aniPhase) {
		case Phase.FORMER:
			{
				StartCoroutine( DoNextAni(timePerHalfCycle, Phase.INTERVAL1) );
			}
			break;
		case Phase.INTERVAL1:
			{
				StartCoroutine( DoNextAni(timeHalfCycleInterval, Phase.LATTER) );
			}
			break;
		case Phase.LATTER:
			StartCoroutine( DoNextAni(timePerHalfCycle, Phase.INTERVAL2) );
			break;
		case Phase.INTERVAL2:
			StartCoroutine( DoNextAni(timeHalfCycleInterval, Phase.FORMER) );
			break;
		}
	}
	
	IEnumerator DoNextAni(float timeWait, Phase nextPhase) {
		yield return new WaitForSeconds(timeWait);
		aniPhase = nextPhase;
		DoAni();
	}
	
	/// <summary>
	/// Starts the LATTER tween back to the initial position, scale or alphaFrom. Stop then cancels
	/// the scheduled next phase and turns the loop off.
	/// </summary>
	public void Reset() {
		aniPhase = Phase.LATTER;
		DoAni();
		this.Stop();
	}
}
