/*
 * Runs the typed-out conversation between the player character and a boss before a fight.
 * StartDialogue picks a random conversation for the boss and sets which side speaks first.
 * PlayDialogue then alternates between two portrait, text and button slots for each line.
 * WriteText reveals each line one character at a time, and OnSkip either finishes the current line
 * or moves on once the line is complete. When the last line is done, the boss music starts, the UI
 * is hidden, the player data UI comes back and this object is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utility.Localization;

public class BossDialogue : MonoBehaviour
{
	public enum CHARACTER
	{
		BOMBSLINGER,
		RANCHER,
		ELSKULLO,
		BIGBERTHA,
		GUNSLINGER,
		EVILGOAT,
		GOLDDIGGER,
		SHAMAN
	}

	public List<Image> portraitContainers;
	public List<Sprite> bossFaces;

	public BossDialogueData[] dialogueData;

	public GameObject UIContainer;

	public InControlButton continueButton1;
	public InControlButton continueButton2;

	InControlButton activeContinueButton;
	InControlButton passiveContinueButton;

	public Text textField1;
	public Text textField2;

	Text activeTextField;
	Text passiveTextField;

	/// <summary>
	/// A first press sets this so WriteText shows the whole line at once. lineCompleted is set when
	/// the line is fully shown, and skipToNextLine is set by a press after that.
	/// </summary>
	bool completeTextLine;
	bool lineCompleted;

	bool skipToNextLine;
	bool dialogueFinished;

	bool isFinalBoss;

	Player Player;
	AdventureSceneManager adventureSceneManager;

	// Use this for initialization
	void Start()
	{
		adventureSceneManager = LevelManager.Instance.SceneManager as AdventureSceneManager;
		adventureSceneManager.UIManager.playerDataUI.gameObject.SetActive(false);

		UIContainer.SetActive(false);

		textField1.text = string.Empty;
		textField2.text = string.Empty;
		textField1.gameObject.SetActive(true);
		textField2.gameObject.SetActive(true);

		completeTextLine = false;
		skipToNextLine = false;
		lineCompleted = false;
		dialogueFinished = false;
		isFinalBoss = false;
	}

	void EnableInControlButton(InControlButton button)
	{
		button.Enable(InControlDeviceManager.DefaultActionSet.SubmitAction, on_click_listener: this.OnSkip);
	}

	/// <summary>
	/// A press while the line is still typing only finishes it. A press after WriteText has set
	/// lineCompleted releases PlayDialogue's wait for the next line.
	/// </summary>
	void OnSkip(InControlButton sender)
	{
		if (completeTextLine == false)
		{
			completeTextLine = true;
		}

		if (lineCompleted)
		{
			skipToNextLine = true;
		}
	}

	public IEnumerator StartDialogue(Player player, CHARACTER boss)
	{
		UIContainer.SetActive(true);
		player.DisableMovement(Player.InputFlags.All);
		Player = player;

		// Slot 1 shows the boss's face. Slot 0 keeps whatever sprite it already has.
		portraitContainers[1].sprite = GetPortraitSprite(boss);

		if (boss == CHARACTER.GUNSLINGER)
		{
			isFinalBoss = true;
		}

		BossDialogueData.Conversation table = new BossDialogueData.Conversation();

		// The loop has no break, so the last entry that matches boss wins. If no entry matches,
		// table stays the newly constructed Conversation.
		foreach (BossDialogueData data in this.dialogueData)
		{
			if (data.boss == boss)
			{
				table = data.conversationTable[Random.Range(0, data.conversationTable.Length)];
			}
		}

		// A conversation that starts with BOMBSLINGER uses slot 0 (textField1, continueButton1).
		// Any other start character uses slot 1.
		if (table.startCharacter == CHARACTER.BOMBSLINGER)
		{
			ChooseCharacter(0);
		}

		else
		{
			ChooseCharacter(1);
		}

		EnableInControlButton(activeContinueButton);

		yield return StartCoroutine(this.PlayDialogue(player, table));

		this.Player.enabled = true;
		this.Player.ReactivateMovement(Player.InputFlags.All);
	}

	/// <summary>
	/// BOMBSLINGER has no case of its own and falls to the default, so bossFaces needs at least
	/// eight entries.
	/// </summary>
	Sprite GetPortraitSprite(CHARACTER character)
	{
		switch (character)
		{
			case CHARACTER.RANCHER:
				return bossFaces[0];

			case CHARACTER.ELSKULLO:
				return bossFaces[1];

			case CHARACTER.BIGBERTHA:
				return bossFaces[2];

			case CHARACTER.GUNSLINGER:
				return bossFaces[3];

			case CHARACTER.EVILGOAT:
				return bossFaces[4];

			case CHARACTER.GOLDDIGGER:
				return bossFaces[5];

			case CHARACTER.SHAMAN:
				return bossFaces[6];

			default:
				return bossFaces[7];
		}
	}

	/// <summary>
	/// This flips each container's active state. With two containers and one of them shown, it
	/// hands the portrait to the other speaker.
	/// </summary>
	void SwitchPortrait()
	{
		for (int i = 0; i < portraitContainers.Count; i++)
		{
			if (portraitContainers[i].gameObject.activeSelf == false)
			{
				portraitContainers[i].gameObject.SetActive(true);
			}

			else
			{
				portraitContainers[i].gameObject.SetActive(false);
			}
		}
	}

	void ChooseCharacter(int index)
	{
		for (int i = 0; i < portraitContainers.Count; i++)
		{
			portraitContainers[i].gameObject.SetActive(false);
		}

		if (index == 0)
		{
			activeTextField = textField1;
			passiveTextField = textField2;

			activeContinueButton = continueButton1;
			passiveContinueButton = continueButton2;

			continueButton2.Disable();
		}

		else
		{
			activeTextField = textField2;
			passiveTextField = textField1;

			activeContinueButton = continueButton2;
			passiveContinueButton = continueButton1;

			continueButton1.Disable();
		}

		portraitContainers[index].gameObject.SetActive(true);
	}

	private IEnumerator PlayDialogue(Player player, BossDialogueData.Conversation conversation)
	{
		for (int i = 0; i < conversation.lineTable.Length; i++)
		{
			// Each line is localized, then typed at one character every 0.08 seconds into
			// whichever field is currently active.
			yield return StartCoroutine(WriteText(conversation.lineTable[i].Localize(), 0.08f, activeTextField));

			while (skipToNextLine == false)
			{
				yield return null;
			}

			// Everything is swapped for every line except the last. The flags are reset here so
			// the next line types normally and waits for a fresh press.
			if (i < conversation.lineTable.Length - 1)
			{
				SwitchPortrait();

				skipToNextLine = false;
				lineCompleted = false;
				completeTextLine = false;

				if (activeTextField == textField1)
				{
					activeTextField = textField2;
					passiveTextField = textField1;
				}

				else
				{
					activeTextField = textField1;
					passiveTextField = textField2;
				}

				// The field that just spoke is emptied, so only one speaker's text is visible at a
				// time.
				passiveTextField.text = string.Empty;

				if (activeContinueButton == continueButton1)
				{
					activeContinueButton = continueButton2;
					passiveContinueButton = continueButton1;
				}

				else
				{
					activeContinueButton = continueButton1;
					passiveContinueButton = continueButton2;
				}

				passiveContinueButton.Disable();

				EnableInControlButton(activeContinueButton);
			}
		}

		// Setting this stops Update from holding the player disabled during the closing delays.
		dialogueFinished = true;

		if(isFinalBoss) {
			Utility.Audio.AudioManager.Instance.Play(Utility.Audio.AudioTrigger.MUSIC_FINAL_BOSS);
		} else {
			Utility.Audio.AudioManager.Instance.Play(Utility.Audio.AudioTrigger.MUSIC_BOSS);
		}
		
		// There are two 0.5 second waits: one before the dialogue UI is hidden, and one before the
		// player data UI is shown again.
		yield return new WaitForSeconds(0.5f);
		UIContainer.SetActive(false);

		yield return new WaitForSeconds(0.5f);
		adventureSceneManager.UIManager.playerDataUI.gameObject.SetActive(true);

		Destroy(this.gameObject);
	}

	/// <summary>
	/// Until the dialogue finishes, the player is disabled again each frame if anything re-enables
	/// it.
	/// </summary>
	void Update()
	{
		if (this.Player != null && this.Player.enabled && dialogueFinished == false)
		{
			this.Player.DisableMovement(Player.InputFlags.All);
			this.Player.enabled = false;
		}
	}

	IEnumerator WriteText(string text, float interval, Text target)
	{
		float original_interval = interval;
		for (int i = 0; i < text.Length; i++)
		{
			target.text = text.Substring(0, i + 1);

			// Spaces are shown but play no sound and add no delay, so the next character follows
			// in the same frame.
			if (text[i] == ' ')
			{
				continue;
			}

			Utility.Audio.AudioManager.Instance.Play(Utility.Audio.AudioTrigger.BOSSDIALOG_TEXT);

			// The skip check comes after the sound, so a skipped line still plays one text sound
			// before the full line appears.
			if (this.completeTextLine)
			{
				target.text = text;
				break;
			}
			yield return new WaitForSeconds(interval);
		}

		lineCompleted = true;

		// This re-enables the active button once the line is fully shown, so the next press counts
		// as a skip to the next line.
		EnableInControlButton(activeContinueButton);

		interval = original_interval;
	}
}
