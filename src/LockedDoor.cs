/*
 * Shows a door prompt on the UI. Initialize places it above the player's screen position, or at
 * screen centre for a boss door, and picks one of three panels by key state. Only when the door
 * can be opened does it keep the player, storey and callback and bind a button to the use-ability
 * action. Pressing that button passes this prompt to the callback. Deactivate hides the prompt and
 * clears all of that state.
 */
using UnityEngine;
using UnityEngine.Events;

public class LockedDoor : MonoBehaviour
{
    public Player Player { get; private set; }
    public Storey Storey { get; private set; }

    public GameObject hasKey = null;
    public GameObject hasNoKey = null;
    public GameObject bossDoor = null;
    public UIButton button = null;
    public UIButton buttonBos = null;

    public float offsetY = 75f;

    private UnityAction<LockedDoor> callback;

    private RectTransform rectTransform;

    private void Start()
    {
        // Cached because Initialize positions the prompt through anchoredPosition. The prompt
        // stays hidden until Initialize shows it.
        rectTransform = transform as RectTransform;

        gameObject.SetActive(false);
    }

    public void Initialize(Player player, Storey storey, UnityAction<LockedDoor> callback, bool requires_key = true, bool is_boss_door = false)
    {
        Vector3 screen_position;

        if (is_boss_door)
        {
            // Integer division of the screen size centres the boss prompt.
            screen_position = new Vector3( Screen.width / 2, Screen.height / 2 );
        }
        else
        {
            screen_position = Camera.main.WorldToScreenPoint(player.transform.position);
            // offsetY lifts the normal prompt above the player's projected screen point.
            screen_position.y += offsetY;
        }

        rectTransform.anchoredPosition = screen_position;

        gameObject.SetActive(true);

        // Without a key, only the no-key panel shows. No callback is stored and no button is
        // enabled, so this prompt cannot trigger anything.
        if (requires_key && AdventureData.Instance.Keys == 0)
        {
            hasKey.SetActive(false);
            hasNoKey.SetActive(true);
            bossDoor.SetActive(false);
        }
        else
        {
            var inControlPlayerActions = player.PlayerActions as InControlPlayerActions;
            
            this.Player = player;
            this.Storey = storey;

            this.callback = callback;

            hasKey.SetActive(!is_boss_door);
            hasNoKey.SetActive(false);
            bossDoor.SetActive(is_boss_door);
            
            // A button is bound only when the player's actions are InControlPlayerActions.
            // Otherwise the panel shows but nothing responds to input.
            if (inControlPlayerActions != null)
            {
                if (is_boss_door)
                {
                    buttonBos.Enable(player, OnButtonPress, inControlPlayerActions.UseAbility);
                }
                else
                {
                    button.Enable(player, OnButtonPress, inControlPlayerActions.UseAbility);
                }
            }
        }
    }
    
    public void Deactivate()
    {
        StopAllCoroutines();
        gameObject.SetActive(false);
        this.Player = null;
        this.Storey = null;
        callback = null;
    }

    private void OnButtonPress()
    {        
        if (callback != null)
        {
            callback(this);
        }
    }
}
