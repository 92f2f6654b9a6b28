/*
 * Shows the battle setup pagers, restores their selections from the session settings and turns
 * them into a BattleSettings when Continue is clicked. OnEnable fills each pager, and
 * UpdateGameMode then sets the count label, the saved count and which of the health and time
 * pagers is visible for the chosen mode. Count changes are saved at once for each mode, while the
 * mode, time, health and room indices are saved on Continue. Continue also adds CPU players to
 * GameManager, picks the level and starts the game through GameManager.
 */
using I2.Loc;
using InControl;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Utility.Audio;
using Utility.Localization;

public class BattleSettingsPage : DialogPage
{
    public Pager gameModePager;
    public Pager countPager;
    public Pager timePager;
    public Pager roomPager;
    public Pager healthPager;
    public Pager cpuPager;

    public Button btnContinue;

    public Image roomPreview;
    public Sprite roomRandomPreview;

    /// <summary>
    /// Rooms in pager order: room pager index k shows levelInfoTable[k - 1], and index 0 is RANDOM.
    /// </summary>
    public LevelInfo[] levelInfoTable;




    protected override void OnEnable()
    {
      

        // The mode is restored from a saved pager index, with the two BattleMode values as the
        // choices.
        gameModePager.Initialize(GALNOTIA.Session.Settings.GetVariable<int>(GALNOTIA.Session.Settings.VariableKey.BATTLE_TYPE, 0), BattleMode.DeathMatch, BattleMode.LastManStanding);
        gameModePager.OnValueChanged.AddListener(UpdateGameMode);

        // Runs before the other pagers are set up; it also changes GameManager's player table
        // through GetCPUPlayerCount.
        InitializeCpuPager();

        countPager.Initialize(1, 20, 3);
        countPager.OnValueChanged.AddListener(UpdateCount);


        // The first entry is the infinite choice with value -1, followed by 20 entries from 30 to
        // 600 in steps of 30. BATTLE_TIMER holds the pager index rather than the value, so a saved
        // 0 restores infinite.
        timePager.Initialize(new PagerItem[]
        {
            new LocalizedPagerItem(new I2LocalizationTerm("∞"), -1),
            new TimePagerItem(30),
            new TimePagerItem(60),
            new TimePagerItem(90),
            new TimePagerItem(120),
            new TimePagerItem(150),
            new TimePagerItem(180),
            new TimePagerItem(210),
            new TimePagerItem(240),
            new TimePagerItem(270),
            new TimePagerItem(300),
            new TimePagerItem(330),
            new TimePagerItem(360),
            new TimePagerItem(390),
            new TimePagerItem(420),
            new TimePagerItem(450),
            new TimePagerItem(480),
            new TimePagerItem(510),
            new TimePagerItem(540),
            new TimePagerItem(570),
            new TimePagerItem(600)
        }, GALNOTIA.Session.Settings.GetVariable<int>(GALNOTIA.Session.Settings.VariableKey.BATTLE_TIMER, 0));

        // After RANDOM is inserted at position 0, the levels sit at indices 1 to
        // levelInfoTable.Length, matching SetRoomPicture and OnContinue.
        roomPager.Initialize(1, levelInfoTable.Length, 1);
        roomPager.InsertValue(new I2LocalizationTerm("RANDOM").Localize(), 0);
        // The saved room index is used as it is for both the pager and the preview.
        roomPager.SelectedIndex = GALNOTIA.Session.Settings.GetVariable<int>(GALNOTIA.Session.Settings.VariableKey.BATTLE_ROOM, 0);
        SetRoomPicture(GALNOTIA.Session.Settings.GetVariable<int>(GALNOTIA.Session.Settings.VariableKey.BATTLE_ROOM, 0));
        roomPager.OnValueChanged.AddListener(SetRoomPicture);

        // BATTLE_HEALTH holds the pager index saved by OnContinue, and one is added to it when
        // restoring.
        healthPager.Initialize(1, 5, 1 + GALNOTIA.Session.Settings.GetVariable<int>(GALNOTIA.Session.Settings.VariableKey.BATTLE_HEALTH, 0));



        btnContinue.onClick.AddListener(OnContinue);

        // Applied after every pager is set up, so the label, the saved count and the visible
        // pagers match the restored mode.
        UpdateGameMode(gameModePager.SelectedIndex);

        base.OnEnable();
    }

