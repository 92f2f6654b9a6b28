/*
 * Runs the battle join screen: each BattleJoinPlayer slot in playerTable is paired with an input
 * device, and the page listens to the slots' join, cancel and submit events. Devices present at
 * enable time are passed to OnDeviceAttached by the Initialize coroutine, and later ones arrive
 * through InputManager.OnDeviceAttached. A further submit from any joined slot registers each
 * joined slot's id and device with GameManager and InControlSingleton, disposes every slot and
 * moves to battleSettingsPage. The persistent Select and Back buttons follow how many slots have
 * joined.
 */
using InControl;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utility.Audio;
using Utility.Localization;

public class BattleJoinPage : DialogPage
{
    public static I2LocalizationTerm BACK_TERM = new I2LocalizationTerm("BACK");
    public static I2LocalizationTerm CONTINUE_TERM = new I2LocalizationTerm("CONTINUE");

    public BattleJoinPlayer[] playerTable;


    public BattleSettingsPage battleSettingsPage;


    protected override void OnEnable()
    {
        base.OnEnable();

        // Clears earlier players and action bindings, so only the slots joined on this visit are
        // registered by OnSubmit.
        GameManager.Instance.Clear();
        InControlSingleton.Instance.ClearAllPlayerActions();

        StartCoroutine(Initialize());
    }

    protected override void OnDisable()
    {
        // Stops new devices from reaching the slots once the page is hidden; each slot then drops
        // its action set and listeners.
        InputManager.OnDeviceAttached -= OnDeviceAttached;

        foreach (BattleJoinPlayer player in playerTable)
        {
            player.Dispose();
        }

        base.OnDisable();
    }


    private IEnumerator Initialize()
    {
        foreach (BattleJoinPlayer player in playerTable)
        {
            player.InitializePortraitColor();
        }

        // Sends each already known device down the same path as a newly attached one, so each goes
        // to the first slot that accepts it.
        for (int i = 0; i < InControlDeviceManager.Devices.Count; i++)
        {
            OnDeviceAttached(InControlDeviceManager.Devices[i]);
        }

        if (InputManager.Devices.Count == 0)
        {
            // With no devices at all, null is still passed once so OnDeviceAttached tries to set
            // up a slot anyway.
            OnDeviceAttached(null);
        }

        // Subscribed only after the existing devices have been handled.
        InputManager.OnDeviceAttached += OnDeviceAttached;

        // Waits one frame before hiding Select and showing Back.
        yield return null;

        UpdatePersistentButtons(false);
    }

    /// <summary>
    /// Pairs slot i with devices[index_offset + i] and stops when either the slots or the remaining
    /// devices run out; with 4 slots, 3 devices and offset 1, only slots 0 and 1 are paired.
    /// </summary>
    private void InitializePlayers(List<InputDevice> devices, int index_offset = 0)
    {
        for (int i = 0; i < playerTable.Length && (index_offset + i) < devices.Count; i++)
        {
            BattleJoinPlayer player = playerTable[i];
            if(player.Initialize(devices[index_offset + i]))
            {
                playerTable[i].onJoined.AddListener(OnPlayerJoined);
                playerTable[i].onCancel.AddListener(OnPlayerCancel);
            }
        }
    }

    /// <summary>
    /// First lets any slot that already has an action set claim the device through AttachDevice.
    /// Only if none does is the device used to initialize the first slot with no action set.
    /// Listeners are added after Initialize because Initialize clears them. If every slot has an
    /// action set and none accepts, the device is ignored.
    /// </summary>
    private void OnDeviceAttached(InputDevice input_device)
    {
        for (int i = 0; i < playerTable.Length; i++)
        {
            if(playerTable[i].JoinActionSet != null && playerTable[i].JoinActionSet.AttachDevice(input_device, true))
            {
                return;
            }
        }

        //Find an empty index
        for (int i = 0; i < playerTable.Length; i++)
        {
            if (playerTable[i].JoinActionSet == null && playerTable[i].Initialize(input_device))
            {
                playerTable[i].onJoined.AddListener(OnPlayerJoined);
                playerTable[i].onCancel.AddListener(OnPlayerCancel);

                return;
            }
        }
    }

    private void OnPlayerJoined(BattleJoinPlayer player)
    {
        UpdatePersistentButtons(true);

        // Submit is listened to only while a slot is joined, so that slot's next submit press
        // continues to the settings page.
        player.onSubmit.AddListener(OnSubmit);
        AudioManager.Instance.Play(AudioTrigger.UI_BATTLE_JOIN);
    }

    private void OnPlayerCancel(BattleJoinPlayer player)
    {
        // Recounts rather than passing false, so Continue stays while another slot is still
        // joined.
        UpdatePersistentButtons(GetJoinedPlayerCount() > 0);

        player.onSubmit.RemoveListener(OnSubmit);
        AudioManager.Instance.Play(AudioTrigger.UI_CANCEL);
    }

    private void OnSubmit(BattleJoinPlayer player)
    {
        if(ItCanContinue())
        {
            foreach (BattleJoinPlayer p in playerTable)
            {
                if (p.Joined)
                {
                    GameManager.Instance.TogglePlayer(p.id);
                    // The device is read before Dispose below, because Dispose sets JoinActionSet
                    // to null.
                    InControlSingleton.Instance.AddPlayerActions(p.id, p.JoinActionSet.Device);
                }

                // Every slot is disposed, joined or not, so no slot keeps its action set or
                // listeners after leaving the page.
                p.Dispose();
            }

            NextPage(battleSettingsPage);
        }
    }

    private void BackToMenu(InControlButton sender)
    {
        NextPage(null);
    }


    private bool ItCanContinue()
    {
        return 0 < GetJoinedPlayerCount();
    }

    private int GetJoinedPlayerCount()
    {
        int count = 0;
        foreach(BattleJoinPlayer player in playerTable)
        {
            if(player.Joined)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Has three states. With someone_joined and a joined count above zero, Select shows Continue
    /// and Back is off. With someone_joined and no joined slot, both are off. Otherwise Select is
    /// off and Back calls BackToMenu.
    /// </summary>
    private void UpdatePersistentButtons(bool someone_joined)
    {
        if (someone_joined && GetJoinedPlayerCount() > 0)
        {
            PersistentUI.Instance.buttonSelect.Enable(InControlDeviceManager.DefaultActionSet.SubmitAction, CONTINUE_TERM);
            PersistentUI.Instance.buttonBack.Disable();
        }
        else if (someone_joined)
        {
            PersistentUI.Instance.buttonSelect.Disable();
            PersistentUI.Instance.buttonBack.Disable();
        }
        else
        {
            PersistentUI.Instance.buttonSelect.Disable();

            PersistentUI.Instance.buttonBack.Enable(InControlDeviceManager.DefaultActionSet.CancelAction, BACK_TERM, (sender) => BackToMenu(sender));
        } 
    }




   
}
