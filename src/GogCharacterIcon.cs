/*
 * Places one character-select toggle icon, sets its sprites from a file name, and forwards
 * selection and hover state to MatchingTeam.
 */
using UnityEngine;

public class GogCharacterIcon : MonoBehaviour {
	public int index;
	public Vector3[] position;

	void Start(){
		// Selecting the toggle makes this slot the selected character; deselection is ignored.
		EventDelegate.Set(GetComponent<UIToggle>().onChange, OnToggleChange);		
		UIEventListener.Get(gameObject);
	}

	void Update(){
		if(Input.GetMouseButtonDown(0))
		{
			// Each mouse press schedules isUIClick to be cleared half a second later, so the flag
			// set by OnHover does not stay true.
			Invoke("UIClickReset", 0.5f);
		}
	}

	public void SetIconPosition(int idx, string fileName){
		index = idx;

		// Inspector positions take priority; only indices beyond the array use the fixed layout,
		// with even indices at one x and odd at another, and indices above 6 keep the current
		// position.
		if(idx < position.Length)
		{
			transform.localPosition = position[idx];
		}
		else
		{
			switch(idx) {
				case 0:
					transform.localPosition = new Vector3(-870f, -429.9994f, 0);
					break;
				case 2:
					transform.localPosition = new Vector3(-870f, -260.0011f, 0);
					break;
				case 4:
					transform.localPosition = new Vector3(-870f, -89.99863f, 0);
					break;
				case 6:
					transform.localPosition = new Vector3(-870f, 79.99969f, 0f);
					break;
				case 1:
					transform.localPosition = new Vector3(-728f, -345.9993f, 0);
					break;
				case 3:
					transform.localPosition = new Vector3(-728f, -176.001f, 0);
					break;
				case 5:
					transform.localPosition = new Vector3(-728f, -5.998535f, 0);
					break;
			}
		}
		transform.localScale = Vector3.one;
		// The part before the first underscore names the sprite for the icon and its Sprite and
		// Mask children.
		string spliteName = fileName.Split(new char[]{'_'})[0];
		
		GetComponent<UISprite>().spriteName = spliteName;
		GetComponent<UISprite>().MakePixelPerfect();
		transform.Find("Sprite").GetComponent<UISprite>().spriteName = spliteName;
		transform.Find("Sprite").GetComponent<UISprite>().MakePixelPerfect();
		transform.Find("Mask").GetComponent<UISprite>().spriteName = spliteName;
		transform.Find("Mask").GetComponent<UISprite>().MakePixelPerfect();
	}

	void OnToggleChange(){
		if(UIToggle.current.value){			
			EasyFind<MatchingTeam>.instance.ChangeSelectedCharacter(index);
		}
	}
	
	public void OnHover (bool s)
	{
		EasyFind<MatchingTeam>.instance.isUIClick = s;
	}

	void UIClickReset()
	{
		EasyFind<MatchingTeam>.instance.isUIClick = false;
	}
}
