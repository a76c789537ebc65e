/*
 * Tints a sprite through its material's _Hue shader property, chosen by the sprite's physics
 * layer. Awake picks red, green or blue for objects on the layers of those names and gray for all
 * others, and Update reapplies that tint each frame. Any type without its own case picks red,
 * green or blue every changeDelay seconds and eases the material color toward it with
 * Colorx.Slerp.
 */
using UnityEngine;

public class HueShift : MonoBehaviour {

		public enum HueShiftType {None, Red, Green, Blue, Gray, RandomRGB, RedLightDark, RedDarkLight, GreenLightDark, GreenDarkLight, 
			BlueLightDark, BlueDarkLight, GrayLightDark, GrayDarkLight, }
	
		private float lastChangeTime;
		private HueShiftType hueShiftType = HueShiftType.Red;
		private Color goalColor = Color.red;

        public float changeDelay = 0.1f;
        public float changeSpeed = 60f;
		
		void Awake () {
			renderer.material.SetColor("_Hue", goalColor);
			
			int redLayer = LayerMask.NameToLayer("Red");
			int greenLayer = LayerMask.NameToLayer("Green");
			int blueLayer = LayerMask.NameToLayer("Blue");
			
			// if this sprite has the red layer
			if(gameObject.layer == redLayer)
			{
				// hue shift to red
				hueShiftType = HueShiftType.Red;
				// if this sprite has the green layer
			} else if (gameObject.layer == greenLayer)
			{
				// hue shift to green
				hueShiftType = HueShiftType.Green;
				// if this sprite has the blue layer
				
			} else if (gameObject.layer == blueLayer)
			{
				// hue shift to blue
				hueShiftType = HueShiftType.Blue;
				// otherwise
			} else {
				// hue shift to gray
				hueShiftType = HueShiftType.Gray;
			}
		}
		
		void Update () {
			
			switch(hueShiftType) {
			case HueShiftType.Red:
				goalColor = Color.red;
				// Only the red channel is compared, so a _Hue whose r is already 1 is left as it
				// is; the green and blue cases check their own channels the same way.
				if(renderer.material.GetColor("_Hue").r != goalColor.r) {
					renderer.material.SetColor("_Hue", Color.red);
				}
				break;
			case HueShiftType.Green:
				goalColor = Color.green;
				if(renderer.material.GetColor("_Hue").g != goalColor.g) {
					renderer.material.SetColor("_Hue", Color.green);
				}
				break;
			case HueShiftType.Blue:
				goalColor = Color.blue;
				if(renderer.material.GetColor("_Hue").b != goalColor.b) {
					renderer.material.SetColor("_Hue", Color.blue);
				}
				break;
			case HueShiftType.Gray:
				goalColor = Color.gray;
				// Gray sets a fixed hue with a negative red component plus _Dim of 1, and does so
				// every frame.
				renderer.material.SetColor("_Hue", new Color(-0.6f, 0.4f, 0.4f));
				renderer.material.SetFloat("_Dim", 1);
				break;
			case HueShiftType.RandomRGB:
			default:
				if((Time.time - lastChangeTime) > changeDelay) {
					lastChangeTime = Time.time;
					goalColor = ColorLookup();
				}
				renderer.material.color = Colorx.Slerp(renderer.material.color, goalColor, changeSpeed * Time.deltaTime);
				break;
			}
		}
		
		
		private Color ColorLookup() {
			int colorNumber;
			// With int arguments the upper bound is excluded, so 0, 1 and 2 each come back with
			// equal odds.
			colorNumber = Random.Range(0,3);
			
			switch(colorNumber) {
			
			case 0: return(Color.red);
			case 1: return(Color.green);
			default: return(Color.blue);
			
			}
		}
	}
