/*
 * Battle menu component holding the chosen mode, the level paths and the health value. It selects
 * the mode control at start and moves the left and right selection arrows to the focused control.
 * StartGame asks the GameMenu to start a Battle game, and InstantiateManager creates the manager
 * for the chosen mode.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class BattleManagerSettings : MonoBehaviour
{
    public string[] levelPathTable;
    public BattleMode mode;
    public int count;
    public int health;

    public Button fightButton;
    public Button modeSelection;

    private GameObject arrowLeft;
    private GameObject arrowRight;

    void Start()
    {
        modeSelection.Select();
    }

    public void StartGame()
    {
        FindObjectOfType<GameMenu>().StartGame(GameType.Battle);

    }

    /// <summary>
    /// Clears the selection arrows on the selected Gameobject
    /// </summary>
    public void ClearSelectionArrows()
    {
        // Only arrowLeft is checked, since both arrows are always assigned together.
        if (arrowLeft)
        {
            arrowLeft.SetActive(false);
            arrowRight.SetActive(false);
        }
    }

    /// <summary>
    /// Displays the selection arrow for the GameObject given.
    /// </summary>
    /// <param name="game_object">Gameobject where the cursor is placed.</param>
    public void DisplaySelectionArrows(GameObject game_object)
    {
        if (arrowLeft)
        {
            arrowLeft.SetActive(false);
            arrowRight.SetActive(false);
        }

        // The given object must have children named ArrowLeft and ArrowRight.
        arrowLeft = game_object.transform.Find("ArrowLeft").gameObject;
        arrowRight = game_object.transform.Find("ArrowRight").gameObject;
        arrowLeft.SetActive(true);
        arrowRight.SetActive(true);
    }

    public BattleManager InstantiateManager()
    {
        // count is refreshed from the BattleRounds setting on each call but is not passed to the
        // new manager here.
        count = Utility.Setting.SettingManager.Instance.GetSetting("BattleRounds").GetValueAsInt();

        BattleManager manager;
        switch (mode)
        {
            case BattleMode.LastManStanding:
                manager = new LastManStandingManager();
                break;
            case BattleMode.DeathMatch:
                manager = new DeathMatchManager();
                break;
            // Any mode other than the two listed gets a MostWantedManager.
            default:
                manager = new MostWantedManager();
                break;
        }

        return manager;
    }
}
