/*
 * Binds a submit and a cancel action either to one input device or, when no device is given, to
 * the Space and Escape keys, and reports attach and detach through two UnityEvents. Initialize
 * comes first: it attaches the device, creates both actions, fires onDeviceAttached and subscribes
 * to the input manager's global detach event. AttachDevice can later bind a device to the set.
 * Dispose fires onDeviceDetached, clears both events' listeners and unsubscribes.
 */
using UnityEngine.Events;

public class BattleJoinActionSet : InControl.PlayerActionSet {

	public InControl.PlayerAction submit;
	public InControl.PlayerAction cancel;

	public UnityEvent onDeviceAttached;
	public UnityEvent onDeviceDetached;

	public BattleJoinActionSet() : base()
	{
		onDeviceAttached = new UnityEvent();
		onDeviceDetached = new UnityEvent();
	}

	public bool Initialize( InControl.InputDevice input_device )
	{
		// A null device means keyboard play and skips attaching. AttachDevice is passed false so
		// the attach event fires once, further down, after the actions exist.
		if ( input_device == null || AttachDevice( input_device , false ))
		{
			submit = CreatePlayerAction("Submit");
			cancel = CreatePlayerAction("Cancel");

			if ( input_device == null )
			{
				submit.AddDefaultBinding( InControl.Key.Space );
				cancel.AddDefaultBinding( InControl.Key.Escape );
			}
			else
			{
				submit.AddDefaultBinding( InControl.InputControlType.Action1 );
				cancel.AddDefaultBinding( InControl.InputControlType.Action2 );	
			}

			onDeviceAttached.Invoke();
			InControl.InputManager.OnDeviceDetached += OnDeviceDetached;
			return true;
		}

		return false;
	}

	public bool AttachDevice( InControl.InputDevice input_device , bool invoke_onDeviceAttached = true )
	{
		if ( input_device == null)
		{
			return false;
		}

		// A fresh attach is tried first. Failing that, a current Device must exist so that
		// ReattachDeviceInternal has something to compare against.
		if ( AttachDeviceInternal( input_device ) || ( Device != null && ReattachDeviceInternal( input_device )))
		{
			if ( invoke_onDeviceAttached )
			{
				onDeviceAttached.Invoke();
			}
			return true;
		}

		return false;
	}

	public void Dispose()
	{
		onDeviceDetached.Invoke();
		onDeviceAttached.RemoveAllListeners();
		onDeviceDetached.RemoveAllListeners();
		InControl.InputManager.OnDeviceDetached -= OnDeviceDetached;
	}

	private bool AttachDeviceInternal( InControl.InputDevice input_device )
	{
		if ( input_device == null )
		{
			return false;
		}

		// This step never replaces a Device the set already owns, and it refuses a device that is
		// not currently attached.
		if ( input_device.IsAttached && Device == null)
		{
			Device = input_device;
			return true;
		}

		return false;
	}
	/**
	 * Assumes Device is not null, and input_device is not null
	 */
	private bool ReattachDeviceInternal( InControl.InputDevice input_device )
	{
		// A device with the same GUID counts as success and leaves Device unchanged.
		if ( Device.GUID == input_device.GUID)
		{
			return true;
		}
		else if ( Device.IsAttached == false )
		{
			// A replacement is accepted only after the old device has gone. Both devices must be
			// UnityInputDevice with equal JoystickId, as when a pad is unplugged and plugged back
			// into the same joystick slot.
			var lhsUnityDevice = Device as InControl.UnityInputDevice;
			var rhsUnityDevice = input_device as InControl.UnityInputDevice;
			if ( lhsUnityDevice != null && rhsUnityDevice != null && lhsUnityDevice.JoystickId == rhsUnityDevice.JoystickId )
			{
				Device = input_device;
				return true;
			}
		}

		return false;
	}

	private void OnDeviceDetached( InControl.InputDevice input_device )
	{
		// This is a reference comparison, so detach events for other devices are ignored.
		if ( Device == input_device )
		{
			onDeviceDetached.Invoke();
		}
	}
}
