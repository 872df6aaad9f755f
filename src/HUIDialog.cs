/*
 * Plays queued lobby dialogs line by line and shows a 3D model for each speaker. BeginDialog loads
 * a dialog set by serial number, and each click on the arrow makes ShowNextDialog advance a
 * 1-based sub index through that set. When the index runs past the entries, CheckNextDialog either
 * begins the next id from the lobby manager's queue or calls FinishDialog. SetDialog places the
 * speaker's model at the left, center or right slot through SetCharacter, which caches one model
 * per slot in dicCharacter and saves its original colors, and grays the slots that are not
 * speaking. FinishDialog clears the models, then opens the achievement page or advances the
 * tutorial step and returns to the home page.
 */
using UnityEngine;
using System.Collections.Generic;
using Data;

public class HUIDialog : HLobbyUIBase
{
	/// <summary>
	/// Reset to 0 in BeginDialog and incremented before each lookup, so the first line shown is key
	/// 1.
	/// </summary>
	int mCurrentDialogSubSN;
	DialogTableManager.DialogSetInfo mInfo;

	UILabel labelName;
	UILabel labelDialog;
	UISprite spriteArrow;

	public Transform tLeft;
	public Transform tRight;
	public Transform tCenter;

	/// <summary>
	/// Original material colors for each slot, captured in SetCharacter in the renderer order of
	/// GetComponentsInChildren, and used by ReturnCharColor to undo graying.
	/// </summary>
	public Color[] cPrevLeft;
	public Color[] cPrevCenter;
	public Color[] cPrevRight;


	/// <summary>
	/// Chooses the exit path in FinishDialog: the achievement page when true, the tutorial step
	/// change and home page when false.
	/// </summary>
	private bool bGoToReward = true;





	void Awake()
	{
		labelName = transform.FindChild("Label_Name").GetComponent<UILabel>();
		labelDialog = transform.FindChild("Label_Text").GetComponent<UILabel>();
		spriteArrow = transform.FindChild("Sprite_Arrow").GetComponent<UISprite>();

		EventDelegate.Set(spriteArrow.GetComponent<UIButton>().onClick, ShowNextDialog);


	}

	public override void SetEnable(bool bEnable)
	{
		base.SetEnable(bEnable);

		// The slot transforms are fetched again on every SetEnable call, replacing any values
		// assigned in the inspector.
		tLeft = transform.FindChild("Models/Pos_Left");
		tCenter = transform.FindChild("Models/Pos_Center");
		tRight = transform.FindChild("Models/Pos_Right");

		// Enabling the page starts processing the queue; with an empty queue FinishDialog runs at
		// once.
		if(bEnable){
			CheckNextDialog();
		}

		mLobbyManager.SetActiveLoadingCircle(false);
		mLobbyManager.DetaileOnOff(false);
	}

	public void BeginDialog(int DialogSN)
	{
		// The reward path is taken only once the tutorial has been exited or cancelled.
		if(TutorialManager.Instance.tutoProgress == TutorialManager.TUTO_PROCESS._EXIT ||
			TutorialManager.Instance.tutoProgress == TutorialManager.TUTO_PROCESS._CANCEL)
		{
			bGoToReward = true;
		}
		else
		{
			bGoToReward = false;
		}

		mInfo = Singleton<Tablesmanager>.Instance.m_DialogTableManager.GetDialog(DialogSN);

		// An unknown id shows a message and ends at once, forced onto the tutorial/home path.
		if(mInfo == null){
			Singleton<MessageBoxUI>.Instance.ShowMessgeBox("No DialogSN : " + DialogSN.ToString(), null, string.Empty);
			bGoToReward = false;
			FinishDialog();
			return;
		}

		mCurrentDialogSubSN = 0;
		ShowNextDialog();
	}

	public void ShowNextDialog()
	{
		SetActiveNextArrow(false);

		mCurrentDialogSubSN++;

		// Example: for keys 1, 2 and 3, clicks show 1, 2 and 3, and the next click reaches 4,
		// which is missing, so the queue is checked. A gap ends the set early: with keys 1 and 3,
		// only key 1 is shown.
		if(!mInfo.mDicDialog.ContainsKey(mCurrentDialogSubSN)){
			CheckNextDialog();
			return;
		}

		SetDialog(mInfo.mDicDialog[mCurrentDialogSubSN]);
		SetActiveNextArrow(true);
	}

