// The host: loads the title scene, or the scene named first on the command line (any further
// arguments are the names of the pads plugged in), then plays one line of standard input a step:
// an optional count of steps, then the names of the keys held. "show" prints the movers and the camera.
using System;
using System.Linq;
using UnityEngine;

Scenes.Register();
EngineHost.SetJoystickNames(args.Skip(1).ToArray());
Application.LoadLevel(args.Length > 0 ? args[0] : "title");
EngineHost.Step();

string line;
while((line = Console.ReadLine()) != null)
{
	string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	if(words.Length == 1 && words[0] == "show")
	{
		Show();
		continue;
	}
	int steps = words.Length > 0 && int.TryParse(words[0], out int count) ? count : 1;
	KeyCode[] keys = words.Skip(words.Length > 0 && int.TryParse(words[0], out _) ? 1 : 0)
		.Select(word => Enum.TryParse(word, true, out KeyCode key) ? key : Unknown(word)).ToArray();
	EngineHost.SetHeldKeys(keys);
	for(int i = 0; i < steps; i++)
		EngineHost.Step();
}

static KeyCode Unknown(string word)
{
	Console.WriteLine("unknown key " + word);
	return KeyCode.None;
}

static void Show()
{
	foreach(CharacterController2D mover in Scenes.movers.Where(m => m != null))
	{
		Transform t = mover.transform;
		string text = $"{t.name} at {t.position} scale {t.localScale.x}";
		ColorPlayer player = mover.GetComponent<ColorPlayer>();
		if(player != null)
			text += $" {player.currentState} colour {player.currentColorIndex} sword {(player.hasSword ? "yes" : "no")}"
				+ $" carrying {(player.isCarryingItem ? player.carriedItem.name : "nothing")} oddball {player.oddballTime:F1}";
		Console.WriteLine(text);
	}
	if(Camera.main != null)
		Console.WriteLine("camera at " + Camera.main.transform.position);
}
