/*
 * Runs a timed deathmatch in which players respawn after each death and every kill of another
 * player adds a point. Initialize seeds one zero score per player, and ROOM_START hands that table
 * to the battle UI and starts a loop that keeps the arena stocked with destructibles. Each kill
 * triggers a deferred winner check. When the battle timer ends, the check reruns with every score
 * competing and a tie starts sudden death. The winner stored by HandleRoundFinished is shown at
 * BATTLE_ROUND_END.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
public class DeathMatchManager : BattleManager
{
    #region PLAYER SCORE
    /// <summary>
    /// Scores are keyed by P1 to P4 only; CPU ids are folded onto the matching P id both in
    /// Initialize and in PLAYER_KILLED, so both places must use the same mapping.
    /// </summary>
    Dictionary<Player.ID, int> playerScoreTable;
    #endregion

    /// <summary>
    /// Set by HandleRoundFinished and read at BATTLE_ROUND_END to respawn and display the winner.
    /// </summary>
    private Player winner;

    private List<Destructible> destructibleTable;
    /// <summary>
    /// Each routine field is non-null only while its coroutine runs, which keeps one instance
    /// active at a time; the field is also the handle passed to StopCoroutine.
    /// </summary>
    private IEnumerator timeIsUpRoutine;
    private IEnumerator evaluateSpawnDestructibleRoutine;
    private IEnumerator evaluateWinnerRoutine;
    private UIBattle battleUI;
    private bool itIsSuddenDeath = false;

    /// <summary>
    /// Minimum number of destructibles the spawn loop keeps in the room, set from the playable tile
    /// count at ROOM_START.
    /// </summary>
    private int spawnDestructibleThreshold;

    public override void Initialize(BattleSettings settings)
    {
        base.Initialize(settings);

        playerScoreTable = new Dictionary<Player.ID, int>();

        // Dictionary.Add throws on a repeated key, so the player table must not hold both a P id
        // and its CPU counterpart, such as P2 and CPU2.
        foreach (Player.ID playerId in GameManager.Instance.PlayerTable)
        {
            switch (playerId)
            {
                case Player.ID.CPU1:
                    playerScoreTable.Add(Player.ID.P1, 0);
                    break;
                case Player.ID.CPU2:
                    playerScoreTable.Add(Player.ID.P2, 0);
                    break;
                case Player.ID.CPU3:
                    playerScoreTable.Add(Player.ID.P3, 0);
                    break;
                case Player.ID.CPU4:
                    playerScoreTable.Add(Player.ID.P4, 0);
                    break;
                default:
                    playerScoreTable.Add(playerId, 0);
                    break;
            }
        }
    }

    public override bool HandleGameEvent(GameEventType evt, GameEventMessage msg)
    {
        switch (evt)
        {
            case GameEventType.ROOM_START:
                battleUI = IngameUI.Instance as UIBattle;
                battleUI.Initialize(playerScoreTable, Settings);

                //	Start the destructible recursive spawn routine
                evaluateSpawnDestructibleRoutine = EvaluateSpawnDestructibles();
                GameManager.StartCoroutine(evaluateSpawnDestructibleRoutine);

                itIsSuddenDeath = false;
                PlayTileCount = TileHelper.GetPlayTileCount(LevelManager.Instance.CurrentRoom);
                // The room keeps at least one destructible per eight playable tiles, rounded up:
                // 100 tiles gives 12.5, so 13.
                spawnDestructibleThreshold = Mathf.CeilToInt(PlayTileCount * 0.125f);
                break;


            case GameEventType.PLAYER_DEATH:
                PlayerEventMessage playerEventMsg;
                // Returning false stops GameManager from forwarding the death to its listeners and
                // skips the base handler, so in this mode a death never ends the round; deaths
                // after the round has finished are dropped the same way.
                if (roundFinished || !msg.As<PlayerEventMessage>(out playerEventMsg))
                {
                    return false;
                }
                #region RESPAWN
                // The score is read before Respawn and written back after it, so the point total
                // survives whatever Respawn does to the player's Data.
                int savedScore = (int)playerEventMsg.Sender.Data.Score;
                SpawnItemsOnDeath(playerEventMsg.Sender);
                playerEventMsg.Sender.Respawn();
                playerEventMsg.Sender.Data.Score.Value = savedScore;
                IngameUI.Instance.InitializePlayer(playerEventMsg.Sender);
                return false;
            #endregion 
            case GameEventType.PLAYER_KILLED:
            {
                PlayerEventMessage playerOnKillMsg;
                if (!msg.As<PlayerEventMessage>(out playerOnKillMsg))
                {
                    break;
                }
                //	Were not interested in self kills
                if (playerOnKillMsg.Murderer == playerOnKillMsg.Sender)
                {
                    break;
                }
                var murderer = playerOnKillMsg.Murderer.GetComponent<Player>();
                if (murderer == null)
                {
                    break;
                }

                //	Handle score
                murderer.Data.IncreaseValue(PropertyType.SCORE, 1);
                // A CPU scores in the slot of its P id, where Initialize seeded it. Any other
                // killer still gets its Data score raised.
                Player.ID score_id = murderer.Id > Player.ID.P4 ? murderer.Id - 4 : murderer.Id;
                if (playerScoreTable.ContainsKey(score_id))
                {
                    playerScoreTable[score_id]++;
                }

                //	Evaluate winner
                EvaluateWinner();
            }
            break;

            case GameEventType.BATTLE_TIMER_END:
                // The guard makes repeated timer-end events show the message and run only one
                // evaluation; TimeIsUpRoutine clears the field when it is done.
                if (timeIsUpRoutine == null)
                {
                    timeIsUpRoutine = TimeIsUpRoutine();
                    GameManager.StartCoroutine(timeIsUpRoutine);
                }
                break;

            case GameEventType.BATTLE_ROUND_END:
                HandleWinner(winner);
                battleUI.uiBattleWinner.Initialize(winner.Id, battleUI.battleScore);

                // Stops the destructible loop, which otherwise runs forever.
                if (evaluateSpawnDestructibleRoutine != null)
                {
                    GameManager.StopCoroutine(evaluateSpawnDestructibleRoutine);
                }
                break;
        }

        return base.HandleGameEvent(evt, msg);
    }

    protected override void HandleRoundFinished(Player winner)
    {
        this.winner = winner;
        UIBattle ui = IngameUI.Instance as UIBattle;
        ui.battleDialog.Enable(ui.battleScore, new Vector2(200, 200));
        ui.battleScore.AwardStars(playerScoreTable, winner);
    }

    protected void HandleWinner(Player winner)
    {
        // A winner killed in the final exchange is brought back with all input disabled, so it is
        // present for the winner display.
        if (!winner.IsAlive)
        {
            winner.Respawn();
            winner.DisableMovement(Player.InputFlags.All, true);
        }
    }

    private IEnumerator TimeIsUpRoutine()
    {
        yield return battleUI.message.ShowRoutine("Time is up", true);

        EvaluateWinner();

        timeIsUpRoutine = null;
    }

    protected override void EvaluateWinner()
    {
        // Several kills in one frame collapse into a single evaluation; the routine clears the
        // field when it ends.
        if (evaluateWinnerRoutine == null)
        {
            evaluateWinnerRoutine = EvaluateWinnerRoutine();
            GameManager.StartCoroutine(evaluateWinnerRoutine);
        }
    }

    private IEnumerator EvaluateWinnerRoutine()
    {
        UIBattle battle_ui = IngameUI.Instance as UIBattle;

        //	Wait to avoid race conditions from score event
        yield return new WaitForEndOfFrame();

        Dictionary<Player.ID, int>.Enumerator score_enumerator = playerScoreTable.GetEnumerator();
        List<Player.ID> winner_table = new List<Player.ID>();
        int winning_score = 0;

        while (score_enumerator.MoveNext())
        {
            // Before time-out only players at or above the target count take part; after it, every
            // score competes.
            if (!TimeOut)
            {
                if (score_enumerator.Current.Value < Settings.count)
                {
                    continue;
                }
            }

            // Example with count 5 before time-out: with scores P1 5, P2 3 and P3 5, P2 is skipped
            // and P1 and P3 tie at 5, so the table holds two ids and the round does not finish.
            if (winning_score < score_enumerator.Current.Value)
            {
                winner_table.Clear();
                winner_table.Add(score_enumerator.Current.Key);
                winning_score = score_enumerator.Current.Value;
            }
            else if (winning_score == score_enumerator.Current.Value)
            {
                winner_table.Add(score_enumerator.Current.Key);
            }
        }

        if (1 < winner_table.Count)
        {
            Debug.Log("it is a draw");
        }

        if (winner_table.Count == 1)
        {
            // Score keys are P ids, so when no player has that id, the CPU whose id is four higher
            // is looked up instead.
            RoundFinished(LevelManager.Instance.GetPlayer(winner_table[0]) ?? LevelManager.Instance.GetPlayer(winner_table[0] + 4));
        }
        else if (TimeOut && !itIsSuddenDeath)
        {
            itIsSuddenDeath = true;
            Utility.Audio.AudioManager.Instance.Play(Utility.Audio.AudioTrigger.MP_SUDDEN_DEATH);
            battleUI.message.Show("Sudden death", true);
        }

        evaluateWinnerRoutine = null;
    }

    private IEnumerator EvaluateSpawnDestructibles()
    {
        while (true)
        {
            // Below the threshold a spawn event is raised and the loop waits five seconds before
            // checking again; otherwise it checks every frame.
            if (Destructible.Count < spawnDestructibleThreshold)
            {
                HandleGameEvent(GameEventType.BATTLE_SPAWN_DESTRUCTIBLES, null);
                yield return new WaitForSeconds(5.0f);
            }

            yield return null;
        }
    }
}
