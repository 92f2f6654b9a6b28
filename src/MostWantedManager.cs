/*
 * Scores battles by kill count. Each player records the ids of the players it killed, and a
 * self-kill takes back the latest entry. When the round finishes, the first player whose list
 * reaches the target count wins. That check happens only in HandleRoundFinished, which queues
 * either the game win or the next round on the battle UI's continue action.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The most wanted battle gametype, the first player to reach the kill count wins
/// </summary>
public class MostWantedManager : BattleManager
{
    private int killCount;
    /// <summary>
    /// Per-player victim list; its length is the player's kill tally, and an entry is created on
    /// each player's first spawn.
    /// </summary>
    private Dictionary<Player.ID, List<Player.ID>> playerKills;

    public override void Initialize(BattleSettings settings)
    {
        killCount = settings.count;
        base.Initialize(settings);
    }

    public override bool HandleGameEvent(GameEventType evt, GameEventMessage msg)
    {
        switch (evt)
        {
            case GameEventType.PLAYER_SPAWN:
                PlayerEventMessage spawn_event_msg = msg as PlayerEventMessage;

                if (playerKills == null)
                {
                    playerKills = new Dictionary<Player.ID, List<Player.ID>>();
                    playerKills.Add(spawn_event_msg.Sender.Id, new List<Player.ID>());
                }
                else if (!playerKills.ContainsKey(spawn_event_msg.Sender.Id))
                {
                    playerKills.Add(spawn_event_msg.Sender.Id, new List<Player.ID>());
                }
                break;

            case GameEventType.PLAYER_DEATH:
                PlayerEventMessage death_event_msg = msg as PlayerEventMessage;
                Player murderer = death_event_msg.Murderer.GetComponent<Player>();

                if (murderer == null) { break; }
                //The player destroyed himself.
                if (murderer.Id == death_event_msg.Sender.Id)
                {                    
                    // A self-kill removes the most recent victim and never goes below zero: P1
                    // having killed P2 and P3 holds [P2, P3], and a self-kill leaves [P2].
                    List<Player.ID> player_completed_list = playerKills[murderer.Id];

                    if (player_completed_list.Count > 0)
                    {
                        player_completed_list.RemoveAt(player_completed_list.Count - 1);
                    }
                }
                //The murderer has killed.
                else
                {
                    playerKills[murderer.Id].Add(death_event_msg.Sender.Id);                   
                }
                break;
        }

        return base.HandleGameEvent(evt, msg);
    }

    /// <summary>
    /// Left empty, so no winner check runs between kills.
    /// </summary>
    protected override void EvaluateWinner()
    {
    }

    protected override void HandleRoundFinished(Player last_man_standing)
    {
        UIBattle ui = GameObject.FindObjectOfType<UIBattle>();

        // If several players reach the target, the one met first in dictionary enumeration wins.
        foreach (var item in playerKills)
        {
            //Someone has won
            if (item.Value.Count >= killCount)
            {
                //	Use lambda to pass current item for closure
                ui.pressToContinue.AddListener(() => HandleGameWon(item.Key));
                return;
            }
        }

        ui.pressToContinue.AddListener(NextRound);
    }
}
