using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Class to handle the Fuse preview in the player HUD.
/// This is different from attack fields because this UI element doesn't update as frequently.
/// FuseView will update this object accordingly.
/// </summary>
public class FuseField : Field
{
    // Stat icon
    public Sprite fuseDefault;
    public Sprite fuseShort;
    public Sprite fuseLong;
    public Sprite timer;
    public Sprite detonator;

    // Timer Dial
    public Sprite[] timerDialTable;
    public Image timerDialMinute;
    public Image timerDialHour;

    private Player player;
    private FuseType fuseType;

    /// <summary>
    /// Gets or sets the fuse type.
    /// Setting the value updates the icon accordingly.
    /// </summary>
    /// <value>The type of the fuse.</value>
    public FuseType FuseType
    {
        get { return this.fuseType; }
        // Setting the type also shows or hides the timer dial. Only TIMER shows it, and it returns
        // early to skip the hiding below.
        set
        {
            this.fuseType = value;

            // Update the icon
            switch (this.fuseType)
            {
                case FuseType.SHORT:
                    this.Icon = this.fuseShort;
                    break;
                case FuseType.LONG:
                    this.Icon = this.fuseLong;
                    break;
                case FuseType.TIMER:
                    this.Icon = this.timer;

                    // Show the dial if we have a timer
                    this.timerDialMinute.gameObject.SetActive(true);
                    this.timerDialHour.gameObject.SetActive(true);
                    this.Update();
                    return;              
                case FuseType.DETONATOR:
                    this.Icon = this.detonator;
                    break;
                default:
                    this.Icon = this.fuseDefault;
                    break;
            }

            // Hide the dial since we don't use it here
            this.timerDialMinute.gameObject.SetActive(false);
            this.timerDialHour.gameObject.SetActive(false);

        }
    }

    public int TimerTicks { get; private set; }

    /// <summary>
    /// Reads player input, so Initialize must run before a TIMER fuse is set.
    /// </summary>
    private void Update()
    {
        if (this.fuseType == FuseType.TIMER)
        {
            // Input timing adjustments
            int nextTimerValue = TimerTicks;
            // If both bumpers are pressed in the same frame, the right one wins because it writes
            // last. Ticks stay within 0 to 63.
            if (this.player.PlayerActions.LeftBumperWasPressed)
            {
                nextTimerValue = Mathf.Max(0, TimerTicks - 1);
            }
            if (this.player.PlayerActions.RightBumperWasPressed)
            {
                nextTimerValue = Mathf.Min(63, TimerTicks + 1);
            }

            // Update UI
            if (nextTimerValue != TimerTicks)
            {
                this.TimerTicks = nextTimerValue;
                // The bomb timer is only written when the tick count changes.
                this.player.Data.Bomb.Timer.Value = this.TimerTicks;

                // hh:mm           
                this.timerDialMinute.sprite = this.timerDialTable[this.TimerTicks % 8];

                if (nextTimerValue == 0)
                {
                    this.timerDialHour.sprite = timerDialTable[0];
                }
                else
                {
                    // The hour dial rounds up to whole groups of eight. For example, 13 ticks
                    // gives (13 + 7) / 8 = 2 and 8 ticks gives 1. An index past the table wraps to
                    // sprite 0.
                    int index = (this.TimerTicks + 7) / 8;
                    if (index >= this.timerDialTable.Length)
                        index = 0;
                    this.timerDialHour.sprite = this.timerDialTable[index];
                }
            }
        }
    }

    public void Initialize(Player player)
    {
        this.player = player;

        // Set default state
        this.FuseType = player.Data.Bomb.FuseType;
        // Starts at 8 ticks. This value reaches the bomb timer only after the player adjusts it.
        this.TimerTicks = 8;   
    }
}
