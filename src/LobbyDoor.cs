/*
 * Keeps label and model-position references for a lobby door panel and owns at most one spawned
 * model in goModel. Init and OnDisable both destroy that model and clear the reference, so
 * re-initializing or disabling the panel does not leave an old model object in the scene.
 */
using UnityEngine;

public class LobbyDoor : MonoBehaviour 
{
    //=======================================================
    // Public 변수
    //=======================================================
    public UILabel	lbName;
    public UILabel	lbInfo;
    public UILabel  lbTip;
    public Transform modelPos;

    public int tipCount = 6;

    //=======================================================
    // Private 변수
    //=======================================================
    private static int tipNum = 1;
    private GameObject	goModel;


    //=======================================================
    // Custom Function
    //=======================================================	
    // Use this for initialization
    void Start () 
    {
    }
	// Update is called once per frame
	void Update () 
    {
	}

    public void Init(GogCharacterBase char_info)
    {
        if (goModel != null)
        {
            Destroy(goModel);
            goModel = null;
        }
    }

    /// <summary>
    /// Unity calls this each time the component or its object is disabled, so the model is released
    /// even if Init is not called again.
    /// </summary>
    private void OnDisable()
    {
        if (goModel != null)
        {
            Destroy(goModel);
            goModel = null;
        }
    }
}
