/*
 * A singleton that survives scene loads and shows floating feedback text. Callers queue messages
 * with SpawnFeedback, and Update shows at most one message every interval seconds. Each message
 * takes a text object from the normal or the combo pool and places it at the message position, or
 * at the player's position when spawnOnPlayerPosition is set. The manager also throttles repeated
 * FEEDBACK_FULL messages per property type, forwards HUD and combo popup requests, and spawns
 * timed exclamation and question marks. It destroys itself when the game ends.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using Utility;
using Utility.Localization;

public class FeedbackManager : MonoBehaviour {

	/// <summary>
	/// Set by the first instance to wake; any later instance destroys its own game object.
	/// </summary>
	public static FeedbackManager Instance { get; private set; }
    /// <summary>
    /// The minimum number of seconds between two FEEDBACK_FULL messages for the same property type.
    /// </summary>
    public float fullInterval = 1;
	public FeedbackText feedbackTextPrefab;
	public FeedbackText comboTextPrefab;
	public GameObject exclamationMark;
    public GameObject questionMark;
	private ComponentPool<FeedbackText> feedbackPool;
	private ComponentPool<FeedbackText> comboFeedbackPool;
	public ComboPopup comboPopup;
    /// <summary>
    /// When true, feedback is placed at the message's player position, falling back to the stored
    /// position if the player is null.
    /// </summary>
    public bool spawnOnPlayerPosition;

    /// <summary>
    /// Seconds between two queued messages being shown.
    /// </summary>
    public float interval;
    private float time;

    /// <summary>
    /// The Time.time of the last queued FEEDBACK_FULL message, per property type.
    /// </summary>
    private Dictionary<PropertyType, float> feedbackFullTime;
    
    void Awake() {
        if (Instance == null) {
            Instance = this;

            DontDestroyOnLoad(gameObject);
            
            // Feedback text pool creation
            this.feedbackPool = new ComponentPool<FeedbackText>(this.feedbackTextPrefab, 10, true);
            this.feedbackPool.Initialize(6, new UnityEngine.Events.UnityAction<FeedbackText>(InitializeFeedbackText));
            // Combo text pool creation
            this.comboFeedbackPool = new ComponentPool<FeedbackText>(this.comboTextPrefab, 10, true);
            this.comboFeedbackPool.Initialize(2, new UnityEngine.Events.UnityAction<FeedbackText>(InitializeFeedbackText));

            feedbackFullTime = new Dictionary<PropertyType, float>();

            // Only the surviving instance subscribes, and OnDestroy unsubscribes.
            SceneManager.sceneLoaded += SceneManager_sceneLoaded;
        } else {
            Destroy(this.gameObject);
        }
	}

    void SceneManager_sceneLoaded(Scene scene, LoadSceneMode load_scene_mode) {
        // Looks up the popup by the ComboPopup tag each time the scene named Game loads, so
        // DisplayComboPopup uses that scene's instance.
        if (scene.name == "Game") {
            this.comboPopup = GameObject.FindGameObjectWithTag("ComboPopup").GetComponent<ComboPopup>();
        }
    }

	// Use this for initialization
	void Start () {
        // The queue is created here rather than in Awake; Update returns early while it is still
        // null.
        feedbackMessages = new List<FeedbackMessage>(10);
		// GameManager.Instance must exist by Start; this listener is removed again on GAME_END.
		GameManager.Instance.GameEvent.AddListener(this.OnGameEvent);
	}

    /// <summary>
    /// One queued message: the localized term, its world position, which pool to draw from, and the
    /// player it belongs to.
    /// </summary>
    public struct FeedbackMessage {
        public ILocalizationTerm term;
        public Vector3 position;
        public bool combo;
        public Player player;
    }

    private List<FeedbackMessage> feedbackMessages;
    /// <summary>
    /// From each tile behaviour displays a feedback on screen 
    /// with the zombies defeated and the earned xp.
    /// </summary>
    void Update() {
        if (feedbackMessages == null) {
            return;
        }

        if (feedbackMessages.Count == 0) {
            return;
        }

        // The timer runs only while messages are waiting, so an idle queue does not build up time.
        time += Time.deltaTime;
        if (time >= interval) {
            PopFeedback();
            time = 0;
        }
    }

    /// <summary>
    /// Displays a Feedback on the HUD.
    /// </summary>
    /// <param name="property_type"></param>
    /// <param name="is_an_increase"></param>
    public void HudFeedback(PropertyType property_type, bool is_an_increase = true) {
        // Outside adventure games HUD feedback is ignored; inside one, the level's scene manager
        // is cast to AdventureSceneManager.
        if (GameManager.Instance.GameType != GameType.Adventure) {
            return;
        }

        AdventureSceneManager adventure_scene_manager = LevelManager.Instance.SceneManager as AdventureSceneManager;
        HudFeedback hud_feedback = adventure_scene_manager.UIManager.playerDataUI.hudFeedback;
        hud_feedback.Animate(property_type, is_an_increase);
    }

	/// <summary>
	/// Both pools are null-checked because a duplicate instance is destroyed in Awake before it
	/// creates any pools.
	/// </summary>
	void OnDestroy() {
		if (this.feedbackPool != null) {
			this.feedbackPool.OnDestroy();
		}
        if (comboFeedbackPool != null) {
            this.comboFeedbackPool.OnDestroy();
        }

        SceneManager.sceneLoaded -= SceneManager_sceneLoaded;
	}
    
    private void InitializeFeedbackText(FeedbackText feedback_text) {
        // Moves pooled text to z -100 under this manager, keeping its world position when
        // reparenting.
        feedback_text.transform.position = new Vector3(0, 0, -100);
        feedback_text.transform.SetParent(this.transform, true);
    }

    public void SpawnFeedback(string text, Player player, Vector3 position, bool is_combo = false) {
        SpawnFeedback(new Utility.Localization.I2LocalizationTerm(text), player, position, is_combo);
    }
    /// <summary>
    /// Spawns an specific feedback message on a given position.
    /// </summary>
	public void SpawnFeedback(ILocalizationTerm localization_term, Player player, Vector3 position, bool is_combo = false) {
		
		// Messages for a player who is in the shop are dropped before they are queued.
		if (player.IsInShop) return;

        FeedbackMessage feedback_message = new FeedbackMessage();

        feedback_message.term = localization_term;
        feedback_message.position = position;
        feedback_message.combo = is_combo;
        feedback_message.player = player;

        feedbackMessages.Add(feedback_message);

        //Display immediately
        if(feedbackMessages.Count == 1){
            // The first message into an empty queue sets the timer to interval, so the next Update
            // shows it at once. For example, with interval 0.5, three messages appear on the next
            // frame and then about 0.5 s and 1 s later.
            time = interval;
        }
	}

    public void SpawnFeedbackFull(PropertyType property_type, Player player, Vector3 position) {
        float fullTime;
        if (feedbackFullTime.TryGetValue(property_type, out fullTime)) {
            // Within fullInterval of the last FEEDBACK_FULL for this property, nothing is queued
            // and the timestamp is kept. For example, with fullInterval 1 and the last message at
            // 10.0 s, a call at 10.6 s is skipped and one at 11.0 s is queued.
            if (Time.time - fullTime < fullInterval) {
                return;
            }            
            SpawnFeedback("FEEDBACK_FULL", player, position, false);
            feedbackFullTime[property_type] = Time.time;
        } else {
            SpawnFeedback("FEEDBACK_FULL", player, position, false);
            feedbackFullTime.Add(property_type, Time.time);
        }
    }

    private void PopFeedback() {

        FeedbackText feedback;

        // If the front message's player is in the shop, the whole queue is discarded, including
        // messages for other players.
        if ( this.feedbackMessages[0].player.IsInShop) {
            this.feedbackMessages.Clear();
            return;
        }
        
        // The combo flag chooses the combo pool; otherwise the normal pool is used.
        if (this.feedbackMessages[0].combo) {
            feedback = this.comboFeedbackPool.Pop();
        } else {
            feedback = this.feedbackPool.Pop();
        }


        Vector3 pos;



        if(spawnOnPlayerPosition){

            if(this.feedbackMessages[0].player != null){
                pos = this.feedbackMessages[0].player.transform.position;
            }else{
                pos = this.feedbackMessages[0].position;
            }

        }else{
            pos = this.feedbackMessages[0].position;
        }
      
        feedback.Initialize(this.feedbackMessages[0].term, pos);

        // Removes the shown message so the next call handles the one after it.
        this.feedbackMessages.RemoveAt(0);
    }

    public void DisplayComboPopup(Chain chain, Player player, int xp) {
        this.comboPopup.EnablePopup(chain.HitCount, player, xp);
    }

    public void SpawnExclamationMark(Vector3 position, float duration) {
        SpawnMark(this.exclamationMark, position, duration);
    }

    public void SpawnQuestionMark(Vector3 position, float duration) {
        SpawnMark(this.questionMark, position, duration);
    }

	/// <summary>
	/// On GAME_END the manager unsubscribes and destroys itself, and Unity's OnDestroy then
	/// releases both pools.
	/// </summary>
	private void OnGameEvent(GameEventType evt, GameEventMessage msg) {
		if (evt == GameEventType.GAME_END) {
			GameManager.Instance.GameEvent.RemoveListener(this.OnGameEvent);
			Destroy(this.gameObject);
		} 
	}

    private void SpawnMark(GameObject prefab, Vector3 position, float duration) {
        GameObject mark = Instantiate(prefab) as GameObject;
        mark.transform.position = position;
        StartCoroutine(DestroyMark(mark, duration));
    }

    private IEnumerator DestroyMark(GameObject mark, float duration) {
        yield return new WaitForSeconds(duration);
        Destroy(mark);
    }
}
