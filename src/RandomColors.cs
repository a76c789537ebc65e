/*
 * Recolors this renderer's material with random RGB and an alpha of 0.8 to 1, at most
 * colorsPerSecond times per second.
 */
using UnityEngine;

public class RandomColors : MonoBehaviour
{
	float lastColorChangeTime;
	public float colorsPerSecond = 30f;
	public bool doFlashColors = true;

	public bool scrollTexture = true;
	public float scrollXspeed = 30f;
	public float scrollYspeed = 30f;

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
		if(doFlashColors)
			if(Time.time - lastColorChangeTime > 1f/colorsPerSecond)
			{
				lastColorChangeTime = Time.time;
				float r = Random.value;
				float g = Random.value;
				float b = Random.value;
				float a = Random.Range(0.8f,1f);
				Color color = new Color(r, g, b, a);
				renderer.material.color = color;
			}
		if(scrollTexture)
		{
		}
	}
}
