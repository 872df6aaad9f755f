// The PVP, boss raid and world boss scenes.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	static void RegisterBattle()
	{
	}
}
