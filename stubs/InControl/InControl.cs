// Stand-in for the InControl input library: devices with named controls, keyboard devices read
// through the engine's Input by a profile's mappings, one pad device per joystick name the host
// gives (a pad gives no input here), and the active device. Written from the game's callers.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
	public enum InputControlType
	{
		LeftStickX, LeftStickY, Action1, Action2, Action3, Action4,
		LeftTrigger, RightTrigger, LeftBumper, RightBumper, Start
	}

	public class InputControl
	{
		internal float value;

		/// <summary>True on the update where the control goes down.</summary>
		public bool WasPressed { get; private set; }

		/// <summary>True on the update where the control comes up.</summary>
		public bool WasReleased { get; private set; }

		/// <summary>Returns whether the control went to a new non-zero value.</summary>
		internal bool Update(float newValue)
		{
			bool wasDown = value != 0f;
			bool changed = newValue != value;
			value = newValue;
			WasPressed = value != 0f && !wasDown;
			WasReleased = value == 0f && wasDown;
			return changed && value != 0f;
		}
	}

	public class InputDevice
	{
		readonly Dictionary<InputControlType, InputControl> controls = new Dictionary<InputControlType, InputControl>();

		public string Name;

		public InputDevice(string name)
		{
			Name = name;
		}

		public InputControl Action1 => GetControl(InputControlType.Action1);
		public InputControl Action2 => GetControl(InputControlType.Action2);
		public InputControl Action3 => GetControl(InputControlType.Action3);
		public InputControl Action4 => GetControl(InputControlType.Action4);
		public InputControl LeftTrigger => GetControl(InputControlType.LeftTrigger);
		public InputControl RightTrigger => GetControl(InputControlType.RightTrigger);
		public Vector2 LeftStickVector => new Vector2(GetControl(InputControlType.LeftStickX).value, GetControl(InputControlType.LeftStickY).value);

		/// <summary>An unmapped control is idle.</summary>
		public InputControl GetControl(InputControlType type) => controls.TryGetValue(type, out InputControl control) ? control : new InputControl();

		/// <summary>Reads the device; returns whether it gave input.</summary>
		internal virtual bool Update() => false;

		protected bool UpdateControl(InputControlType type, float value)
		{
			if(!controls.TryGetValue(type, out InputControl control))
				controls[type] = control = new InputControl();
			return control.Update(value);
		}
	}

	public interface InputControlSource
	{
		float GetValue();
	}

	public class InputControlMapping
	{
		public string Handle;
		public InputControlType Target;
		public InputControlSource Source;
	}

	public class UnityInputDeviceProfile
	{
		public string Name;
		public InputControlMapping[] ButtonMappings = new InputControlMapping[0];
		public InputControlMapping[] AnalogMappings = new InputControlMapping[0];

		/// <summary>1 while any of the keys is held.</summary>
		protected static InputControlSource KeyCodeButton(params KeyCode[] keys) => new KeySource(() => Array.Exists(keys, Input.GetKey) ? 1f : 0f);

		/// <summary>-1, 0 or 1 by which of the two keys is held.</summary>
		protected static InputControlSource KeyCodeAxis(KeyCode negative, KeyCode positive) => new KeySource(() => (Input.GetKey(positive) ? 1f : 0f) - (Input.GetKey(negative) ? 1f : 0f));

		class KeySource : InputControlSource
		{
			readonly Func<float> read;

			public KeySource(Func<float> read)
			{
				this.read = read;
			}

			public float GetValue() => read();
		}
	}

	/// <summary>A keyboard device read through the engine's Input by its profile's mappings.</summary>
	public class UnityInputDevice : InputDevice
	{
		readonly UnityInputDeviceProfile profile;

		public UnityInputDevice(UnityInputDeviceProfile profile) : base(profile.Name)
		{
			this.profile = profile;
		}

		internal override bool Update()
		{
			bool gaveInput = false;
			foreach(InputControlMapping mapping in profile.ButtonMappings)
				gaveInput |= UpdateControl(mapping.Target, mapping.Source.GetValue());
			foreach(InputControlMapping mapping in profile.AnalogMappings)
				gaveInput |= UpdateControl(mapping.Target, mapping.Source.GetValue());
			return gaveInput;
		}
	}

	public static class InputManager
	{
		public static event Action<InputDevice> OnDeviceAttached;
		public static event Action<InputDevice> OnDeviceDetached;
		public static event Action<InputDevice> OnActiveDeviceChanged;

		public static List<InputDevice> Devices { get; private set; } = new List<InputDevice>();

		/// <summary>The device that most recently gave input; an idle device before any.</summary>
		public static InputDevice ActiveDevice { get; private set; } = new InputDevice("None");

		/// <summary>Starts afresh with one pad device per joystick name.</summary>
		public static void Setup()
		{
			OnDeviceAttached = OnDeviceDetached = OnActiveDeviceChanged = null;
			Devices = new List<InputDevice>();
			ActiveDevice = new InputDevice("None");
			foreach(string joystickName in Input.GetJoystickNames())
				Devices.Add(new InputDevice(joystickName));
		}

		public static void AttachDevice(InputDevice inputDevice)
		{
			Devices.Add(inputDevice);
			OnDeviceAttached?.Invoke(inputDevice);
		}

		/// <summary>Updates every device: each call is one tick of input.</summary>
		public static void Update()
		{
			foreach(InputDevice device in Devices)
			{
				if(device.Update() && device != ActiveDevice)
				{
					ActiveDevice = device;
					OnActiveDeviceChanged?.Invoke(device);
				}
			}
		}
	}
}
