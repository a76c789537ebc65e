using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in keeps static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the example's scenes as the host does: held keys, one frame a step.</summary>
static class Play
{
	public static StringWriter Output;

	public static void Load(string scene, params string[] pads)
	{
		Console.SetOut(Output = new StringWriter());
		Scenes.Register();
		EngineHost.SetJoystickNames(pads);
		EngineHost.SetHeldKeys();
		Application.LoadLevel(scene);
		EngineHost.Step();
	}

	public static void Hold(int steps, params KeyCode[] keys)
	{
		EngineHost.SetHeldKeys(keys);
		for(int i = 0; i < steps; i++)
			EngineHost.Step();
	}

	/// <summary>One press, then a wait past the 0.2 s gate between menu actions.</summary>
	public static void Press(params KeyCode[] keys)
	{
		Hold(1, keys);
		Hold(15);
	}

	/// <summary>Joins by the keys, takes the first arena and the game type after that many right bumpers.</summary>
	public static void StartMatch(int gameType, params KeyCode[] joinKeys)
	{
		Load("prismbreak");
		Hold(15);
		Press(joinKeys);
		Press(KeyCode.Return);
		Press(KeyCode.Return);
		for(int i = 0; i < gameType; i++)
			Press(KeyCode.X);
		Press(KeyCode.Return);
	}

	public static T Get<T>(string name) where T : Component => GameObject.Find(name)?.GetComponent<T>();

	public static ColorPlayer Player(int index) => Get<ColorPlayer>("Player" + index);

	public static string Label(string name) => Get<UILabel>(name).text;

	public static Main1 Main => Get<Main1>("Main");

	public static bool Said(string line) => Output.ToString().Contains(line + Environment.NewLine);
}
