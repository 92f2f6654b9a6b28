/*
 * Lazily creates the one InControl manager object for the process and keeps a per-player table of
 * action sets. The first read of Instance loads the InControlManager prefab from Resources, or
 * builds a bare one if none exists. It marks that object to survive scene loads and attaches a
 * LevelLoadedListener to it. Once during setup and after each single-mode scene load, it swaps the
 * current EventSystem's StandaloneInputModule for an InControlUIInputModule when LevelManager
 * reports runtime. GetPlayerActions falls back to the default action set for P1 and to a new CPU
 * action set for CPU ids when the table has no entry.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using InControl;
using M4;

public class InControlSingleton
{
    /// <summary>
    /// Lives on the manager object and turns sceneLoaded into OnLevelLoaded, but only for Single
    /// loads; additive loads are ignored.
    /// </summary>
    public class LevelLoadedListener : MonoBehaviour
    {
        public UnityEvent OnLevelLoaded { get; private set; }

        void Awake()
        {
            OnLevelLoaded = new UnityEvent();
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnSceneLoaded;
        }

        void OnDestroy()
        {
            OnLevelLoaded.RemoveAllListeners();
            UnityEngine.SceneManagement.SceneManager.sceneLoaded -= OnSceneLoaded;
        }

        void OnSceneLoaded(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode load_scene_mode)
        {
            switch (load_scene_mode)
            {
                case UnityEngine.SceneManagement.LoadSceneMode.Single:
                    OnLevelLoaded.Invoke();
                    break;
            }
        }
    }

    private static InControlSingleton instance;

    private InControlManager inControlManager;

    private InControlSingleton()
    {
        Initialize();
    }

    public static InControlSingleton Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new InControlSingleton();
            }
            return instance;
        }
    }

    public bool IsInitialized { get; private set; }

    /// <summary>
    /// Null until the first AddPlayerActions call.
    /// </summary>
    public Dictionary<Player.ID, InControlPlayerActions> PlayerActionsTable { get; private set; }

    /// <summary>
    /// Table entries win over the fallbacks, so a P1 added through AddPlayerActions replaces the
    /// default set. Each CPU lookup returns a new CPUPlayerActions.
    /// </summary>
    public bool GetPlayerActions (Player.ID player_id, out IPlayerActions player_actions)
    {
        InControlPlayerActions player_action;

        if (PlayerActionsTable != null && PlayerActionsTable.TryGetValue (player_id, out player_action)) {
            player_actions = player_action;
            return true;
        }

        if (player_id == Player.ID.P1) {
            player_actions = InControlDeviceManager.DefaultActionSet;
            return true;
        }

        if (player_id == Player.ID.CPU1 || player_id == Player.ID.CPU2 || player_id == Player.ID.CPU3 || player_id == Player.ID.CPU4) {
            player_actions = new CPUPlayerActions ();
            return true;
        }

        player_actions = null;
        return false;
    }

    public void AddPlayerActions (Player.ID player_id, InputDevice input_device)
    {
        if (PlayerActionsTable == null) {
            PlayerActionsTable = new Dictionary<Player.ID, InControlPlayerActions> ();
        }
        // Dictionary.Add throws ArgumentException if this player id is already present.
        PlayerActionsTable.Add (player_id, new InControlPlayerActions (player_id, input_device));
    }

    public void RemovePlayerActions (Player.ID player_id)
    {
        if (PlayerActionsTable != null) {
            // Unlike ClearAllPlayerActions, this does not call Dispose on the removed set.
            PlayerActionsTable.Remove (player_id);
        }
    }

    public void ClearAllPlayerActions ()
    {
        if (PlayerActionsTable != null) {
            foreach (InControlPlayerActions action in PlayerActionsTable.Values) {
                // Dispose detaches each set from the device manager's attach and detach events
                // before the entries are dropped.
                action.Dispose ();
            }
            PlayerActionsTable.Clear ();
        }
    }

    void Initialize()
    {
        var settings = Resources.Load<InControlManager>("InControl/Manager");
        if (settings == null) {
            inControlManager = new GameObject().AddComponent<InControlManager>();
        } else {
            inControlManager = Object.Instantiate<InControlManager>(settings);
        }
        inControlManager.gameObject.name = "InControlManager";
        inControlManager.gameObject.AddComponent<LevelLoadedListener>().OnLevelLoaded.AddListener(OnLevelLoaded);

        Object.DontDestroyOnLoad(inControlManager.gameObject);

        // The scene already open during setup gets no sceneLoaded call, so its EventSystem is
        // adjusted directly here.
        OnLevelLoaded();
        IsInitialized = true;
    }

    void OnLevelLoaded ()
    {
        // Outside runtime levels, the EventSystem is left unchanged.
        if (LevelManager.Instance.IsRuntime)
        {
            EventSystem event_system = EventSystem.current;

            if (event_system != null)
            {
                var standalone_input_module = event_system.GetComponent<StandaloneInputModule>();
                var incontrol_ui_input_module = event_system.GetComponent<InControlUIInputModule>();

                // The standalone module is removed and an InControl module is added only if none
                // exists, so repeated scene loads never stack modules.
                if (standalone_input_module != null)
                {
                    Object.Destroy(standalone_input_module);
                }

                if (incontrol_ui_input_module == null)
                {
                    event_system.gameObject.AddComponent<InControlUIInputModule>();
                }
            }
        }
    }
}
