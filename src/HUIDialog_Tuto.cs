/*
 * Plays queued tutorial dialogs with 3D character models posed at left, center and right slots.
 * Enabling the panel pops the next serial number from queueDialogEvent, BeginDialog loads that
 * dialog set, and ShowNextDialog steps through its lines from sub-number 1 on each arrow click.
 * Each line spawns or reuses the speaker's model, writes name and text, and grays the other slots
 * using colors saved per slot at spawn time. When a set runs out the next queued set starts, and
 * with an empty queue FinishDialog restores colors, destroys the models and hands control back to
 * TutorialManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class HUIDialog_Tuto : HLobbyUIBase
{
	/// <summary>
	/// Current dialog set; ShowNextDialog looks up its lines by mCurrentDialogSubSN, which counts
	/// up from 1.
	/// </summary>
	DialogTableManager.DialogSetInfo mInfo;
	int				 mCurrentDialogSubSN;
	
	public class DialogCharacterInfo
	{
		public string	pos;
		public int		evolType;
		public GameObject		model;
	}
	/// <summary>
	/// Models on screen keyed by slot code "L", "C" or "R"; SetCharacter uses it to skip respawning
	/// the same evolution type and FinishDialog to know which slots to clear.
	/// </summary>
	Dictionary< string, DialogCharacterInfo >	dicCharacter = new Dictionary<string, DialogCharacterInfo>();
	
	UILabel		labelName;
	UILabel		labelDialog;

	UISprite	spriteArrow;
	
	public Transform tLeft;
	public Transform tRight;
	public Transform tCenter;

	/// <summary>
	/// Saved material colors of each slot's model, one entry per SkinnedMeshRenderer in
	/// GetComponentsInChildren order, so graying can be undone.
	/// </summary>
	public Color[] cPrevLeft;
	public Color[] cPrevCenter;
	public Color[] cPrevRight;
	
	bool bGoToReward = true;

	public List<int> queueDialogEvent;

	public Transform tutoBG;

	void Awake()
	{
		labelName	= transform.FindChild("Dial/Label_Name").GetComponent<UILabel>();
		labelDialog = transform.FindChild("Dial/Label_Text").GetComponent<UILabel>();
		
		spriteArrow	= transform.FindChild("Dial/Sprite_Arrow").GetComponent<UISprite>();
		
		// Clicking the arrow advances to the next line; the arrow is hidden while ShowNextDialog
		// works and shown again once a line is displayed.
		EventDelegate.Set(spriteArrow.GetComponent<UIButton>().onClick, ShowNextDialog);
	}
	
	public override void SetEnable(bool bEnable)
	{
		base.SetEnable(bEnable);
		
		tLeft = transform.FindChild("Dial/Models/Pos_Left");
		tCenter = transform.FindChild("Dial/Models/Pos_Center");
		tRight = transform.FindChild("Dial/Models/Pos_Right");

		if ( Singleton<StaticObject>.Instance.cameraMode == StaticObject.eCameraMode.VER_STANDARD )
		{
			transform.localScale = Vector3.one;
		}
		else
		{
			transform.localScale = new Vector3(0.5f, 1f, 1f);
		}

		// Enabling starts the next queued dialog set, or finishes at once if the queue is empty.
		if (bEnable == true)
		{
			CheckNextDialog();
		}
	}
	
	public void BeginDialog( int DialogSN  )
	{
	  // bGoToReward ends up true only when tutorial progress is _EXIT or _CANCEL, and a missing
	  // dialog set forces it back to false.
	  if (TutorialManager.Instance.tutoProgress != TutorialManager.TUTO_PROCESS._EXIT
	       &&	TutorialManager.Instance.tutoProgress != TutorialManager.TUTO_PROCESS._CANCEL)
		{
			bGoToReward = false;
		}
		else
		{
			bGoToReward = true;
		}
		mInfo = Singleton<Tablesmanager>.Instance.m_DialogTableManager.GetDialog( DialogSN );
		if ( mInfo == null )
		{
			// An unknown serial number shows a message box and ends the dialog through
			// FinishDialog without starting any other queued set.
			Singleton<MessageBoxUI>.Instance.ShowMessgeBox("No DialogSN : "+DialogSN.ToString(), null);
			bGoToReward = false;
			FinishDialog();
			return;
		}
		
		mCurrentDialogSubSN		= 0; // 1부터 시작
		ShowNextDialog();
	}
	
	public void ShowNextDialog()
	{
		// 다음 레이블 화살표 숨기고
		SetActiveNextArrow(false);
		
		// 숫자 증가시키고
		++mCurrentDialogSubSN;
		
		// 다음 정보가 없으면 다이얼로그 끝
		if ( mInfo.mDicDialog.ContainsKey(mCurrentDialogSubSN) == false )
		{
			// Sub-numbers must run consecutively from 1: the first missing key ends the set, e.g.
			// keys 1, 2, 4 stop after 2.
			CheckNextDialog();
			return;
		}
		
		// 다음 정보가 있으면 해당 다이얼로그 창 보여주고
		SetDialog( mInfo.mDicDialog[mCurrentDialogSubSN] );
		
		// 다음 레이블 화살표 활성화
		SetActiveNextArrow(true);
	}
	
	void SetDialog( DialogTableManager.DialogInfo dialogInfo )
	{
		GogCharacterBase info = null;
		// The speaker's data comes from the player's owned character of that evolution type when
		// there is one, otherwise from the character table with the second argument 1.
		GogCharacterInfo charInven = Singleton<GogCharacterInven>.Instance.GetCharacterOfEvolType(dialogInfo.EvolutionType);
		if (charInven != null)
		{
			info = charInven.m_GogCharacterBase;
		}
		else 
		{
			info = Singleton<Tablesmanager>.Instance.m_CharacterTableManager.GetCharacterTable(dialogInfo.EvolutionType, 1);
		}
		if ( info != null )
		{
			SetCharacter( info, dialogInfo.Pos ); // 그림을 올린다
			labelName.text = info.Name;
		}
		else
		{
			labelName.text = "no data";
		}
		
		labelDialog.text = dialogInfo.Dialog;

		// Runs after SetCharacter so a new speaker's colors were saved ungrayed; the speaking slot
		// gets its saved colors back and the other two are tinted gray. An unknown Pos leaves all
		// colors as they were.
		switch(dialogInfo.Pos)
		{
			case "L":
				ReturnCharColor(tLeft, cPrevLeft);
				SetCharColor(tCenter, Color.gray);
				SetCharColor(tRight, Color.gray);
				break;
			case "C":
				SetCharColor(tLeft, Color.gray);
				ReturnCharColor(tCenter, cPrevCenter);
				SetCharColor(tRight, Color.gray);
				break;
			case "R":
				SetCharColor(tLeft, Color.gray);
				SetCharColor(tCenter, Color.gray);
				ReturnCharColor(tRight, cPrevRight);
				break;
			default:
				break;
		}
		// A character whose Name equals this key is never spawned by SetCharacter and, when
		// speaking, grays all three slots.
		if (info != null && info.Name.Equals ("t_character_Name_desc_56"))
		{
			SetCharColor(tCenter, Color.gray);
			SetCharColor(tRight, Color.gray);
			SetCharColor (tLeft, Color.gray);
		}
	}

	void FinishDialog()
	{
		// Colors are restored before the models are destroyed; slots never filled are skipped by
		// the dicCharacter checks.
		ReturnCharColor (tLeft, cPrevLeft);
		ReturnCharColor (tCenter, cPrevCenter);
		ReturnCharColor (tRight, cPrevRight);
	
		if (dicCharacter.ContainsKey ("L"))
		{
			GlobalUtils.DestroyChildren (tLeft);
			dicCharacter.Remove("L");
		}
		if (dicCharacter.ContainsKey ("C"))
		{
			GlobalUtils.DestroyChildren(tCenter);
			dicCharacter.Remove("C");
		}
		if (dicCharacter.ContainsKey ("R"))
		{
			GlobalUtils.DestroyChildren(tRight);
			dicCharacter.Remove("R");
		}

		// This runs both when the queue is exhausted and when a dialog set is missing.
		TutorialManager.Instance.missionTutoDial = false;
		TutorialManager.Instance.OnDialog = false;
		TutorialManager.Instance.DialogOff ();
	}
	
	// 다음 화살표를 보일지 감출지
	void SetActiveNextArrow(bool bActive)
	{
		spriteArrow.gameObject.SetActive( bActive );
	}
	
	void SetCharacter( GogCharacterBase characterBaseInfo, string pos )
	{		
		int evolType = characterBaseInfo.EvolutionType;
		
		// 이미 해당 펫 띄워져 있으면 패스
		if ( dicCharacter.ContainsKey(pos) == true && dicCharacter[pos].evolType == evolType )
			return;

		// This character keeps whatever model is already in the slot, since the return comes
		// before any old model is removed.
		if (characterBaseInfo.Name.Equals ("t_character_Name_desc_56"))
		{
			return;
		}

		Transform tModelRespawnPos = null;
		
		switch (pos)
		{
		case "L":
			tModelRespawnPos = tLeft;
			// Left and right slots sit 1.6 units either side of the center slot at zero; the
			// position is reset on every spawn.
			tLeft.localPosition = ( Vector3.left * 1.6f );
			
			// 해당 위치 모델이 존재하면 파괴
			if ( dicCharacter.ContainsKey(pos) == true )
			{
				// The old model's colors are put back from the saved array, when both exist,
				// before its children are destroyed and its entry removed.
				if(cPrevLeft != null && tLeft.GetComponentInChildren<SkinnedMeshRenderer>() != null)
				{
					ReturnCharColor(tLeft, cPrevLeft);
				}
				GlobalUtils.DestroyChildren( tLeft );
				dicCharacter.Remove(pos);
			}
			break;
		case "C":
			tModelRespawnPos = tCenter;
			tCenter.localPosition = ( Vector3.zero );
			
			if ( dicCharacter.ContainsKey(pos) == true )
			{
				if(cPrevCenter != null && tCenter.GetComponentInChildren<SkinnedMeshRenderer>() != null)
				{
					ReturnCharColor(tCenter, cPrevCenter);
				}
				GlobalUtils.DestroyChildren( tCenter );
				dicCharacter.Remove(pos);
			}
			break;
		case "R":
			tModelRespawnPos = tRight;
			tRight.localPosition = ( Vector3.right * 1.6f );
			
			if ( dicCharacter.ContainsKey(pos) == true )
			{
				if(cPrevRight != null && tRight.GetComponentInChildren<SkinnedMeshRenderer>() != null)
				{
					ReturnCharColor(tRight, cPrevRight);
				}
				GlobalUtils.DestroyChildren( tRight );
				dicCharacter.Remove(pos);
			}
			break;
		}
		
		if ( tModelRespawnPos == null )
			return;
		
		// 해당 펫 찾으면
		string strResource = "Prefab/Character/"+characterBaseInfo.FileName;
		// The model is loaded from Prefab/Character/ plus the table FileName; a failed load logs
		// an error and leaves the slot empty.
		GameObject prefModel = GlobalUtils.CreateInst<GameObject>(strResource);
		if ( prefModel == null )
		{
			Debug.LogError("Failed Resources.Load() : "+strResource);
			return;
		}
		
		// 생성해 보고
		GameObject petModel = (GameObject)GlobalUtils.InstantiateCheck(prefModel);

		// 생성한 모델에 다양한 스탯 정보 넣어줌
		petModel.transform.parent = tModelRespawnPos;
		petModel.transform.localPosition = Vector3.zero;
		petModel.transform.localRotation = Quaternion.Euler( 0f, characterBaseInfo.Rotation, 0f );
		petModel.transform.localScale = (Vector3.one) * characterBaseInfo.Scale;
		
		petModel.transform.localScale = new Vector3(3.5f, 3.5f, 3.5f);
		
		// 정보를 클래스에 넣고 저장해두고
		DialogCharacterInfo charInfo = new DialogCharacterInfo();
		charInfo.pos		= pos;
		charInfo.evolType	= evolType;
		charInfo.model		= petModel;
		
		dicCharacter.Add(pos, charInfo);
		
		switch (pos)
		{
		case "L":
			Renderer[] renderers = petModel.GetComponentsInChildren<SkinnedMeshRenderer>();
			
			// Colors are captured right after instantiation, before any graying, so they hold the
			// prefab's own material colors.
			cPrevLeft = new Color[renderers.Length];
			
			for( int i = 0; i < renderers.Length; i++)
			{
				cPrevLeft[i] = renderers[i].material.color;
			}
			break;
		case "C":
			Renderer[] renderers1 = petModel.GetComponentsInChildren<SkinnedMeshRenderer>();
			
			cPrevCenter = new Color[renderers1.Length];
			
			for( int i = 0; i < renderers1.Length; i++)
			{
				cPrevCenter[i] = renderers1[i].material.color;
			}
			break;
		case "R":
			Renderer[] renderers2 = petModel.GetComponentsInChildren<SkinnedMeshRenderer>();
			
			cPrevRight = new Color[renderers2.Length];
			
			for( int i = 0; i < renderers2.Length; i++)
			{
				cPrevRight[i] = renderers2[i].material.color;
			}
			break;
		}

		// 캐릭터 애니메이션 끝나면 애니멍ㄴ메션 처음부터 반복
		((Animation)petModel.GetComponent<Animation>()).GetComponent<Animation>().wrapMode = WrapMode.Loop;
		// 모델 레이어 변경
		Transform[] childs = petModel.GetComponentsInChildren<Transform>();
		for (int j=0; j<childs.Length; ++j)
			childs[j].gameObject.layer = LayerMask.NameToLayer("UI_0");
	}
	
	// 대화 창이 다 지나갔다면 연결된 대화(대화뭉치) 이벤트가 있나 검색하고 있으면 그거 띄워주고
	// 없으면 대화를 마친다
	void CheckNextDialog()
	{
		// Sets play in the order they were queued; each is removed from the front before it
		// starts.
		if(queueDialogEvent.Count > 0)
		{
			int evtSN = queueDialogEvent[0];
			queueDialogEvent.RemoveAt(0);
			BeginDialog(evtSN);
		}
		else
		{
			FinishDialog();
		}
	}
	void ReturnCharColor(Transform model, Color[] prevcolors)
	{
		SkinnedMeshRenderer[] renderers = model.GetComponentsInChildren<SkinnedMeshRenderer>();
		
		if (renderers == null && renderers.Length<=0)
			return;
		// Without saved colors nothing changes; otherwise each renderer takes the color at its own
		// index, so the array must come from a model with the same renderer layout.
		if (prevcolors == null)
			return;
		
		for( int i = 0; i < renderers.Length; i++)
		{
			renderers[i].material.color = prevcolors[i];
		}
	}
	void SetCharColor(Transform model, Color color)
	{
		SkinnedMeshRenderer[] renderers = model.GetComponentsInChildren<SkinnedMeshRenderer>();
		
		if (renderers == null)
			return;
		
		// Every renderer's material gets the same flat color, e.g. gray for a slot that is not
		// speaking.
		for( int i = 0; i < renderers.Length; i++)
		{
			renderers[i].material.color = color;
		}
	}
}
