// Stand-in for NGUI's UILabel: a text label with a two-colour gradient. Nothing is drawn; each change
// of the text prints one line, as the screen would show it.
using System;
using UnityEngine;

public class UILabel : MonoBehaviour
{
	string shown = "";
	public Color gradientTop = Color.white;
	public Color gradientBottom = Color.white;

	public string text
	{
		get => shown;
		set
		{
			if(value != shown)
				Console.WriteLine("label " + name + ": " + value.Replace("\n", "\\n"));
			shown = value;
		}
	}
}
