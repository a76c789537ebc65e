/*
 * Maps up to four input devices to four ColorPlayer objects and drives both in-round actions and
 * menu navigation. Start gives controllers whose names match the listed substrings to player slots
 * in order, then fills any empty slot with a keyboard device. Each FixedUpdate polls InControl and
 * turns button presses into join events or ColorPlayer handler calls. Depending on
 * currentInputState, it then reads the InControl active device for menu steps and passes them to
 * Main1. GetStickInput applies a rescaled dead zone to left-stick readings. The per-player device
 * fields, the Joined flags and numPlayers are the state these paths share.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using InControl;

public class InControlInputManager : MonoBehaviour
{
	/// <summary>
	/// Selects which menu handling FixedUpdate runs after the per-player actions; ActivePlayerInput
	/// and MenuInput have no branch there, so in those states only the per-player handlers fire.
	/// </summary>
	public enum InputState
	{
		WaitingForPlayers,
		LevelSelection,
		GameTypeSelection,
		ActivePlayerInput,
		MenuInput,
		GameOver
	}

	public InputState currentInputState;

	public Main1 mainReference;

	public ColorPlayer player1;
	public ColorPlayer player2;
	public ColorPlayer player3;
	public ColorPlayer player4;
	
	/// <summary>
	/// This class only increments it, by one the first time each slot's Action1 is pressed.
	/// </summary>
	public int numPlayers;

	/// <summary>
	/// Device per player slot; Start copies slot N's device into playerN.inputDevice as well, so
	/// the two must be changed together.
	/// </summary>
	public InputDevice player1Device;
	public InputDevice player2Device;
	public InputDevice player3Device;
	public InputDevice player4Device;
	public int numXboxControllers;

	public List<InputDevice> xboxInputs;

	private bool isPaused = false;

	private const string controllerDetectedText = "360 Controller\nPress A to Join"; 
	private const string keyboardDetectedText = "Keyboard \nPress A to Join";
	private const string altKeyboardDetectedText =  "Alternate Keyboard \nPress J to Join";

	public bool Player1Joined;
	public bool Player2Joined;
	public bool Player3Joined;
	public bool Player4Joined;

	public UILabel player1InputLabel;
	public UILabel player2InputLabel;
	public UILabel player3InputLabel;
	public UILabel player4InputLabel;

	public UILabel player1Label;
	public UILabel player2Label;
	public UILabel player3Label;
	public UILabel player4Label;

	/// <summary>
	/// Time of the last accepted menu action; every menu branch shares it, so any two accepted menu
	/// actions are at least 0.2 seconds apart.
	/// </summary>
	private float lastMenuChangeTime;

	/// <summary>
	/// Dead-zone radius as a fraction of full stick deflection; it must stay below 1 for the
	/// rescaling in GetStickInput to be defined.
	/// </summary>
	public float inputThreshold = 0.25f;

	void Start()
	{
		isPaused = false;
		Time.timeScale = 1;
		// Set up InControl.
		InputManager.Setup();

		// Here, we'll hook into the onDeviceAttached and onDeviceDetached events. "Attaching" in this
		// case means InControl recognizing that a device is connected, which it tries to do whenever
		// you reference the InputManager.ActiveDevice. onDeviceDetached won't ever really be called
		// unless you manually call Detach on an InputDevice you're holding onto.

		InputManager.OnDeviceAttached += inputDevice => Debug.Log( "Attached: " + inputDevice.Name );
		InputManager.OnDeviceDetached += inputDevice => Debug.Log( "Detached: " + inputDevice.Name );
		InputManager.OnActiveDeviceChanged += inputDevice => HandleDeviceChange(inputDevice);

		xboxInputs = new List<InputDevice>();
		
		// Names are trimmed and lowercased before the substring test, so the match ignores case
		// and surrounding spaces; matches keep InputManager.Devices order.
		for(int i = 0; i < InputManager.Devices.Count; i ++)
		{
			string compareDeviceName = InputManager.Devices[i].Name.Trim().ToLower();
			if(compareDeviceName.Contains("xbox") || compareDeviceName.Contains("tsz360"))
			{
				xboxInputs.Add(InputManager.Devices[i]);
			}
		}

		// The branches below give controller k to slot k for the first min(count, 4) slots,
		// skipping slots that already hold a device; with two controllers, slots 1 and 2 get them
		// and slots 3 and 4 fall through to keyboards.
		numXboxControllers = xboxInputs.Count;

		// take attempt at guessing what joysticks are attached.
		if( numXboxControllers == 1 )
		{
			if(player1Device == null) 
			{
				player1Device = xboxInputs[0];
				player1.inputDevice = player1Device;
				player1InputLabel.text = controllerDetectedText;
			}
		}
		else if( numXboxControllers == 2 )
		{
			if(player1Device == null) 
			{
				player1Device = xboxInputs[0];
				player1.inputDevice = player1Device;
				player1InputLabel.text = controllerDetectedText;
			}

			if(player2Device == null)
			{
				player2Device = xboxInputs[1];
				player2.inputDevice = player2Device;
				player2InputLabel.text = controllerDetectedText;
			}
		}
		else if( numXboxControllers == 3 )
		{
			if(player1Device == null) 
			{
				player1Device = xboxInputs[0];
				player1.inputDevice = player1Device;
				player1InputLabel.text = controllerDetectedText;
			}
			if(player2Device == null)
			{
				player2Device = xboxInputs[1];
				player2.inputDevice = player2Device;
				player2InputLabel.text = controllerDetectedText;
			}
			if(player3Device == null)
			{
				player3Device = xboxInputs[2];
				player3.inputDevice = player3Device;
				player3InputLabel.text = controllerDetectedText;
			}
		}
		else if( numXboxControllers >= 4 )
		{
			if(player1Device == null) 
			{
				player1Device = xboxInputs[0];
				player1.inputDevice = player1Device;
				player1InputLabel.text = controllerDetectedText;
			}
			if(player2Device == null)
			{
				player2Device = xboxInputs[1];
				player2.inputDevice = player2Device;
				player2InputLabel.text = controllerDetectedText;
			}
			if(player3Device == null)
			{
				player3Device = xboxInputs[2];
				player3.inputDevice = player3Device;
				player3InputLabel.text = controllerDetectedText;
			}
			if(player4Device == null)
			{
				player4Device = xboxInputs[3];
				player4.inputDevice = player4Device;
				player4InputLabel.text = controllerDetectedText;
			}
		}

		// Each slot still empty gets a keyboard device registered with InputManager; odd slots use
		// BasicKeyboardProfile and even slots AlternativeKeyboardProfile, so with no controllers
		// slots 1 and 3 share one profile, as do slots 2 and 4.
		if(player1Device == null) 
		{
			player1Device = new UnityInputDevice( new BasicKeyboardProfile() );
			player1.inputDevice = player1Device;
			
			InputManager.AttachDevice(player1Device);
			player1InputLabel.text = keyboardDetectedText;
		}

		if(player2Device == null)
		{
			player2Device = new UnityInputDevice( new AlternativeKeyboardProfile() );
			player2.inputDevice = player2Device;
			
			InputManager.AttachDevice(player2Device);
			player2InputLabel.text = altKeyboardDetectedText;
		}

		if(player3Device == null)
		{
			player3Device = new UnityInputDevice( new BasicKeyboardProfile() );
			player3.inputDevice = player3Device;
			
			InputManager.AttachDevice(player3Device);
			player3InputLabel.text = keyboardDetectedText;
		}

		if(player4Device == null)
		{
			player4Device = new UnityInputDevice( new AlternativeKeyboardProfile() );
			player4.inputDevice = player4Device;
			
			InputManager.AttachDevice(player4Device);
			player4InputLabel.text = altKeyboardDetectedText;
		}
	}

	void HandleDeviceChange(InputDevice activeDevice)
	{
	}

	/// <summary>
	/// Magnitudes below inputThreshold become zero; larger ones keep their direction but are
	/// rescaled so the dead-zone edge maps to 0 and full deflection to 1. With threshold 0.25,
	/// magnitude 0.625 gives (0.625 - 0.25) / 0.75 = 0.5, and magnitude 1 stays 1. A null device
	/// yields zero.
	/// </summary>
	public Vector2 GetStickInput(InputDevice device)
	{
		Vector2 stickInput;

		if(device == null)
		{
			stickInput = new Vector2(0,0);
		}
		else
		{
			stickInput = device.LeftStickVector;
		}

		if( stickInput.magnitude < inputThreshold )
		{
			stickInput = Vector2.zero;
		}
		else
		{
			stickInput = stickInput.normalized * ( ( stickInput.magnitude - inputThreshold ) / ( 1 - inputThreshold ) );
		}
		return stickInput;
	}
	
	/// <summary>
	/// Same rescaling, but picks the stick by player number 1 to 4; any other index, or an empty
	/// slot, gives zero.
	/// </summary>
	public Vector2 GetStickInput(int index)
	{
		Vector2 stickInput = Vector2.zero;

		if(player1Device != null && index == 1)
		{
			stickInput = player1Device.LeftStickVector;
		}
		if(player2Device != null && index == 2)
		{
			stickInput = player2Device.LeftStickVector;
		}
		
		if(player3Device != null && index == 3)
		{
			stickInput = player3Device.LeftStickVector;
		}
		
		if(player4Device != null && index == 4)
		{
			stickInput = player4Device.LeftStickVector;
		}
		
		if( stickInput.magnitude < inputThreshold )
		{
			stickInput = Vector2.zero;
		}
		else
		{
			stickInput = stickInput.normalized * ( ( stickInput.magnitude - inputThreshold ) / ( 1 - inputThreshold ) );
		}
		return stickInput;
	}

	void FixedUpdate()
	{
		// Refreshing InControl first makes every WasPressed and WasReleased below describe this
		// same step.
		InputManager.Update();

		// A slot's first Action1 press only marks the player as joined and counts them; it is not
		// passed on, and only later presses reach HandleAction1Press.
		if( player1Device != null )
		{
			if(player1Device.Action1.WasPressed)
			{
				if(Player1Joined == false)
				{
					Player1Joined = true;
					numPlayers += 1;
				}
				else
				{
					player1.HandleAction1Press();
				}
			}
		}
		if( player2Device != null )
		{
			if(player2Device.Action1.WasPressed)
			{
				if(Player2Joined == false)
				{
					Player2Joined = true;
					numPlayers += 1;
				}
				else
				{
					player2.HandleAction1Press();
				}
			}
		}

		if( player3Device != null )
		{
			if(player3Device.Action1.WasPressed)
			{
				if(Player3Joined == false)
				{
					Player3Joined = true;
					numPlayers += 1;
				}
				else
				{
					player3.HandleAction1Press();
				}
			}
		}
		if( player4Device != null )
		{
			if(player4Device.Action1.WasPressed)
			{
				if(Player4Joined == false)
				{
					Player4Joined = true;
					numPlayers += 1;
				}
				else
				{
					player4.HandleAction1Press();
				}
			}
		}

		// Releases are forwarded whether or not the player has joined, so the release that ends a
		// joining press still reaches HandleAction1Release.
		if( player1Device != null )
		{
			if(player1Device.Action1.WasReleased)
			{
				player1.HandleAction1Release();
			}
		}
		if( player2Device != null )
		{
			if(player2Device.Action1.WasReleased)
			{
				player2.HandleAction1Release();
			}
		}

		if( player3Device != null )
		{
			if(player3Device.Action1.WasReleased)
			{
				player3.HandleAction1Release();
			}
		}
		if( player4Device != null )
		{
			if(player4Device.Action1.WasReleased)
			{
				player4.HandleAction1Release();
			}
		}

		// Action2, either trigger, or several of them in one step all lead to a single
		// HandleAction2 call.
		if( player1Device != null )
		{
			if(player1Device.Action2.WasPressed || player1Device.RightTrigger.WasPressed || player1Device.LeftTrigger.WasPressed )
			{
				player1.HandleAction2();
			}
		}
		if( player2Device != null )
		{
			if(player2Device.Action2.WasPressed || player2Device.RightTrigger.WasPressed || player2Device.LeftTrigger.WasPressed)
			{
				player2.HandleAction2();
			}
		}

		if( player3Device != null )
		{
			if(player3Device.Action2.WasPressed || player3Device.RightTrigger.WasPressed || player3Device.LeftTrigger.WasPressed)
			{
				player3.HandleAction2();
			}
		}
		if( player4Device != null )
		{
			if(player4Device.Action2.WasPressed || player4Device.RightTrigger.WasPressed || player4Device.LeftTrigger.WasPressed )
			{
				player4.HandleAction2();
			}
		}
		
		if( player1Device != null )
		{
			if(player1Device.Action3.WasPressed)
			{
				player1.HandleAction3();
			}
		}
		if( player2Device != null )
		{
			if(player2Device.Action3.WasPressed)
			{
				player2.HandleAction3();
			}
		}

		if( player3Device != null )
		{
			if(player3Device.Action3.WasPressed)
			{
				player3.HandleAction3();
			}
		}
		if( player4Device != null )
		{
			if(player4Device.Action3.WasPressed)
			{
				player4.HandleAction3();
			}
		}

		if( player1Device != null )
		{
			if(player1Device.Action4.WasPressed)
			{
				player1.HandleAction4();
			}

		}
		if( player2Device != null )
		{
			if(player2Device.Action4.WasPressed)
			{
				player2.HandleAction4();
			}
		}

		if( player3Device != null )
		{
			if(player3Device.Action4.WasPressed)
			{
				player3.HandleAction4();
			}
		}
		if( player4Device != null )
		{
			if(player4Device.Action4.WasPressed)
			{
				player4.HandleAction4();
			}
		}

		// Menu handling reads InputManager.ActiveDevice rather than a player's device, so
		// whichever device InControl treats as active drives the menus. While waiting, each joined
		// player's two labels are cleared on every step.
		if(currentInputState == InputState.WaitingForPlayers)
		{
			if(Player1Joined)
			{
				player1Label.text =string.Empty;
				player1InputLabel.text =string.Empty;
			}

			if(Player2Joined)
			{
				player2Label.text =string.Empty;
				player2InputLabel.text =string.Empty;
			}

			if(Player3Joined)
			{
				player3Label.text =string.Empty;
				player3InputLabel.text =string.Empty;
			}
			if(Player4Joined)
			{
				player4Label.text =string.Empty;
				player4InputLabel.text =string.Empty;
			}
			// Start only sets a flag on Main1; this class never changes currentInputState itself.
			if(InputManager.ActiveDevice.GetControl(InputControlType.Start).WasPressed)
			{
				// A press at 1.10 s after an action accepted at 1.00 s is ignored; one at 1.25 s
				// is accepted.
				if(Time.time - lastMenuChangeTime > .2f)
				{
					lastMenuChangeTime = Time.time;
					mainReference.advanceToLevelSelection = true;
				}
			}
		}
		else if(currentInputState == InputState.LevelSelection)
		{
			// RightBumper wins over LeftBumper in the same step because of the else. An accepted
			// bumper also updates lastMenuChangeTime, so a Start pressed in that step fails the
			// 0.2-second check and is dropped.
			if(InputManager.ActiveDevice.GetControl(InputControlType.RightBumper).WasPressed)
			{
				if(Time.time - lastMenuChangeTime > .2f)
				{
					lastMenuChangeTime = Time.time;
					mainReference.SwitchLevel(true);
				}
			}
			else if(InputManager.ActiveDevice.GetControl(InputControlType.LeftBumper).WasPressed)
			{
				if(Time.time - lastMenuChangeTime > .2f)
				{
					lastMenuChangeTime = Time.time;
					mainReference.SwitchLevel(false);
				}
			}

			if(InputManager.ActiveDevice.GetControl(InputControlType.Start).WasPressed)
			{
				if(Time.time - lastMenuChangeTime > .2f)
				{
					lastMenuChangeTime = Time.time;
					mainReference.advanceToGameTypeSelection = true;
				}
			}
		}
		else if(currentInputState == InputState.GameTypeSelection)
		{
			if(InputManager.ActiveDevice.GetControl(InputControlType.RightBumper).WasPressed)
			{
				if(Time.time - lastMenuChangeTime > .2f)
				{
					lastMenuChangeTime = Time.time;
					mainReference.SwitchGameType(true);
				}
			}
			else if(InputManager.ActiveDevice.GetControl(InputControlType.LeftBumper).WasPressed)
			{
				if(Time.time - lastMenuChangeTime > .2f)
				{

					lastMenuChangeTime = Time.time;
					mainReference.SwitchGameType(false);
				}
			}

			if(InputManager.ActiveDevice.GetControl(InputControlType.Start).WasPressed)
			{
				if(Time.time - lastMenuChangeTime > .2f)
				{
					lastMenuChangeTime = Time.time;
					mainReference.advanceToPregame = true;
				}
			}
		}
		else if(currentInputState == InputState.GameOver)
		{
			// Here Start calls GameOverAdvance directly instead of setting a flag.
			if(InputManager.ActiveDevice.GetControl(InputControlType.Start).WasPressed)
			{
				if(Time.time - lastMenuChangeTime > .2f)
				{
					lastMenuChangeTime = Time.time;
					mainReference.GameOverAdvance();
				}
			}
		}
	}
}
