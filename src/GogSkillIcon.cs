/*
 * Shows one skill button with its remaining uses, spends one use per click through
 * MatchingTeam.PlaySkill, and greys the button out once no uses remain.
 */
using UnityEngine;

public class GogSkillIcon : MonoBehaviour {
	public int index;
	public int playCount;

	private string fileName;

	void Start(){
		EventDelegate.Set(GetComponent<UIButton>().onClick, OnPressButton);		
		UIEventListener.Get(gameObject);
	}

	void Update(){
		if(Input.GetMouseButtonDown(0))
		{
			// Clears the hover-based isUIClick flag half a second after any mouse press.
			Invoke("UIClickReset", 0.5f);
		}
	}

	public void SetIconPosition(int idx, GogCharacterBase info){
		index = idx;
		// Fixed positions by slot index; any other index keeps the current position.
		switch(idx) {
			case 0: //네 번째 줄
				transform.localPosition = new Vector3(870f, -430f, 0);
				break;
			case 1: //세 번째 줄
				transform.localPosition = new Vector3(870f, -300f, 0);
				break;
			case 2: //두 번째 줄
				transform.localPosition = new Vector3(870f, -170f, 0);
				break;
			case 3: //첫 번째 줄
				transform.localPosition = new Vector3(870f, -40f, 0);
				break;
			case 4: //단일
				transform.localPosition = new Vector3(870f, 90f, 0);
				break;
			case 5: //우측 여섯번째 줄
				transform.localPosition = new Vector3(730f, -430f, 0);
				break;
			case 6: //우측 다섯번째 줄
				transform.localPosition = new Vector4(730f, -300f, 0);
				break;
		}

		transform.localScale = Vector3.one;
		fileName = info.FileName;
		GetComponent<UISprite>().spriteName = info.FileName;
		transform.Find("Mask").GetComponent<UISprite>().spriteName = info.FileName;
		// Remaining uses start at the base info's Star value and are shown in the Star label.
		playCount = info.Star;
		transform.Find("Star").GetComponent<UILabel>().text = playCount.ToString();
	}

	public void OnPressButton(){
		// Clicks with no uses left do nothing; otherwise the count drops before the skill plays,
		// so a count of 1 allows exactly one more use.
		if(playCount <= 0) 
			return ;

		playCount--;
		EasyFind<MatchingTeam>.instance.PlaySkill(index);
		
		transform.Find("Star").GetComponent<UILabel>().text = playCount.ToString();
	}

	// 사용가능 횟수가 남지 않았을 경우 스킬 버튼을 눌러도 반응이 없도록 함
	public void SetSkillDisable()
	{
		// 사용 횟수가 남지 않았을 경우를 확인하여 함수를 리턴함
		if(playCount > 0) 
			return ;
		
		// Does nothing while uses remain; otherwise disabling the collider stops clicks, and the
		// Sprite child gets the file name's part before the first underscore, tinted gray.
		GetComponent<BoxCollider>().enabled = false;
		string gray = fileName.Split(new char[]{'_'})[0];
		transform.Find("Sprite").GetComponent<UISprite>().spriteName = gray;
		transform.Find("Sprite").GetComponent<UISprite>().color = Color.gray;
	}
	
	public void OnHover (bool s)
	{
		// Hovering sets isUIClick on MatchingTeam; it is cleared when the pointer leaves or half a
		// second after a press.
		EasyFind<MatchingTeam>.instance.isUIClick = s;
	}

	void UIClickReset()
	{
		EasyFind<MatchingTeam>.instance.isUIClick = false;
	}
}