    private void InitializeCpuPager()
    {
        // Must run before the player count is read, because GetCPUPlayerCount calls TogglePlayer
        // on each CPU id it finds.
        int prev_selection = GetCPUPlayerCount();

        int current_player_count = GameManager.Instance.PlayerTable.Count;

        // A single human gets 1 to 3 CPUs with no zero choice, and the saved count is shifted down
        // one index and clamped at 0; for example, 2 saved CPUs select index 1, which holds value
        // 2. Otherwise the choices run from 0 to 4 minus the players, so two players get 0, 1 and
        // 2, and the saved count is used as the index itself.
        if (current_player_count == 1)
        {
            int max = 4 - current_player_count;
            PagerItem[] items = new PagerItem[max];

            for(int i = 0; i < max; i++)
            {
                items[i] = new PagerItem(i + 1);
            }

            cpuPager.Initialize(items, Mathf.Max(0, prev_selection - 1));
        }
        else
        {
            int max = 4 - current_player_count + 1;
            PagerItem[] items = new PagerItem[max];

            for (int i = 0; i < max; i++)
            {
                items[i] = new PagerItem(i);
            }

            cpuPager.Initialize(items, prev_selection);
        }

       
    }



    /// <summary>
    /// Index 0 is the random entry; any other index k previews levelInfoTable[k - 1].
    /// </summary>
    private void SetRoomPicture(int index)
    {
        if (index == 0)
        {
            roomPreview.sprite = roomRandomPreview;
        }
        else
        {
            roomPreview.sprite = levelInfoTable[index - 1].previewImage;
        }
    }

    protected override void OnDisable()
    {
        gameModePager.OnValueChanged.RemoveAllListeners();
        countPager.OnValueChanged.RemoveAllListeners();
        healthPager.OnValueChanged.RemoveAllListeners();
        btnContinue.onClick.RemoveAllListeners();
        roomPager.OnValueChanged.RemoveAllListeners();

        base.OnDisable();
    }

