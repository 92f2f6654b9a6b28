/*
 * Sets up the loadout screen: the dialog is shown and the page hidden, then SFX and ambience stop
 * and intermission music plays.
 */
using UnityEngine;
using Utility.Localization;
using GALNOTIA.Session;
using Utility.Audio;

public class UILoadout : MonoBehaviour
{
    public Dialog loadoutDialog;

    public UILoadoutPage loadoutPage;


    void Awake()
    {
        loadoutPage.gameObject.SetActive(false);
        loadoutDialog.gameObject.SetActive(true);
    }

    void Start()
    {
        AudioManager.Instance.Stop(AudioChannelID.SFX);
        AudioManager.Instance.Stop(AudioChannelID.Ambience);
        AudioManager.Instance.Play(AudioTrigger.MUSIC_INTERMISSION);
    }
}
