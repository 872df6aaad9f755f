// Stands in for the infinity scene (StaticObject.SCENE_INFINITY, the infinity missions' SceneName): the stage's play
// managers, player, HUD and line 1, with the player and the monster groups riding the elevator Elevator_2016 (InfinityPlayer).
using UnityEngine;

public static partial class Scenes
{
	static void RegisterInfinity()
	{
		Engine.RegisterScene(StaticObject.SCENE_INFINITY, BuildInfinity);
	}

	// The elevator comes first (its Awake puts the play managers in infinity mode before the team starts). Each floor calls
	// one group of SpawnGroup_1 in turn (its pathPoint: 1, 2, 3), 4.5 ahead of the player on the elevator; GroupStart_1..3 are
	// where the groups come from, which PlayerEye turns to.
	static void BuildInfinity()
	{
		GameObject elevator = Root("Elevator_2016", typeof(InfinityPlayer));
		BuildStage(Line(1, new[] { 1, 1 }, new[] { 1, 2 }, new[] { 2, 2 }));
		Transform player = GameObject.Find("Player").transform;
		player.parent = elevator.transform;
		player.localPosition = new Vector3(0f, 1.5f, 0f);
		Transform groups = GameObject.Find("SpawnGroup_1").transform;
		groups.parent = elevator.transform;
		for (int i = 0; i < groups.childCount; i++)
			groups.GetChild(i).localPosition = new Vector3(0f, 0f, 4.5f);
		for (int i = 1; i <= 3; i++)
			Obj(elevator, "GroupStart_" + i).transform.localPosition = new Vector3(4f * i - 8f, 0f, 4.5f);
	}
}
