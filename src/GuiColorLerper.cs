/*
 * Cycles a GUIText's color through the colors array, blending each entry into the next and
 * wrapping from the last entry back to the first.
 */
using UnityEngine;

public class GuiColorLerper : MonoBehaviour {
	
	public float cycleSpeed = 1f;
	public Color[] colors;
	public Color currentColor;
	
	private int currentColorIndex;
	private Color nextColor;
	
	private int numColors;
	
	private float lerpValue;
	private GUIText guiText;
		
	void Start () {
		guiText = GetComponent<GUIText>();
		
		// colors needs at least one entry, and its length is read only once here.
		numColors = colors.Length;
		currentColor = colors[0];
		
		lerpValue = 0;
	}
	
	void Update () {
		
		lerpValue += cycleSpeed * Time.deltaTime;
		if(lerpValue > 1) {
			lerpValue = 0;
			currentColorIndex++;
			if(currentColorIndex >= numColors)
				currentColorIndex = 0;
		}

		currentColor = colors[currentColorIndex];
		if(currentColorIndex + 1 <= (numColors - 1))
			nextColor = colors[currentColorIndex + 1];
		else
			nextColor = colors[0];
		
		guiText.color = Color.Lerp(currentColor, nextColor, lerpValue);
	
	}
	
}
