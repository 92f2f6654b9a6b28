using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The score page of the battle dialog, shown when a round is finished: each player's score out of
/// the match's target count. Once the awarded round has been shown for a while, the page raises
/// BATTLE_ROUND_END, on which the manager shows the winner or starts the next round.
/// </summary>
public class UIBattleScore : DialogPage
{
    /// <summary>
    /// One text a player slot, P1 to P4; a CPU shows in the slot of the matching P id.
    /// </summary>
    public Text[] scoreTextTable;
    /// <summary>
    /// Seconds the awarded round is shown before the round ends.
    /// </summary>
    public float awardDuration = 2f;

    private Dictionary<Player.ID, int> playerScoreTable;
    private int count;
    private bool itHasAward;

    /// <summary>
    /// The page shows player_score_table, which the manager goes on counting in, out of count.
    /// </summary>
    public void Initialize(Dictionary<Player.ID, int> player_score_table, int count)
    {
        this.playerScoreTable = player_score_table;
        this.count = count;
        this.itHasAward = false;
    }

    /// <summary>
    /// Last man standing: the round went to last_man_standing, whose score is already counted.
    /// </summary>
    public void AwardStar(Player last_man_standing)
    {
        Award();
    }

    /// <summary>
    /// Deathmatch: the round ended with player_score_table, winner ahead.
    /// </summary>
    public void AwardStars(Dictionary<Player.ID, int> player_score_table, Player winner)
    {
        this.playerScoreTable = player_score_table;
        Award();
    }

    /// <summary>
    /// Called by the dialog once the page is shown.
    /// </summary>
    public override void Activate()
    {
        base.Activate();

        UpdateScores();

        if (this.itHasAward)
        {
            this.itHasAward = false;
            StartCoroutine(RoundEndRoutine());
        }
    }

    private void Award()
    {
        // The dialog shows the page later on; if it shows already, the round ends from here.
        if (gameObject.activeInHierarchy)
        {
            UpdateScores();
            StartCoroutine(RoundEndRoutine());
        }
        else
        {
            this.itHasAward = true;
        }
    }

    private void UpdateScores()
    {
        if (this.playerScoreTable == null || this.scoreTextTable == null)
        {
            return;
        }

        foreach (KeyValuePair<Player.ID, int> score in this.playerScoreTable)
        {
            // P1..P4 take slots 0..3, CPU1..CPU4 the same ones.
            int slot = ((int)score.Key - 1) % 4;

            if (0 <= slot && slot < this.scoreTextTable.Length && this.scoreTextTable[slot] != null)
            {
                this.scoreTextTable[slot].text = score.Value + " / " + this.count;
            }
        }
    }

    private IEnumerator RoundEndRoutine()
    {
        yield return new WaitForSecondsRealtime(this.awardDuration);

        GameManager.Instance.HandleGameEvent(GameEventType.BATTLE_ROUND_END, null);
    }
}
