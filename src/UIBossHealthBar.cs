using UnityEngine;
using UnityEngine.UI;
using Utility.Memory;
using Utility.Pool;

/// <summary>
/// UI health for a single boss.
/// Each character has a color.
/// </summary>
public class UIBossHealthBar : ProgressBar
{
    // The boss portrait. This is set for each boss in the scene
    public Image bossImage;
    [StreamingResource(typeof(Sprite))]
    SpriteResource currentBossSprite;

    // The boss table. This object holds a reference of each boss portrait the use of which we can use to display mini portraits
    [StreamingResource(typeof(Sprite))]
    public SpriteResource[] bossPortraits;

    /// <summary>
    /// The order must match the bossPortraits array, because Display uses the value as an index.
    /// </summary>
    public enum CHARACTER
    {
        RANCHER = 0,
        EVILGOAT,
        ELSKULLO,
        GOLDDIGGER,
        BIGBERTHA,
        SHAMAN,
        GUNSLINGER
    }
    
    protected override void Awake()
    {
        base.Awake();
        // Starts hidden until Display is called.
        this.Disable();
    }

    protected override void Update()
    {
        base.Update();
        // Hides the bar and releases the portrait once the fill reaches 0.01 or less, which is 1%
        // in SCALE mode.
        if (currentValue <= 0.01f)
        {
            this.Disable();
        }
    }

    public void Initialize(Color color, int value, int max_value)
    {
        // Always starts the bar full.
        SetInstantProgress(1);
    }

    public void Display(CHARACTER character)
    {
        fill.gameObject.SetActive(true);
        borderImage.gameObject.SetActive(true);
        backgroundImage.gameObject.SetActive(true);
        bossImage.gameObject.SetActive(true);
        // bossPortraits must hold one entry per CHARACTER value, with RANCHER at 0.
        this.currentBossSprite = bossPortraits[(int)character];
        this.bossImage.sprite = this.currentBossSprite.Prefab;
    }

    public void Disable()
    {
        fill.gameObject.SetActive(false);
        borderImage.gameObject.SetActive(false);
        backgroundImage.gameObject.SetActive(false);
        bossImage.gameObject.SetActive(false);
        bossImage.sprite = null;
        // Releases the streamed portrait while the bar is hidden.
        if (this.currentBossSprite != null)
        {
            this.currentBossSprite.Unload(true);
        }
    }
}
