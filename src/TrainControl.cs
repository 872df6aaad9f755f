/*
 * Slides a train along X from startX to endX over time seconds, shaped by curve, while two neon
 * lights flash and an arrival sound plays twice. SetTrainIndex must run before PlayTrain, because
 * LightPlay uses the neon objects it creates.
 */
using System.Collections;
using UnityEngine;

public class TrainControl : MonoBehaviour
{
	public AnimationCurve curve;
	
	public float startX;
	public float endX;
	public float time;
	
	GameObject[] neonGo = new GameObject[2];
	
	AudioClip metroInClip;
	
	float startTime;
	
	bool bMove;
	
	Vector3 startPos;
	
	void Start()
	{
		startPos = transform.position;
		metroInClip = (AudioClip)GlobalUtils.CreateInst<AudioClip>( "Sounds/BGM/Subway" );
	}

	void Update()
	{
		if( bMove && curve.length > 0 )
		{
			// The elapsed fraction is clamped to 0..1, and curve maps it to the X blend. Worked
			// example: with time 4, after 2 s the fraction is 0.5, so x is the blend at
			// curve(0.5). The first frame past time uses fraction 1, then stops, and an empty
			// curve never moves.
			float percentage = Mathf.Lerp( 0.0f, 1.0f, (Time.time - startTime)/time );
			float xPos = Mathf.Lerp( startX, endX, curve.Evaluate( percentage ) );
			transform.position = new Vector3( xPos, startPos.y, startPos.z );
			if( Time.time - startTime > time )
			{
				bMove = false;
			}
		}
	}
	
	/// <summary>
	/// Index 1 puts both lights at z -6.4 and index 2 at z 6.4. Any other index leaves them where
	/// they were instantiated.
	/// </summary>
	public void SetTrainIndex( int idx )
	{
		GameObject go1 = (GameObject)GlobalUtils.CreateInst<GameObject>( "Prefab/MapObject/Metro_Neon" );
		neonGo[0] = GlobalUtils.InstantiateCheck( go1 );
		neonGo[1] = GlobalUtils.InstantiateCheck( go1 );
		
		neonGo[0].SetActive( false );
		neonGo[1].SetActive( false );
		
		if( 1 == idx )
		{
			neonGo[0].transform.position = new Vector3( 6.8f, 4.24f, -6.4f );
			neonGo[1].transform.position = new Vector3( -13.9f, 4.24f, -6.4f );
		}
		else if( 2 == idx )
		{
			neonGo[0].transform.position = new Vector3( 6.8f, 4.24f, 6.4f );
			neonGo[1].transform.position = new Vector3( -13.9f, 4.24f, 6.4f );
		}
	}
	
	public void PlayTrain()
	{
		transform.position = startPos;
		startTime = Time.time;
		bMove = true;

		PlaySound();

		StartCoroutine( LightPlay( 4, 0.5f, 0.5f ) );
		
		// The second sound plays at 70% of the run, for example at 7 s when time is 10.
		Invoke( "PlaySound", 0.7f * time );
	}
	
	/// <summary>
	/// Each cycle shows both lights for t1 and hides them for t2. PlayTrain's 4, 0.5, 0.5 gives
	/// four flashes over 4 s.
	/// </summary>
	IEnumerator LightPlay( int count, float t1, float t2 )
	{
		int i = count;
		
		while( i > 0 )
		{
			neonGo[0].SetActive( true );
			neonGo[1].SetActive( true );
			
			yield return new WaitForSeconds( t1 );
			
			neonGo[0].SetActive( false );
			neonGo[1].SetActive( false );
			
			yield return new WaitForSeconds( t2 );
			
			i--;
		}
	}
	
	void PlaySound()
	{
		EasyFind<SoundManager>.instance.PlaySfx( transform, metroInClip, false, "metroIn" );
	}
}
