/*
 * Builds and holds, in a static list, a random pairing of potion effects with sprites for the
 * session. The first potion to ask supplies the effect and sprite arrays. Each later potion draws
 * a random entry from the same list until Reset clears it and the next request rebuilds it.
 */
using System.Collections.Generic;

using UnityEngine;

public class PotionManager
{
    /// <summary>
    /// A null value means no table has been built yet.
    /// </summary>
    private static List<PotionEffectBase> potionEffectTable;

    public static void Reset()
    {
        if (potionEffectTable == null) { return; }

        potionEffectTable.Clear();
        potionEffectTable = null;
    }

    public static void InitializePotion(Potion potion)
    {
        // Only the first call builds the table, so arrays on other potions are ignored until
        // Reset.
        if (potionEffectTable == null)
        {
            Initialize(potion.effectTable, potion.spriteTable);
        }

        potion.Initialize(potionEffectTable[Random.Range(0, potionEffectTable.Count)]);
    }

    private static void Initialize(PotionEffectBase[] effects, Sprite[] sprites)
    {
        potionEffectTable = new List<PotionEffectBase>();
        List<PotionEffectBase> effectsList = new List<PotionEffectBase>(effects);
        List<Sprite> spritesList = new List<Sprite>(sprites);

        // Effects and sprites are drawn without replacement, so the table holds as many entries as
        // the shorter array. For example, 5 effects and 3 sprites give 3 entries.
        while (0 < spritesList.Count && 0 < effectsList.Count)
        {
            int effectIndex = Random.Range(0, effectsList.Count);
            int spriteIndex = Random.Range(0, spritesList.Count);

            PotionEffectBase effect = effectsList[effectIndex];
            // The sprite and flag are written onto the effect objects themselves, so they are
            // shared by everything that refers to them.
            effect.Sprite = spritesList[spriteIndex];
            effect.IsKnown = false;

            potionEffectTable.Add(effect);

            effectsList.RemoveAt(effectIndex);
            spritesList.RemoveAt(spriteIndex);
        }
    }
}
