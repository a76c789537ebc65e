using UnityEngine;
using InControl;

/// <summary>
/// Keyboard layout of player slots 2 and 4: the keypad is the stick and J joins and jumps. It
/// shares no key with the basic layout.
/// </summary>
public class AlternativeKeyboardProfile : UnityInputDeviceProfile
{
	public AlternativeKeyboardProfile()
	{
		Name = "Alternative Keyboard";

		// The targets match the basic profile one for one, so both keyboards reach the same game
		// actions.
		ButtonMappings = new[]
		{
			new InputControlMapping { Handle = "Jump", Target = InputControlType.Action1, Source = KeyCodeButton(KeyCode.J) },
			new InputControlMapping { Handle = "Switch Color", Target = InputControlType.Action2, Source = KeyCodeButton(KeyCode.K) },
			new InputControlMapping { Handle = "Attack", Target = InputControlType.Action3, Source = KeyCodeButton(KeyCode.L) },
			new InputControlMapping { Handle = "Throw", Target = InputControlType.Action4, Source = KeyCodeButton(KeyCode.O) },
			new InputControlMapping { Handle = "Left Trigger", Target = InputControlType.LeftTrigger, Source = KeyCodeButton(KeyCode.U) },
			new InputControlMapping { Handle = "Right Trigger", Target = InputControlType.RightTrigger, Source = KeyCodeButton(KeyCode.I) },
			new InputControlMapping { Handle = "Left Bumper", Target = InputControlType.LeftBumper, Source = KeyCodeButton(KeyCode.N) },
			new InputControlMapping { Handle = "Right Bumper", Target = InputControlType.RightBumper, Source = KeyCodeButton(KeyCode.M) },
			new InputControlMapping { Handle = "Start", Target = InputControlType.Start, Source = KeyCodeButton(KeyCode.KeypadEnter) }
		};

		// KeyCodeAxis takes the negative key first: Keypad4 drives Move X to -1 and Keypad6 to +1,
		// while Keypad5 is down and Keypad8 up.
		AnalogMappings = new[]
		{
			new InputControlMapping { Handle = "Move X", Target = InputControlType.LeftStickX, Source = KeyCodeAxis(KeyCode.Keypad4, KeyCode.Keypad6) },
			new InputControlMapping { Handle = "Move Y", Target = InputControlType.LeftStickY, Source = KeyCodeAxis(KeyCode.Keypad5, KeyCode.Keypad8) }
		};
	}
}
