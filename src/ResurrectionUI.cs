/*
 * Runs the screen where the player picks a resurrection item. Start plays the music and fills the
 * list from GameManager, and PersistentUI can also call Activate. Each entry raises select and
 * submit events. Selecting shows the item's name and description. Submitting stops all further
 * input, resurrects player one with the item and starts Resurrect. Resurrect plays the foreground
 * overlay animation held by PersistentUI, loads the Game scene in the background, tears this
 * screen down while it is covered, then lets the new scene activate.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using Utility;
using Utility.Localization;
using Utility.Audio;
using UnityEngine.SceneManagement;

public class ResurrectionUI : MonoBehaviour
{

  public Transform resurrectionItemContainer;
  public ResurrectionUIItem resurrectionItemPrefab;
  public GameObject background;
  public Text title;
  public Text choose;
  public Text itemTitle;
  public Text itemDescription;
  public Image resurrectionBackground;

  private SimpleAnimatorController animatorController;
  /// <summary>
  /// One entry per item passed to Activate, in the same order; Resurrect destroys the entries and
  /// clears the list.
  /// </summary>
  private List<ResurrectionUIItem> resurrectionItemInstanceTable;

	/// <summary>
	/// Set only by Resurrect, for the deferred load of the Game scene.
	/// </summary>
	private AsyncOperation asyncOperation;

  // =============================================================================================

  protected void Awake()
  {

  }

  // =============================================================================================

  private void AllowSelection()
  {
    // Runs on every selection, including the automatic first one; Resurrect disables the button
    // again.
    PersistentUI.Instance.buttonSelect.Enable(InControlDeviceManager.DefaultActionSet.SubmitAction, new I2LocalizationTerm("SELECT"));
  }

  // ---------------------------------------------------------------------------------------

  void Start()
  {
    this.animatorController = this.GetComponent<SimpleAnimatorController>();
    AudioManager.Instance.Play(AudioTrigger.AMBIENCE_RESURRECTION);
    AudioManager.Instance.Play(AudioTrigger.MUSIC_RESURRECTION);
    Activate(GameManager.Instance.ResurrectionItemTable);
  }

  // ---------------------------------------------------------------------------------------

  public void Activate(List<IResurrectionItem> resurection_item_table)
  {
    this.background.SetActive(true);
    this.title.enabled = true;
    this.choose.enabled = true;
    
    this.resurrectionItemInstanceTable = new List<ResurrectionUIItem>();
		for (int i = 0; i < resurection_item_table.Count; i++)
    {
      IResurrectionItem resurrection_item = resurection_item_table[i];
			ResurrectionUIItem resurrection_item_instance = Instantiate(this.resurrectionItemPrefab);
			resurrection_item_instance.gameObject.SetActive(true);
      // Only index 0 is flagged, so that entry takes focus once its entry animation ends; an empty
      // table builds nothing and focuses nothing.
      resurrection_item_instance.Initialize(resurrection_item, i == 0);
			// worldPositionStays false keeps the prefab's local layout under the container.
			resurrection_item_instance.transform.SetParent(this.resurrectionItemContainer, false);
			
			
			// Listeners are added after Initialize, which replaces both events. The first entry
			// selects itself only after a delay, so its selection still reaches this listener.
			resurrection_item_instance.onSelect.AddListener(this.OnSelectedRessurectionItem);
      resurrection_item_instance.onSubmit.AddListener(this.OnSubmitRessurectionItem);

			this.resurrectionItemInstanceTable.Add(resurrection_item_instance);
		}
	}

  // ---------------------------------------------------------------------------------------

  private void OnSelectedRessurectionItem(ResurrectionUIItem item)
  {
    item.Item.Name.ApplyToText(this.itemTitle);
    this.itemTitle.enabled = true;

    this.resurrectionBackground.enabled = true;

    AllowSelection();

    item.Item.Description.ApplyToText(this.itemDescription);
    this.itemDescription.enabled = true;
  }
  
    // =============================================================================================

    private void OnSubmitRessurectionItem(ResurrectionUIItem item)
    {
        foreach (ResurrectionUIItem resurrection_item_instance in this.resurrectionItemInstanceTable)
        {
            // Removing every listener first drops later selects and submits, so a second press
            // cannot start another resurrection.
            resurrection_item_instance.onSelect.RemoveAllListeners();
            resurrection_item_instance.onSubmit.RemoveAllListeners();
        }

        AdventureData.Instance.RessurectionItem = item.ResurrectionItem;
        // The choice is stored in AdventureData before it is applied to player one.
        item.ResurrectionItem.RessurectPlayer(AdventureData.Instance.GetPlayerData(Player.ID.P1));

        if (LevelManager.Instance.CurrentRoom != null)
        {
            LevelManager.Instance.CurrentRoom.ExitToPreviousRoom();
        }
        StartCoroutine(Resurrect());
    }

    private IEnumerator Resurrect()
    {
        // setup the overlay
        SimpleAnimatorController overlay_animator = PersistentUI.Instance.overlayForegroundAnimator;

        // Half a second passes before the overlay starts, so the screen stays visible briefly
        // after the submit.
        yield return new WaitForSeconds(0.5f);
        overlay_animator.gameObject.SetActive(true);
        overlay_animator.Play("resurrect_overlay_fade_in", 0, Mathf.NegativeInfinity);
        // Waits one clip length, read from the animator after Play, so the overlay is fully shown
        // before loading starts.
        yield return new WaitForSeconds(overlay_animator.CurrentAnimationClip.length);

        // start loading the next level
        this.asyncOperation = SceneManager.LoadSceneAsync("Game");
        // With activation held back, Unity stops the load at progress 0.9, so the loop below waits
        // for that value instead of isDone.
        this.asyncOperation.allowSceneActivation = false;
        while (this.asyncOperation.progress < 0.9f)
        {
            yield return null;
        }

        //hide all ui
        this.background.SetActive(false);
        // The screen is torn down while the overlay covers it.
        this.title.enabled = false;
        this.choose.enabled = false;
        this.itemTitle.enabled = false;
        this.itemDescription.enabled = false;
        foreach (ResurrectionUIItem resurrection_item_instance in this.resurrectionItemInstanceTable)
        {
            Destroy(resurrection_item_instance.gameObject);
        }
        this.resurrectionItemInstanceTable.Clear();
        PersistentUI.Instance.buttonSelect.Disable();

        // play the overlay animation
        overlay_animator.Play("resurrect_overlay_fade_in", 0, Mathf.NegativeInfinity);
        // Plays the fade-in clip a second time and waits for it before the switch.
        yield return new WaitForSeconds(overlay_animator.CurrentAnimationClip.length);

        // move on
        this.asyncOperation.allowSceneActivation = true;
        // The fade-out clip is restarted each frame until the scene finishes activating.
        while (!this.asyncOperation.isDone)
        {
            overlay_animator.Play("resurrect_overlay_fade_out", 0, Mathf.NegativeInfinity);
            yield return null;
        }
    }

  // ---------------------------------------------------------------------------------------
}
