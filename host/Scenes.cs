// The scenes the code loads, as the editor would have saved them: each builder lists the roots, their children and their real classes.
// Objects are made through Engine.SceneObject paths, so what a builder leaves out is filled with blank placeholders on use.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	public const string Intro = "Intro";

	public static void Register()
	{
		Engine.RegisterScene(Intro, BuildIntro);
		RegisterLobby();
		RegisterStage();
		RegisterBattle();
		RegisterInfinity();
	}

	// Title, sign-in, login and prologue (IntroManager drives it; AuthLogIn.Awake starts the server status check).
	static void BuildIntro()
	{
		// Roots whose Awake others use come first (Singleton<T>.Instance finds only active objects).
		Root("StaticObject", typeof(StaticObject));
		Root("Tablesmanager", typeof(Tablesmanager));
		Root("AdbrixManager", typeof(AdbrixManager), typeof(DontDestroy));

		GameObject msgBox = Root("MessageBoxUI", typeof(MessageBoxUI));
		MessageBoxUI box = msgBox.GetComponent<MessageBoxUI>();
		// Disabled, so a host "click" on it reports "collider disabled".
		Obj(msgBox, "Collider", typeof(BoxCollider)).GetComponent<BoxCollider>().enabled = false;
		GameObject boxRoot = Obj(msgBox, "Collider/MessageBox", typeof(UIPanel));
		// Hidden until a message is shown.
		boxRoot.SetActive(false);
		Use(ref box.m_MessageboxUIRoot, boxRoot);
		Use(ref box.m_rootPanel, boxRoot.GetComponent<UIPanel>());
		Use(ref box.m_Text, Obj(boxRoot, "Label", typeof(UILabel)).GetComponent<UILabel>());
		Use(ref box.OnCancle, Obj(boxRoot, "OnCancle", typeof(UIPanel)));
		Use(ref box.NonCancle, Obj(boxRoot, "NonCancle", typeof(UIPanel)));
		Use(ref box.OnQuit, Obj(boxRoot, "OnQuit", typeof(UIPanel)));
		// Each panel has its own Button_OK object; all of them call OKClick.
		Button(box.OnCancle, "Button_OK", box, "OKClick");
		Button(box.OnCancle, "Button_Cancel", box, "CancelClick");
		Button(box.NonCancle, "Button_OK", box, "OKClick");
		Button(box.OnQuit, "Button_OK", box, "OKClick");
		Button(box.OnQuit, "Button_Quit", box, "QuitClick");

		GameObject firstLoad = Root("FirstLoadProcess", typeof(FirstLoadProcess));
		FirstLoadProcess loadProcess = firstLoad.GetComponent<FirstLoadProcess>();
		Use(ref loadProcess.progress, Obj(firstLoad, "Progress"));
		Obj(loadProcess.progress, "Sprite_background_W", typeof(UISprite));
		Obj(loadProcess.progress, "Sprite_background_B", typeof(UISprite)).SetActive(false);
		Use(ref loadProcess.loading_spinner, Obj(firstLoad, "Spinner", typeof(UISprite)));
		loadProcess.loading_spinner.SetActive(false);

		GameObject ui = Root("1-UI Root (2D)", typeof(IntroManager), typeof(PrologueData), typeof(PrologueManager));
		IntroManager intro = ui.GetComponent<IntroManager>();
		// Kept disabled until the prologue is started.
		ui.GetComponent<PrologueManager>().enabled = false;
		Obj(ui, "UICamera", typeof(Camera), typeof(UICamera));
		Obj(ui, "MenuUIs/0.0_Title/0_Sprite_BG", typeof(UITexture));
		Obj(ui, "MenuUIs/0.0_Title/1_Sprite_LOGO", typeof(UITexture), typeof(TweenAlpha)).SetActive(false);
		Use(ref intro.serverstatus, Obj(ui, "MenuUIs/0.0_Title/server_status_label", typeof(UILabel)).GetComponent<UILabel>());
		Use(ref intro.touchtostart, Button(ui, "MenuUIs/0.0_Title/TouchToStart", intro, "TouchClick"));
		Obj(intro.touchtostart, "Label", typeof(UILabel)).GetComponent<UILabel>().text = "Touch to Start";
		GameObject update = Button(ui, "MenuUIs/0.0_Title/UpdateBtn", intro, "UpdateButtonClick");
		// The update button stays active but shows nothing, and clicks on it are refused.
		update.AddComponent<UISprite>().enabled = false;
		update.GetComponent<BoxCollider>().enabled = false;
		Obj(update, "Label", typeof(UILabel)).GetComponent<UILabel>().enabled = false;
		Use(ref intro.grbsprite, Obj(ui, "MenuUIs/0.0_Title/GRB", typeof(UISprite)));
		Use(ref intro.goAge, Obj(ui, "MenuUIs/0.0_Title/Age", typeof(UISprite)));
		Obj(ui, "MenuUIs/GameInfoText", typeof(UILabel));
		Add(intro.m_NickNameUI, new[] { typeof(WordFilter), typeof(NickNameCreate) }).SetActive(false);
		Obj(ui, "Panel");
		Obj(ui, "OutGameCursor/Sprite", typeof(UISprite));

		// The prologue's 33 parts, shown in turn by PrologueManager; each holds a label (taking, in order, the captions
		// PrologueData downloads) and the fade its parts run.
		GameObject prologue = Obj(ui, "ProloguePanel", typeof(UIPanel));
		prologue.SetActive(false);
		PrologueManager pm = ui.GetComponent<PrologueManager>();
		// There is one part per slot of _object, named "0", "1", and so on. Each part is hidden
		// with its fade disabled.
		for (int i = 0; i < pm._object.Length; i++)
		{
			pm._object[i] = Obj(prologue, i.ToString(), typeof(UILabel), typeof(TweenAlpha));
			pm._object[i].GetComponent<TweenAlpha>().enabled = false;
			pm._object[i].SetActive(false);
		}
		Button(prologue, "Button_Skip", pm, "onSkip");

		GameObject auth = Root("AuthLogIn", typeof(AuthLogIn));
		AuthLogIn login = auth.GetComponent<AuthLogIn>();
		Use(ref login.panel, Obj(auth, "Panel"));
		Use(ref login.goGuest, Button(login.panel, "Button_Guest", login, "GuestSignIn"));
		Use(ref login.goGoogle, Button(login.panel, "Button_Google", login, "GoogleSignIn"));
		Use(ref login.goFacebook, Button(login.panel, "Button_Facebook", login, "FacebookSignIn"));

		// Roots are activated in the order Root made them, so Awake runs in that order.
		Activate();
	}

	/// <summary>
	/// Roots of the scene being built. Every builder must end with Activate, which empties this
	/// list.
	/// </summary>
	static readonly List<GameObject> loading = new List<GameObject>();

	// A root of the scene, inactive until Activate: every object exists before the first Awake, as when Unity loads a scene.
	static GameObject Root(string name, params Type[] components)
	{
		GameObject go = Engine.SceneObject(name);
		// Deactivated before any component is added, so no Awake runs before Activate.
		go.SetActive(false);
		loading.Add(go);
		return Add(go, components);
	}

	// The object at path under parent (made on the way, as scene objects), with the components added.
	static GameObject Obj(GameObject parent, string path, params Type[] components)
	{
		return Add(parent.transform.Find(path).gameObject, components);
	}

	static GameObject Add(GameObject go, Type[] components)
	{
		foreach (Type t in components)
			go.AddComponent(t);
		return go;
	}

	// A button whose click calls method on target: what the scene's saved onClick entry holds.
	static GameObject Button(GameObject parent, string path, MonoBehaviour target, string method)
	{
		GameObject go = Obj(parent, path, typeof(UIButton), typeof(BoxCollider));
		// The method is bound by name, so a name missing on target's type throws ArgumentException
		// while building. Set replaces any existing onClick entries.
		EventDelegate.Set(go.GetComponent<UIButton>().onClick, (EventDelegate.Callback)Delegate.CreateDelegate(typeof(EventDelegate.Callback), target, method));
		return go;
	}

	// Points a saved reference at the scene's object, dropping the blank one the stand-in made for it when the component was added.
	static void Use<T>(ref T field, T value) where T : UnityEngine.Object
	{
		GameObject old = field is Component c ? c.gameObject : field as GameObject;
		GameObject now = value is Component v ? v.gameObject : value as GameObject;
		// A placeholder is destroyed only when it is a different object, so passing the field's
		// own object keeps it.
		if (old != null && old != now)
			UnityEngine.Object.DestroyImmediate(old);
		field = value;
	}

	static void Activate()
	{
		foreach (GameObject go in loading)
			go.SetActive(true);
		loading.Clear();
	}
}
