using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class UnityStandInTests
{
	class Probe : MonoBehaviour
	{
		public List<string> log = new List<string>();
		public GameObject target;
		void Awake() { log.Add("Awake"); }
		void OnEnable() { log.Add("OnEnable"); }
		void Start() { log.Add("Start"); }
		void Update() { log.Add("Update"); }
		void OnDisable() { log.Add("OnDisable"); }
		void OnDestroy() { log.Add("OnDestroy"); }
		void Hidden(string s) { log.Add("Hidden " + s); }
		public IEnumerator Waits()
		{
			log.Add("begin " + Time.frameCount);
			yield return null;
			log.Add("null " + Time.frameCount);
			yield return new WaitForSeconds(0.5f);
			log.Add("seconds " + Time.frameCount);
			yield return StartCoroutine(Inner());
			log.Add("nested " + Time.frameCount);
			yield return new WaitForEndOfFrame();
			log.Add("end " + Time.frameCount);
		}
		IEnumerator Inner() { yield return null; log.Add("inner " + Time.frameCount); }
	}

	[Fact]
	public void MissingFindPathCreatesBlankChildrenButOwnObjectsAreNotFilled()
	{
		Engine.Reset();
		var panel = GameObject.Find("UI Root/Panel");
		Assert.Equal("UI Root", panel.transform.parent.name);
		Assert.Same(panel, GameObject.Find("UI Root/Panel"));
		var label = panel.transform.Find("Info/Label");
		Assert.Same(label, panel.transform.FindChild("Info").GetChild(0));
		Assert.NotNull(label.GetComponent<Probe>());                 // a scene placeholder holds what the code asks for
		var own = new GameObject("mine");
		Assert.Null(own.GetComponent<Probe>());                       // the code's own objects are never filled
		var probe = own.AddComponent<Probe>();
		Assert.Null(probe.target);
		var scene = Engine.SceneObject("Scene/Holder").AddComponent<Probe>();
		Assert.Equal("target", scene.target.name);                   // saved references of scene objects get placeholders
		var prefab = Resources.Load("Prefab/Thing");
		Assert.Same(prefab, Resources.Load<GameObject>("Prefab/Thing"));
		var copy = (GameObject)Object.Instantiate(prefab);
		Assert.NotNull(copy.GetComponent<Probe>());
	}

	[Fact]
	public void LifecycleAndCoroutineYieldsRunInFrameOrder()
	{
		Engine.Reset();
		var p = new GameObject("p").AddComponent<Probe>();
		Assert.Equal(new[] { "Awake", "OnEnable" }, p.log);
		Engine.Frame();
		Assert.Equal(new[] { "Awake", "OnEnable", "Start", "Update" }, p.log);
		p.log.Clear();
		p.StartCoroutine(p.Waits());
		Engine.Frames(30);
		p.log.RemoveAll(s => s == "Update");
		// started between frames 1 and 2; 0.5 s = 15 steps of 1/30 s after frame 2
		Assert.Equal(new[] { "begin 1", "null 2", "seconds 17", "inner 18", "nested 18", "end 18" }, p.log);
		p.log.Clear();
		p.gameObject.SetActive(false);
		Assert.Equal(new[] { "OnDisable" }, p.log);
	}

	[Fact]
	public void SendMessageReachesPrivateMethodAndInvokeRunsLater()
	{
		Engine.Reset();
		var p = new GameObject("p").AddComponent<Probe>();
		p.SendMessage("Hidden", "hi");
		p.SendMessage("Nobody", SendMessageOptions.DontRequireReceiver);
		Assert.Contains("Hidden hi", p.log);
		p.Invoke("Start", 0.1f);
		Engine.Frames(3);
		Assert.Single(p.log.FindAll(s => s == "Start"));
		Engine.Frame();
		Assert.Equal(2, p.log.FindAll(s => s == "Start").Count);
	}

	[Fact]
	public void DestroyHappensAtEndOfFrameAndThenObjectIsFalse()
	{
		Engine.Reset();
		var go = new GameObject("gone");
		var p = go.AddComponent<Probe>();
		var child = new GameObject("child");
		child.transform.parent = go.transform;
		Object.Destroy(go);
		Assert.True(go);
		Engine.Frame();
		Assert.False(go);
		Assert.True(go == null && child == null && p == null);
		Assert.Contains("OnDestroy", p.log);
		Assert.DoesNotContain(go, Engine.Roots);
	}
}
