/*
 * Collects players for a match. Every supported input device gets a JoinActionSet slot, and when
 * no device qualifies a single keyboard slot is made. Each slot has its own submit and cancel
 * bindings and a portrait found by name. Submits and cancels change joinedPlayerCount through
 * events, and CheckPlayers starts or stops the countdown coroutine. When the countdown ends, each
 * submitted slot becomes a player bound to its device, every slot is disposed and the screen
 * deactivates.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using Utility.Audio;
using InControl;

public class JoinScreen : MonoBehaviour
{
	/// <summary>
	/// One join slot per device: it tracks whether that device has joined, tints its portrait, and
	/// follows the device through detach and reattach.
	/// </summary>
	private class JoinActionSet : PlayerActionSet
	{
		public PlayerAction submit;
        public PlayerAction cancel;

		public bool isSubmitted;

		public UnityEvent onSubmit;
		public UnityEvent onCancel;

        private Image playerImage;

        /// <summary>
        /// Set by the detach handler and used up on the next Update, which dims the portrait and
        /// skips input for that frame.
        /// </summary>
        private bool isDetached;

        /// <summary>
        /// A null device gets keyboard bindings (Space and Escape); any other device gets Action1
        /// and Action2. Slot id 0 uses the object named "player1". The material is copied so that
        /// setting _ColorRow recolours only this slot's portrait.
        /// </summary>
        public JoinActionSet(InputDevice input_device, int id)
        {
            Device = input_device;
            submit = CreatePlayerAction("Submit");
            cancel = CreatePlayerAction("Cancel");

            if (input_device == null)
            {
                submit.AddDefaultBinding(Key.Space);
                cancel.AddDefaultBinding(Key.Escape);
            }
            else
            {
                submit.AddDefaultBinding(InputControlType.Action1);
                cancel.AddDefaultBinding(InputControlType.Action2);
            }

			isSubmitted = false;
			onSubmit = new UnityEvent();
			onCancel = new UnityEvent();

			playerImage = GameObject.Find("player" + (id + 1)).GetComponent<Image>();
			playerImage.color = new Color(0, 0, 0, 1);
			playerImage.material = Instantiate(playerImage.material);
			playerImage.material.SetInt("_ColorRow", id);

            InputManager.OnDeviceDetached += OnDeviceDetached;
        }

		/// <summary>
		/// Submit counts only from the unjoined state and cancel only from the joined state. Each
		/// event therefore matches one real change, and joinedPlayerCount moves by exactly one.
		/// </summary>
		public void Update()
		{
            if (isDetached)
            {
                playerImage.color = new Color(0, 0, 0, .25f);
                isDetached = false;
            }
            else if (submit.WasPressed && !isSubmitted)
		    {
		        playerImage.color = new Color(1, 1, 1, 1);
                isSubmitted = true;
				onSubmit.Invoke();
		    }
		    else if (cancel.WasPressed && isSubmitted)
		    {
                playerImage.color = new Color(0, 0, 0, 1);
                isSubmitted = false;
				onCancel.Invoke();
		    }
		}

        /// <summary>
        /// A joined device that disconnects leaves the slot as if cancelled, so the join count
        /// drops along with it.
        /// </summary>
        private void OnDeviceDetached(InputDevice input_device)
        {
            if (Device == input_device)
            {
                playerImage.color = new Color(0, 0, 0, 1);
                bool was_submitted = isSubmitted;
                isSubmitted = false;
                isDetached = true;
                if (was_submitted)
                {
                    onCancel.Invoke();
                }
            }
        }

        /// <summary>
        /// A new device replaces a detached one only when both are UnityInputDevices with the same
        /// JoystickId, so the same controller gets its old slot back.
        /// </summary>
        public bool ReattachDevice(InputDevice input_device)
        {
            if (Device != null && !Device.IsAttached)
            {
                UnityInputDevice old_device = Device as UnityInputDevice;
                UnityInputDevice new_device = input_device as UnityInputDevice;

                if (old_device != null && new_device != null &&
                    old_device.JoystickId == new_device.JoystickId)
                {
                    isDetached = false;
                    Device = input_device;
                    playerImage.color = new Color(0, 0, 0, 1);

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gives a slot whose device has detached to any arriving device, whatever its joystick id.
        /// </summary>
        public bool AttachDevice(InputDevice input_device)
        {
            if (Device != null && !Device.IsAttached)
            {
                Device = input_device;
                playerImage.color = new Color(0, 0, 0, 1);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Removes the handler from InputManager's static detach event so that event no longer
        /// refers to this slot.
        /// </summary>
        public void Dispose()
        {
            this.onSubmit.RemoveAllListeners();
            this.onCancel.RemoveAllListeners();

            InputManager.OnDeviceDetached -= OnDeviceDetached;
        }
	}

	public bool countdownStarted;

	private int joinedPlayerCount;
	public int countDownTime;
	private Text countdown;


    private List<JoinActionSet> playerJoinActionTable;

	private void Awake ()
	{
        countdown = GameObject.Find("Countdown").GetComponent<Text>();
	}

	/// <summary>
	/// Waits one frame, then offers every connected device a slot. Devices that arrive later come
	/// through the OnDeviceAttached subscription made at the end.
	/// </summary>
	private IEnumerator Start ()
	{
        yield return null;

        countdown.text = "Waiting for players";

        // Capacity 4 caps the number of slots; OnDeviceAttached checks against it.
        playerJoinActionTable = new List<JoinActionSet>(4);

        for (int i = 0; i < InputManager.Devices.Count; i++)
		{
            OnDeviceAttached(InputManager.Devices[i]);
		}

        if (playerJoinActionTable.Count == 0)
        {
            OnDeviceAttached(null);
        }

		InputManager.OnDeviceAttached += OnDeviceAttached;
	}

	private void Update()
	{
        // The table is only created in Start after its first frame, so Update does nothing before
        // then.
        if (playerJoinActionTable == null)
        {
            return;
        }

        for (int i = 0; i < playerJoinActionTable.Count; i++)
		{
            playerJoinActionTable[i].Update();
		}
    }

	private void OnPlayerSubmit()
	{
		joinedPlayerCount++;
		CheckPlayers();
        AudioManager.Instance.Play(AudioTrigger.UI_SUBMIT);
	}

	private void OnPlayerCancel()
	{
		joinedPlayerCount--;
		CheckPlayers();
        AudioManager.Instance.Play(AudioTrigger.UI_CANCEL);
    }

	private void CheckPlayers()
	{
        // The countdown runs when the only slot has joined or when more than one player has
        // joined. With three devices, one join doesn't start it; a second join does.
        if ((playerJoinActionTable.Count == 1 && joinedPlayerCount == 1) || joinedPlayerCount > 1)
        {
            if (!countdownStarted)
            {
                countdownStarted = !countdownStarted;
                StartCoroutine(CountDownStart());
            }
        }
        else if (countdownStarted)
        {
            // Dropping below that threshold stops the countdown coroutine and resets the text.
            countdownStarted = !countdownStarted;
            countdown.text = "Waiting for players";
            StopAllCoroutines();
        }
	}

	private IEnumerator CountDownStart()
	{
		int seconds = 0;


		// Counts whole seconds, updating the text and a tick sound after each one. With
		// countDownTime 5, the text runs from "Starting in 4" down to "Starting in 0" and then the
		// loop ends.
		while (countDownTime - seconds > 0) 
		{		
			float timer = 0f;
			while (timer < 1) 
			{
				yield return 0;
				timer += Time.deltaTime;
			}
			seconds++;
			countdown.text = "Starting in " + (countDownTime-seconds);
            AudioManager.Instance.Play(AudioTrigger.UI_COUNTDOWN);
		}

        // Later countdowns on this component last 3 seconds whatever the inspector value was.
        countDownTime = 3;
		seconds = 0;
		countdown.text = "";

        AudioManager.Instance.Play(AudioTrigger.MISC_WHISTLE);

        for (int i = 0; i < playerJoinActionTable.Count; i++)
		{
            JoinActionSet join_action_set = playerJoinActionTable[i];

			if (join_action_set.isSubmitted)
			{
                // Slot index i maps to the Player.ID whose value is i + 1, so slot 0 becomes ID 1.
                Player.ID id = (Player.ID) System.Enum.ToObject(typeof(Player.ID), i + 1);

				GameManager.Instance.TogglePlayer(id);

				InControlSingleton.Instance.AddPlayerActions(id, join_action_set.Device);
			}

            // Every slot is disposed, joined or not, which unhooks all detach handlers before the
            // screen closes.
            join_action_set.Dispose();
        }

        ExitJoinScreen();
	}

	private void OnDeviceAttached(InputDevice input_device)
	{
		UnityInputDevice unity_device = input_device as UnityInputDevice;

        // Guards to make sure all input devices are supported
        if (unity_device != null || input_device == null)
		{
            // Reattach input device if the instance is detached in joined choices
            for (int j = 0; j < playerJoinActionTable.Count; j++)
            {
                if (playerJoinActionTable[j].ReattachDevice(input_device))
                {
                    return;
                }
            }


            // Attempt to attach input device to join action set
            int i = 0;
            for (; i < playerJoinActionTable.Count; i++)
            {
                if (playerJoinActionTable[i].AttachDevice(input_device))
                {
                    return;
                }
            }

			// After the loop, i equals Count, so the new slot takes the next index while fewer
			// than four exist.
			if (i < playerJoinActionTable.Capacity)
			{
                JoinActionSet join_action_set = new JoinActionSet(input_device, i);

                join_action_set.onSubmit.AddListener(OnPlayerSubmit);
                join_action_set.onCancel.AddListener(OnPlayerCancel);

				playerJoinActionTable.Add(join_action_set);
			}
		}
	}

    private void ExitJoinScreen()
    {
        // Unsubscribes before deactivating so later device connections don't reach this screen.
        InputManager.OnDeviceAttached -= OnDeviceAttached;
        gameObject.SetActive(false);
    }
}
