/*
 * Connects a reload button to MatchingTeam: a click calls ClickReload, hovering sets isUIClick,
 * and isUIClick is cleared 0.5 s after any click or left mouse press.
 */
using UnityEngine;

public class ReloadIcon : MonoBehaviour {

    void Start(){
        EventDelegate.Set(GetComponent<UIButton>().onClick, new EventDelegate.Callback(OnClickButton));
        UIEventListener.Get(this.gameObject);
    }

    void Update(){
        if(Input.GetMouseButtonDown(0)) {
            Invoke("UIClickReset",  0.5f);
        }
    }

    public void OnHover(bool s) {
        EasyFind<MatchingTeam>.instance.isUIClick = s;
    }

    void OnClickButton(){
        EasyFind<MatchingTeam>.instance.ClickReload();
        Invoke("UIClickReset", 0.5f);
    }
    void UIClickReset() {
        EasyFind<MatchingTeam>.instance.isUIClick = false;
    }
}
