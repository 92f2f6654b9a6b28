/*
 * Runs elimination rounds. Each PLAYER_KILLED removes the victim from the base class's living
 * list, and a deferred check ends the round with the sole survivor, or as a draw when nobody is
 * left. A round winner gains a point in playerScore. BATTLE_ROUND_END then either shows the player
 * whose points reach the target count or starts another round through GameManager.Start.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

public class LastManStandingManager : BattleManager
{
    /// <summary>
    /// Round wins keyed by player id; CPU ids are seeded under their P ids, while PLAYER_SPAWN adds
    /// any spawned id that is not already present.
    /// </summary>
    private Dictionary<Player.ID, int> playerScore;

    private IEnumerator evaluateWinnerRoutine;

    public LastManStandingManager() : base()
    {
        playerScore = new Dictionary<Player.ID, int>();
    }

    public override void Initialize(BattleSettings settings)
    {
        // Earlier wins are cleared, so every call starts all players at zero; as with
        // Dictionary.Add anywhere, a P id and its CPU counterpart in the same player table would
        // throw.
        if (playerScore == null)
        {
            playerScore = new Dictionary<Player.ID, int>();
        }
        else
        {
            playerScore.Clear();
        }

        foreach (Player.ID id in GameManager.Instance.PlayerTable)
        {
            switch (id)
            {
                case Player.ID.CPU1:
                    playerScore.Add(Player.ID.P1, 0);
                    break;
                case Player.ID.CPU2:
                    playerScore.Add(Player.ID.P2, 0);
                    break;
                case Player.ID.CPU3:
                    playerScore.Add(Player.ID.P3, 0);
                    break;
                case Player.ID.CPU4:
                    playerScore.Add(Player.ID.P4, 0);
                    break;
                default:
                    playerScore.Add(id, 0);
                    break;
            }
        }

        base.Initialize(settings);
    }

    public override bool HandleGameEvent(GameEventType evt, GameEventMessage msg)
    {
        switch (evt)
        {
            case GameEventType.PLAYER_SPAWN:
            {
                PlayerEventMessage player_spawn_msg;
                if (msg.As<PlayerEventMessage>(out player_spawn_msg))
                {
                    // Adds a zero entry for a spawned id not seeded in Initialize, so
                    // HandleRoundFinished can increment it without a missing-key exception.
                    if (!playerScore.ContainsKey(player_spawn_msg.Sender.Id))
                    {
                        playerScore.Add(player_spawn_msg.Sender.Id, 0);
                    }
                }
            }
            break;

            case GameEventType.BATTLE_REGISTER_SPAWNER:
            {
                PickupSpawnTile tile = msg.Sender.GetComponent<PickupSpawnTile>();
                // Pickup spawn tiles become exit triggers in this mode, and returning false keeps
                // the event from the base handler and from GameManager listeners.
                LevelManager.Instance.CurrentRoom.SetTileType(tile.Tile, TileType.BATTLE_EXIT_TRIGGER);
            }
            return false;

            case GameEventType.ROOM_START:
                UIBattle battle_ui = IngameUI.Instance as UIBattle;
                if (battle_ui != null)
                {
                    battle_ui.Initialize(playerScore, Settings);
                }
                break;

            case GameEventType.BATTLE_ROUND_END:
            {
                UIBattle ui_battle = IngameUI.Instance as UIBattle;
                foreach (int score in playerScore.Values)
                {
                    // Example with count 3: once a player's wins reach 3, its id goes to the
                    // winner screen; if no score matches, the winner screen stays inactive and the
                    // branch below starts a new round.
                    if (score == Settings.count)
                    {
                        Player.ID winner = playerScore.FirstOrDefault(x => x.Value == score).Key;
                        ui_battle.uiBattleWinner.Initialize(winner, ui_battle.battleScore);
                    }
                }

                if (!ui_battle.uiBattleWinner.gameObject.activeSelf)
                {
                    ui_battle.battleDialog.gameObject.SetActive(false);
                    GameManager.Instance.Start();
                }
            }
            break;

            case GameEventType.PLAYER_KILLED:
                Player player = msg.Sender.GetComponent<Player>();
                // Remove returns false for a player already removed, so a repeated kill event does
                // not trigger another check.
                if(LivingPlayers.Remove(player))
                {
                    EvaluateWinner();
                }
                break;
        }

        return base.HandleGameEvent(evt, msg);
    }

    public override void Restart()
    {


        base.Restart();
    }

    protected override void HandleRoundFinished(Player last_man_standing)
    {
        // A null survivor means a draw: DrawRoutine shows the message and then raises
        // BATTLE_ROUND_END itself.
        if (last_man_standing == null)
        {
            GameManager.StartCoroutine(DrawRoutine());
        }
        else
        {
            playerScore[last_man_standing.Id]++;

            UI.battleDialog.Enable(UI.battleScore, new Vector2(200, 200));
            UI.battleScore.AwardStar(last_man_standing);
        }
    }

    protected override void EvaluateWinner()
    {
        if (evaluateWinnerRoutine == null)
        {
            evaluateWinnerRoutine = EvaluateWinnerRoutine();
            GameManager.StartCoroutine(evaluateWinnerRoutine);
        }
    }

    private IEnumerator EvaluateWinnerRoutine()
    {
        //	Wait to avoid race conditions from score event
        yield return new WaitForEndOfFrame();

        // The end-of-frame wait lets every death in the same frame remove its player first: if the
        // last two die together, the count is 0 and the round is a draw rather than a win. With
        // two or more players alive, nothing happens.
        if (LivingPlayers.Count == 1)
        {
            RoundFinished(LivingPlayers[0]);
        }
        else if (LivingPlayers.Count == 0)
        {
            RoundFinished(null);
        }

        // Cleared last so that a later kill can start a fresh check.
        evaluateWinnerRoutine = null;
    }

    private IEnumerator DrawRoutine()
    {
        Utility.Audio.AudioManager.Instance.Play(Utility.Audio.AudioTrigger.MP_DRAW);
        yield return UI.message.ShowRoutine("BATTLE_DRAW", false);

        HandleGameEvent(GameEventType.BATTLE_ROUND_END, null);
    }
}
