/*
 * Edits one enemy preset through a combo box of spawnable types and integer inputs for spawn
 * chance and maximum count. Start fills the combo box from enemyTable. Initialize writes an
 * existing preset into the controls one frame later, and TryGetEnemyPreset reads them back into a
 * new EnemyPreset.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIEnemyPreset : UIComponent {

	public SpawnableType[] enemyTable;

    public UIComboBox cbxSpawnableType;
    public InputField fldSpawnChance;
    public InputField fldSpawnMax;

    public UIEnemyPreset() {

    }

    protected override void Awake() {
        base.Awake();
    }

    protected override void Start() {
        base.Start();

        cbxSpawnableType.PopulateGeneric(enemyTable);
    }

    public void Initialize(EnemyPreset enemy_preset) {
        if (enemy_preset == null) {
            return;
        }

        StartCoroutine(InitializeRoutine(enemy_preset));
    }

    public bool TryGetEnemyPreset(out EnemyPreset preset) {
        int spawn_chance, max_occurence;

        // Succeeds only if the combo box has entries and both texts parse as int. Text such as
        // "abc" returns false with preset set to null; negative numbers pass.
        if (!cbxSpawnableType.IsEmpty && int.TryParse(fldSpawnChance.text, out spawn_chance) && int.TryParse(fldSpawnMax.text, out max_occurence)) {
            preset = new EnemyPreset(cbxSpawnableType.SelectedName, spawn_chance, max_occurence);
            return true;
        }

        preset = null;

        return false;
    }

    /// <summary>
    /// Waiting one frame means Start, which populates the combo box, has run before Select when
    /// Initialize is called on a freshly created object.
    /// </summary>
    private IEnumerator InitializeRoutine(EnemyPreset enemy_preset) {
        yield return null;

        cbxSpawnableType.Select(enemy_preset.enemy_name);
        fldSpawnChance.text = enemy_preset.spawn_chance.ToString();
        fldSpawnMax.text = enemy_preset.max_occurence.ToString();
    }
}
