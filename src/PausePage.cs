/*
 * Pause menu page: while enabled it wires the resume, settings, map, restart and main-menu
 * buttons, and routes each to PauseManager, GameManager or another dialog page. Any button
 * reference may be left unset, because the helpers skip null buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using Utility.Audio;

public class PausePage : DialogPage
{

    public Button btnResume;
    public Button btnSettings;
    public Button btnMap;

    public ConfirmDialogButton btnRestart;
    public ConfirmDialogButton btnMainMenu;

    public DialogPage settingsStandalonePage;
    public DialogPage settingsConsolePage;
    public DialogPage mapPage;

    protected override void OnEnable()
    {
        // Defaults the first selected control to Resume before base.OnEnable runs, and keeps any
        // value already set.
        if (firstSelected == null)
        {
            firstSelected = btnResume.gameObject;
        }

        base.OnEnable();

        // Listeners are added on every enable and the same delegates are removed on disable, so
        // they do not stack across pauses.
        AddButtonOnClick(btnResume, OnResume);
        AddButtonOnClick(btnSettings, OnSettings);
        AddButtonOnClick(btnMap, OnMap);

        if (btnRestart != null)
        {
            // Confirm buttons receive this page and the action they run.
            btnRestart.Initialize(this, OnRestart);
        }

        if (btnMainMenu != null)
        {
            btnMainMenu.Initialize(this, OnMainMenu);
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        RemoveButtonOnClick(btnResume, OnResume);
        RemoveButtonOnClick(btnSettings, OnSettings);
        RemoveButtonOnClick(btnMap, OnMap);
    }

    public void OnButtonHover()
    {
        AudioManager.Instance.Play(AudioTrigger.UI_HOVER);
    }

    private void AddButtonOnClick(Button button, UnityEngine.Events.UnityAction listener)
    {
        if (button == null) { return; }

        button.onClick.AddListener(listener);
    }

    private void RemoveButtonOnClick(Button button, UnityEngine.Events.UnityAction listener)
    {
        if (button == null) { return; }

        button.onClick.RemoveListener(listener);
    }

    private void OnResume()
    {
        PauseManager.Unpause(true);
    }

    private void OnRestart()
    {
        // The restart is requested before unpausing.
        GameManager.Instance.Restart();

        PauseManager.Unpause(true); //Handles Cleanup
    }

    private void OnSettings()
    {
        // Console platforms open the console settings page; all others open the standalone one.
        if (Application.isConsolePlatform)
        {
            NextPage(settingsConsolePage);
        }
        else
        {
            NextPage(settingsStandalonePage);
        }
    }

    private void OnMap()
    {
        NextPage(mapPage);
    }

    private void OnMainMenu()
    {
        // The game is ended before unpausing, in the same order as OnRestart.
        GameManager.Instance.End();

        PauseManager.Unpause(true); //Handles Cleanup
    }

}
