/*
 * Binds A, S, D and F to Action1 to Action4, Q and W to the triggers, Z and X to the bumpers and
 * Return to Start, so one keyboard player has every control the game reads through InControl.
 */
using UnityEngine;
using InControl;

/// <summary>
/// Keyboard layout of player slots 1 and 3: the arrows are the stick and A joins and jumps.
/// </summary>
public class BasicKeyboardProfile : UnityInputDeviceProfile
{
	public BasicKeyboardProfile()
	{
		Name = "Basic Keyboard";

		// Handle labels each binding; Target is the control the game reads, whatever key feeds it.
		ButtonMappings = new[]
		{
			new InputControlMapping { Handle = "Jump", Target = InputControlType.Action1, Source = KeyCodeButton(KeyCode.A) },
			new InputControlMapping { Handle = "Switch Color", Target = InputControlType.Action2, Source = KeyCodeButton(KeyCode.S) },
			new InputControlMapping { Handle = "Attack", Target = InputControlType.Action3, Source = KeyCodeButton(KeyCode.D) },
			new InputControlMapping { Handle = "Throw", Target = InputControlType.Action4, Source = KeyCodeButton(KeyCode.F) },
			new InputControlMapping { Handle = "Left Trigger", Target = InputControlType.LeftTrigger, Source = KeyCodeButton(KeyCode.Q) },
			new InputControlMapping { Handle = "Right Trigger", Target = InputControlType.RightTrigger, Source = KeyCodeButton(KeyCode.W) },
			new InputControlMapping { Handle = "Left Bumper", Target = InputControlType.LeftBumper, Source = KeyCodeButton(KeyCode.Z) },
			new InputControlMapping { Handle = "Right Bumper", Target = InputControlType.RightBumper, Source = KeyCodeButton(KeyCode.X) },
			new InputControlMapping { Handle = "Start", Target = InputControlType.Start, Source = KeyCodeButton(KeyCode.Return) }
		};

		// The first key of each pair drives the axis negative: Left Arrow gives -1 on Move X and
		// Right Arrow +1, Down gives -1 and Up +1 on Move Y.
		AnalogMappings = new[]
		{
			new InputControlMapping { Handle = "Move X", Target = InputControlType.LeftStickX, Source = KeyCodeAxis(KeyCode.LeftArrow, KeyCode.RightArrow) },
			new InputControlMapping { Handle = "Move Y", Target = InputControlType.LeftStickY, Source = KeyCodeAxis(KeyCode.DownArrow, KeyCode.UpArrow) }
		};
	}
}
