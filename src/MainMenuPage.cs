/*
 * Runs the main menu page. Adventure locks the session and requests a player profile. On success
 * it stores the profile, closes the dialog and then starts an adventure game; on failure it
 * reopens the session. Final Boss also requests a profile, then sets up the managers directly for
 * one level, raises player one's stats and loads the Game scene. The other buttons play a sound
 * and navigate through NextPage. Button listeners are added in OnEnable and removed in OnDisable.
 */
using System.Collections;
using GALNOTIA.Session;
using UnityEngine;
using UnityEngine.UI;
using Utility.Audio;
using Utility.Localization;

public class MainMenuPage : DialogPage
{
	public Dialog mainDialog;
	public GameMenu gameMenu;
	public Button btnAdventure;
	public Button btnFinalBoss;
	public Button btnBattle;
	public Button btnSettings;
	public Button btnAchievements;
	public Button btnCollection;
	public ConfirmDialogButton btnQuit;

	public DialogPage settingsStandalonePage;
	public DialogPage settingsConsolePage;
	public DialogPage battleSettingsPage;
	public DialogPage controlsPage;
	public DialogPage achievementsPage;
	public DialogPage collectionPage;

	public LevelInfo finalBossLevelInfo;

	protected override void OnEnable()
	{
		// The Adventure button is the default selection when no firstSelected is assigned.
		if ( firstSelected == null )
		{
			firstSelected = btnAdventure.gameObject;
		}
		
		base.OnEnable();

		btnAdventure.onClick.AddListener( OnAdventure );
		btnFinalBoss.onClick.AddListener( OnFinalBoss );
		btnBattle.onClick.AddListener( OnBattle );
		btnSettings.onClick.AddListener( OnSettings );
		btnAchievements.onClick.AddListener( OnAchievements );
		btnCollection.onClick.AddListener( OnCollection );
		// Quit goes through a confirm button, which is given this page and OnQuit.
		btnQuit.Initialize( this , OnQuit );
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		btnAdventure.onClick.RemoveListener( OnAdventure );
		btnFinalBoss.onClick.RemoveListener( OnFinalBoss );
		btnBattle.onClick.RemoveListener( OnBattle );
		btnSettings.onClick.RemoveListener( OnSettings );
		btnAchievements.onClick.RemoveListener( OnAchievements );
		btnCollection.onClick.RemoveListener( OnCollection );
	}

	private void PlaySubmitSound()
	{
		AudioManager.Instance.Play(AudioTrigger.UI_SUBMIT);
	}

	private void OnAdventure()
	{
		// The session stays locked while the profile request is pending.
		// OnRequestPlayerProfileResult reopens it on failure.
		Session.SetState(SessionState.Locked);
		Session.RequestPlayerProfile(OnRequestPlayerProfileResult);
	}

	private void OnAction()
	{
		var action = new I2LocalizationTerm( "PONG" );
		PersistentUI.Instance.platformDialog.OpenPlayerPage( action );
	}

	private void OnRequestPlayerProfileResult(PlayerProfile profile)
	{
		if ( profile == null )
		{
			Session.SetState( SessionState.Open );
			Session.EnableSignedInUserUI();
		}
		else
		{
			GameManager.Profile = profile;
			StartCoroutine( OnAdventureRoutine() );
		}
	}

	private IEnumerator OnAdventureRoutine()
	{
		PlaySubmitSound();
		// The game starts only after the dialog's closing shrink, through the callback that
		// DisableRoutine runs last.
		yield return mainDialog.DisableRoutine( () => 
		{
			gameMenu.StartGame( GameType.Adventure );
		});
	}

	private void OnBattle()
	{
		PlaySubmitSound();
		NextPage( battleSettingsPage );		
	}

	private void OnFinalBoss()
	{
		Session.RequestPlayerProfile(OnRequestPlayerProfileResultFinalBoss);
	}

	private void OnRequestPlayerProfileResultFinalBoss(PlayerProfile profile)
	{
		if ( profile == null )
		{
			// Unlike Adventure, a missing profile here throws instead of reopening the session.
			throw new System.NotSupportedException("Platform was unable to provide a player!");
		}

		// The order is spawnables, game manager, then a level manager holding a single level.
		// LoadLevel(0) therefore loads finalBossLevelInfo.
		SpawnableManager.Instance.Initialize(
			"Prefab/Spawnables",
			"Items"
		);

		GameManager.Profile = profile;
		GameManager.Instance.Initialize( GameType.Adventure , new AdventureManager() );
		LevelManager.Instance.Initialize(new LevelInfo[]{ finalBossLevelInfo });
		LevelManager.Instance.LoadLevel(0);

		PlayerData playerData = AdventureData.Instance.GetPlayerData( Player.ID.P1 );
		// These values are added to player one's data after the level loads, for example +3
		// maximum health and +3 health.
		playerData.IncreaseValue(PropertyType.HEALTH_MAXIMUM	, 3);
		playerData.IncreaseValue(PropertyType.HEALTH			, 3);
		playerData.IncreaseValue(PropertyType.BOMB_MAXIMUM		, 2);
		playerData.IncreaseValue(PropertyType.BOMB_FLAME_COUNT	, 2);
		playerData.IncreaseValue(PropertyType.SPEED				, 2);

		PersistentUI.Instance.LoadMenuScene("Game");
	}

	private void OnSettings()
	{
		PlaySubmitSound();

		// Console platforms get their own settings page.
		if ( Application.isConsolePlatform )
		{
			NextPage( settingsConsolePage );
		}
		else
		{
			NextPage( settingsStandalonePage );	
		}
	}
	
	private void OnAchievements()
	{
		PlaySubmitSound();
		NextPage( achievementsPage );
	}

	private void OnCollection()
	{
		PlaySubmitSound();
		NextPage( collectionPage );
	}

	private void OnQuit()
	{
		Application.Quit();
	}
}