	void SetDialog(DialogTableManager.DialogInfo dialogInfo)
	{
		GogCharacterBase characterBaseInfo = null;

		//보유 하고 있다면 보유하고 있는 데이터에서 가져옴
		GogCharacterInfo characterInfo = GogCharacterInven.Instance.GetCharacterOfEvolType(dialogInfo.EvolutionType);
		// The owned character's data is preferred; otherwise the table entry for this evolution
		// type with 1 as the second argument is used.
		if(characterInfo != null){
			characterBaseInfo = characterInfo.m_GogCharacterBase;
		}
		//보유하고 있지 않다면 json 데이터에서 가져옴
		else{
			characterBaseInfo = Tablesmanager.Instance.m_CharacterTableManager.GetCharacterTable(dialogInfo.EvolutionType, 1);
		}


		if(characterBaseInfo != null){
			SetCharacter(characterBaseInfo, dialogInfo.Pos);
			labelName.text = characterBaseInfo.Name;
		}
		else{
			labelName.text = "no data";
		}
		labelDialog.text = dialogInfo.Dialog;

		// The speaking slot gets its saved colors back and the other slots are grayed; any other
		// Pos value leaves all colors unchanged.
		switch (dialogInfo.Pos) 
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

		}

		// This is the same tutorial condition under which SetCharacter spawns no model; here every
		// slot is grayed.
		if(                      TutorialManager.Instance.tutoProgress != TutorialManager.TUTO_PROCESS._CANCEL && 
			                      characterBaseInfo != null &&
			                      characterBaseInfo.Name.Equals("t_character_Name_desc_56") &&  
			                      TutorialManager.Instance.tutoProgress != TutorialManager.TUTO_PROCESS._AGAIN &&
		                          TutorialManager.Instance.tutoProgress != TutorialManager.TUTO_PROCESS._EXIT)
		{
			SetCharColor(tCenter, Color.gray);
			SetCharColor(tRight, Color.gray);
			SetCharColor(tLeft, Color.gray);
		}
	}

	void FinishDialog()
	{
		ReturnCharColor(tLeft, cPrevLeft);
		ReturnCharColor(tCenter, cPrevCenter);
		ReturnCharColor(tRight, cPrevRight);

		// All slot models are destroyed so the next dialog starts with empty slots.
		if(dicCharacter.ContainsKey("L"))
		{
			GlobalUtils.DestroyChildren(tLeft);
			dicCharacter.Remove("L");
		}

		if(dicCharacter.ContainsKey("C"))
		{
			GlobalUtils.DestroyChildren(tCenter);
			dicCharacter.Remove("C");
		}
		
		if(dicCharacter.ContainsKey("R"))
		{
			GlobalUtils.DestroyChildren(tRight);
			dicCharacter.Remove("R");
		}



		if(bGoToReward == true){
			mLobbyManager.OpenPage(StaticObject.LOBBY_PAGE.ACHIEVEMENT);
		}
		else
		{
			// Each *_DIAL step moves to the step that follows it; _END moves to _EXIT, shows the
			// loading circle and requests the tutorial reward, and any other value is left
			// unchanged.
			switch (TutorialManager.Instance.tutoProgress) 
			{
				case TutorialManager.TUTO_PROCESS._TEEM_DIAL:
					TutorialManager.Instance.tutoProgress = TutorialManager.TUTO_PROCESS._TEAMSEETING;
				break;
				case TutorialManager.TUTO_PROCESS._ITEM_DIAL:
					TutorialManager.Instance.tutoProgress = TutorialManager.TUTO_PROCESS._ITEM;
				break;
				case TutorialManager.TUTO_PROCESS._ENC_DIAL:
					TutorialManager.Instance.tutoProgress = TutorialManager.TUTO_PROCESS._ENCHANT;
				break;
				case TutorialManager.TUTO_PROCESS._LVUP_DIAL:
					TutorialManager.Instance.tutoProgress = TutorialManager.TUTO_PROCESS._LEVELUP;
				break;
				case TutorialManager.TUTO_PROCESS._CHAR_DIAL:
					TutorialManager.Instance.tutoProgress = TutorialManager.TUTO_PROCESS._CHARACTER;
				break;
				case TutorialManager.TUTO_PROCESS._END:
					TutorialManager.Instance.tutoProgress = TutorialManager.TUTO_PROCESS._EXIT;
					Singleton<StaticObject>.Instance.lobbyManager.SetActiveLoadingCircle(true);
					TutorialManager.Instance.TutorialGetReward();
				break;


			default:break;
			}
			TutorialManager.Instance.OnDialog = false;
			mLobbyManager.OpenPage(StaticObject.LOBBY_PAGE.HOME);
		}


	}

	void SetActiveNextArrow(bool bActive)
	{
		spriteArrow.gameObject.SetActive(bActive);
	}

	/// <summary>
	/// 캐릭터 모델 셋팅
	/// </summary>
	/// <param name="characterBaseInfo">Character base info.</param>
	/// <param name="pos">L or C or R</param>
	Dictionary<string, DialogCharacterInfo> dicCharacter = new Dictionary<string, DialogCharacterInfo>();
	public class DialogCharacterInfo
	{
		public string pos;
		public int evolType;
		public GameObject model;
	}
	void SetCharacter(GogCharacterBase characterBaseInfo, string pos)
	{
		//튜토리얼 연출에 대한 예외처리
		if(                      TutorialManager.Instance.tutoProgress != TutorialManager.TUTO_PROCESS._CANCEL && 
			                      characterBaseInfo.Name.Equals("t_character_Name_desc_56") &&  
			                      TutorialManager.Instance.tutoProgress != TutorialManager.TUTO_PROCESS._AGAIN &&
		                          TutorialManager.Instance.tutoProgress != TutorialManager.TUTO_PROCESS._EXIT)
		{
			return;
		}

		int evolType = characterBaseInfo.EvolutionType;

		//동일 대상 재등장 처리 : 중복 처리 방지
		if(dicCharacter.ContainsKey(pos) && dicCharacter[pos].evolType == evolType){
			return;
		}

		Transform tParent = null;

		switch (pos) 
		{
		case "L" :
			tParent = tLeft;
			// The slots sit at local x -1, 0 and +1 for left, center and right.
			tLeft.localPosition = Vector3.left;
			
			
			
			// A different character in this slot has its colors restored, its model destroyed and
			// its entry removed before the new one is spawned.
			if(dicCharacter.ContainsKey(pos))
			{
				if(cPrevLeft != null && tLeft.GetComponentInChildren<SkinnedMeshRenderer>() != null)
				{
					ReturnCharColor(tLeft, cPrevLeft);
				}
				
				
				GlobalUtils.DestroyChildren(tLeft);
				dicCharacter.Remove(pos);
			}
			
			break;
			
		case "C" :
			tParent = tCenter;
			tCenter.localPosition = Vector3.zero;
			
			
			if(dicCharacter.ContainsKey(pos))
			{
				
				if(cPrevCenter != null && tCenter.GetComponentInChildren<SkinnedMeshRenderer>() != null)
				{
					ReturnCharColor(tCenter, cPrevCenter);
				}
				
				
				GlobalUtils.DestroyChildren(tCenter);
				dicCharacter.Remove(pos);
			}
			
			break;
			
		case "R" :
			tParent = tRight;
			tRight.localPosition = Vector3.right;
			
			
			if(dicCharacter.ContainsKey(pos))
			{
				
				if(cPrevRight != null && tRight.GetComponentInChildren<SkinnedMeshRenderer>() != null)
				{
					ReturnCharColor(tRight, cPrevRight);
				}
				
				
				GlobalUtils.DestroyChildren(tRight);
				dicCharacter.Remove(pos);
			}
			
			break;
		}
			
		// An unrecognised pos string leaves no parent, so no model is created.
		if(null == tParent)
		{
			return;
		}
		
		string resPath = "Prefab/Character/"+characterBaseInfo.FileName;
		GameObject prefab = GlobalUtils.CreateInst<GameObject>(resPath);
		if(prefab == null)
		{
			Debug.LogError("Failed Resources.Load() : " + resPath);
			return;
		}
		GameObject model = GlobalUtils.InstantiateCheck(prefab);
		model.transform.parent = tParent;
		model.transform.localPosition = Vector3.zero;
		
		model.transform.localRotation = Quaternion.Euler(0, characterBaseInfo.Rotation, 0);
		model.transform.localScale = Vector3.one*characterBaseInfo.Scale;
		if(evolType == 101)	
			model.transform.localPosition = new Vector3(0, 0, -0.8f);

		// Every transform in the hierarchy is assigned the layer, because setting a layer on the
		// root does not change its children.
		Transform[] z = model.GetComponentsInChildren<Transform>() as Transform [];
		for(int i=0; i<z.Length; i++)
		{
			z[i].gameObject.layer = LayerMask.NameToLayer("UI_0");
		}

		DialogCharacterInfo info = new DialogCharacterInfo();
		info.pos = pos;
		info.evolType = evolType;
		info.model = model;
		dicCharacter.Add(pos, info);

		SkinnedMeshRenderer[] l;
		// Colors are captured right after spawning, before any graying, so ReturnCharColor can
		// restore them by renderer index.
		switch (pos) 
		{
		case "L" :
			l = model.GetComponentsInChildren<SkinnedMeshRenderer>();
			cPrevLeft = new Color[l.Length];
			for(int i=0; i<l.Length; i++)
			{
				if(l[i].material.HasProperty("_Color"))
				{
					cPrevLeft[i] = l[i].material.color;
				}
			}
			break;
			
		case "C" :
			l = model.GetComponentsInChildren<SkinnedMeshRenderer>();
			cPrevCenter = new Color[l.Length];
			for(int i=0; i<l.Length; i++)
			{
				if(l[i].material.HasProperty("_Color"))
				{
					cPrevCenter[i] = l[i].material.color;
				}
			}
			break;
		case "R" :
			l = model.GetComponentsInChildren<SkinnedMeshRenderer>();
			cPrevRight = new Color[l.Length];
			for(int i=0; i<l.Length; i++)
			{
				if(l[i].material.HasProperty("_Color"))
				{
					cPrevRight[i] = l[i].material.color;
				}
			}
			break;
		}            
		
		//에니메이션 실행
		model.GetComponent<Animation>().GetComponent<Animation>().wrapMode = WrapMode.Loop;
	}




	void CheckNextDialog()
	{
		// Ids are taken in queue order: the first entry is removed and then begun, and the cleanup
		// here matches FinishDialog apart from the page change.
		if (mLobbyManager.queueDialogEvent.Count <= 0)
		{
			FinishDialog();
		}
		else
		{
			ReturnCharColor(tLeft, cPrevLeft);
			ReturnCharColor(tCenter, cPrevCenter);
			ReturnCharColor(tRight, cPrevRight);
		
			
			if(dicCharacter.ContainsKey("L"))
			{
				GlobalUtils.DestroyChildren(tLeft);
				dicCharacter.Remove("L");
			}
			
			if(dicCharacter.ContainsKey("C"))
			{
				GlobalUtils.DestroyChildren(tCenter);
				dicCharacter.Remove("C");
			}
			
			if(dicCharacter.ContainsKey("R"))
			{
				GlobalUtils.DestroyChildren(tRight);
				dicCharacter.Remove("R");
			}

			int dialid = mLobbyManager.queueDialogEvent[0];
			mLobbyManager.queueDialogEvent.Remove(dialid);
			BeginDialog(dialid);
		}
	}

	/// <summary>
	/// Each renderer is given the color at the same index in prevcolors, so the array must match
	/// the renderer order captured when the model was spawned.
	/// </summary>
	void ReturnCharColor(Transform model, Color[] prevcolors)
	{
		SkinnedMeshRenderer[] testrenders = model.GetComponentsInChildren<SkinnedMeshRenderer>();
		if((testrenders == null && testrenders.Length <= 0) || prevcolors == null)
		{
			return;
		}
		
		for(int i=0; i<testrenders.Length; i++)
		{
			testrenders[i].material.color = prevcolors[i];
		}
	}
	
	/// <summary>
	/// Renderer.material returns a per-renderer material instance, so graying one model does not
	/// change the shared material asset.
	/// </summary>
	void SetCharColor(Transform model, Color color)
	{
		SkinnedMeshRenderer[] testrenders = model.GetComponentsInChildren<SkinnedMeshRenderer>();
		if(testrenders == null)
		{
			return;
		}
		
		for(int i=0; i<testrenders.Length; i++)
		{
			testrenders[i].material.color = color;
		}
	}
}