    private void UpdateGameMode(int selected_index)
    {
        // Switches on the pager's selected value; selected_index is not used.
        switch ((BattleMode)gameModePager.SelectedValue)
        {
            case BattleMode.DeathMatch:

                new I2LocalizationTerm("FRAGS").ApplyToText(countPager.label);

                // The count index is restored per mode, defaulting to index 5 for frags and index
                // 3 for rounds.
                countPager.SelectedIndex = GALNOTIA.Session.Settings.GetVariable<int>(GALNOTIA.Session.Settings.VariableKey.BATTLE_DEATH_MATCH_FRAGS, 5);

                // Health is offered only in LastManStanding and time only in DeathMatch;
                // OnContinue reads health only while its pager is active.
                healthPager.gameObject.SetActive(false);
                timePager.gameObject.SetActive(true);
                cpuPager.gameObject.SetActive(true);
                break;

            case BattleMode.LastManStanding:

                new I2LocalizationTerm("ROUNDS").ApplyToText(countPager.label);

                countPager.SelectedIndex = GALNOTIA.Session.Settings.GetVariable<int>(GALNOTIA.Session.Settings.VariableKey.BATTLE_LAST_MAN_STANDING_ROUNDS, 3);

                healthPager.gameObject.SetActive(true);
                timePager.gameObject.SetActive(false);
                cpuPager.gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Saves the count index under the key of the mode currently selected, so each mode keeps its
    /// own count.
    /// </summary>
    private void UpdateCount(int selected_index)
    {
        switch ((BattleMode)gameModePager.SelectedValue)
        {
            case BattleMode.DeathMatch:
                GALNOTIA.Session.Settings.SetVariable(GALNOTIA.Session.Settings.VariableKey.BATTLE_DEATH_MATCH_FRAGS, selected_index);
                break;

            case BattleMode.LastManStanding:
                GALNOTIA.Session.Settings.SetVariable(GALNOTIA.Session.Settings.VariableKey.BATTLE_LAST_MAN_STANDING_ROUNDS, selected_index);
                break;
        }
    }

   

    void OnContinue()
    {
        BattleSettings battle_settings = new BattleSettings();

        AudioManager.Instance.Play(AudioTrigger.UI_SUBMIT);

        //HARDCODED for demo
        FileHelper.ItReadsFromResources = true;

        battle_settings = new BattleSettings();
        // Pager values, not indices, go into the settings.
        battle_settings.gameType = (BattleMode)gameModePager.SelectedValue;
        battle_settings.count = (int)countPager.SelectedValue;
        battle_settings.timer = (int)timePager.SelectedValue;
        battle_settings.cpu_opponents = (int)cpuPager.SelectedValue;

        // CPU players are added to GameManager before the game is initialized from these settings.
        PopulateCPUPlayers(battle_settings.cpu_opponents);

        
        // Health is fixed at 1 whenever the health pager is hidden, as it is in DeathMatch.
        if (healthPager.gameObject.activeSelf)
        {
            battle_settings.health = (int)healthPager.SelectedValue;
        }
        else
        {
            battle_settings.health = 1;
        }

        // RANDOM picks a level with Random.Range, whose int upper bound is excluded, so any entry
        // in the table can be chosen.
        if (roomPager.SelectedIndex == 0)
        {
            battle_settings.levelInfo = levelInfoTable[Random.Range(0, levelInfoTable.Length)];
        }
        else
        {
            battle_settings.levelInfo = levelInfoTable[roomPager.SelectedIndex - 1];
        }

        // Indices rather than values are saved, matching how OnEnable restores them.
        GALNOTIA.Session.Settings.SetVariable(GALNOTIA.Session.Settings.VariableKey.BATTLE_TYPE, gameModePager.SelectedIndex);
        GALNOTIA.Session.Settings.SetVariable(GALNOTIA.Session.Settings.VariableKey.BATTLE_TIMER, timePager.SelectedIndex);
        GALNOTIA.Session.Settings.SetVariable(GALNOTIA.Session.Settings.VariableKey.BATTLE_HEALTH, (int)healthPager.SelectedIndex);
        GALNOTIA.Session.Settings.SetVariable(GALNOTIA.Session.Settings.VariableKey.BATTLE_ROOM, (int)roomPager.SelectedIndex);
        GALNOTIA.Session.Settings.Save();

        // GameManager is initialized with the manager built from these settings before Start is
        // called.
        GameManager.Instance.Initialize(GameType.Battle, battle_settings.InstantiateManager());

        GameManager.Instance.Start();

    }

    /// <summary>
    /// Counts the CPU ids in GameManager's player table and calls TogglePlayer on each one, so a
    /// call changes the table as well as counting. The ids are copied to an array first, so the
    /// table can change during the loop.
    /// </summary>
    private int GetCPUPlayerCount()
    {
        int count = 0;
        Player.ID[] players = GameManager.Instance.PlayerTable.ToArray();

        foreach (Player.ID id in players)
        {
            switch (id)
            {
                case Player.ID.CPU1:
                case Player.ID.CPU2:
                case Player.ID.CPU3:
                case Player.ID.CPU4:
                    GameManager.Instance.TogglePlayer(id);
                    count++;
                    break;
            }
        }

        return count;
    }

    /// <summary>
    /// CPU n is usable only when human Pn is not in the player table, and the first cpu_count
    /// usable ids are toggled. For example, with P1 and P3 joined and cpu_count 2, CPU2 and CPU4
    /// are toggled. A count below 1 adds nothing.
    /// </summary>
    private void PopulateCPUPlayers(int cpu_count)
    {
        if (cpu_count < 1)
        {
            return;
        }

        Player.ID[] cpus = { Player.ID.CPU1, Player.ID.CPU2, Player.ID.CPU3, Player.ID.CPU4 };

        List<Player.ID> gm_cpu_table = new List<Player.ID>(4 - GameManager.Instance.PlayerTable.Count);
        if (!GameManager.Instance.PlayerTable.Contains(Player.ID.P1))
        {
            gm_cpu_table.Add(Player.ID.CPU1);
        }
        if (!GameManager.Instance.PlayerTable.Contains(Player.ID.P2))
        {
            gm_cpu_table.Add(Player.ID.CPU2);
        }
        if (!GameManager.Instance.PlayerTable.Contains(Player.ID.P3))
        {
            gm_cpu_table.Add(Player.ID.CPU3);
        }
        if (!GameManager.Instance.PlayerTable.Contains(Player.ID.P4))
        {
            gm_cpu_table.Add(Player.ID.CPU4);
        }


        for (int i = 0; i < cpu_count; i++)
        {
            GameManager.Instance.TogglePlayer(gm_cpu_table[i]);
        }
    }


}
