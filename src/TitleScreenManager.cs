using UnityEngine;

public class TitleScreenManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetButtonDown("XboxStart") || Input.GetKeyDown(KeyCode.Space))
		{
			// The scene is loaded by name, so it must be in the build's scene list.
			Application.LoadLevel("prismbreak");
		}
	}
}
