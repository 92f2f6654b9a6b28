/*
 * A chest that must be opened before its countdown ends. Each frame, unless interrupted, already
 * opened or outside an AdventureSceneManager scene, Update lowers the remaining time and refreshes
 * the red fill and blink. At zero it clears the tile, places a bomb spawner there and disposes the
 * chest. The blink speeds up over time and plays a tick at each peak and trough. Destroying the
 * chest explodes any bomb it owns.
 */
using Utility;
using Utility.Audio;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TimerChestIndestructible : IndestructibleItemContainer 
{
    public float duration;

    private float currentDuration;

    private float blinkTime;

    //gui
    public Image timerRedImage;
    
    public Color lastSecondsColor;

    public Bomb bomb;

    public float currentCurveValue;

    public float lastCurveValue;

    private bool isInterrupted;
    

    [Range(1,30)]
    public float blinkFrequency = 10;

    private Material material;
    private Color color_a, color_b;

    private AdventureSceneManager gameManager;
    /// <summary>
    /// Starting at 3π/2 makes the sine -1, so the blink curve starts at 0 and shows color_a.
    /// </summary>
    private float radians = 3*Mathf.PI/2;

    protected override void Start()
    {
        // Each chest gets its own material copy, so setting _BlinkColor does not tint other images
        // that share the material.
        material = new Material(timerRedImage.material);
        timerRedImage.material = material;
        // The blink fades between half-transparent white and fully transparent white.
        color_a = Color.white; color_b = Color.white; color_a.a = 0.5f; color_b.a = 0;

        isInterrupted = false;
        currentDuration = duration;
      
        lastCurveValue = currentCurveValue = 0;
        
        //fillAmount counts in reverse
        timerRedImage.fillAmount = 0;        

        gameManager = LevelManager.Instance.SceneManager as AdventureSceneManager;
        if(spawner.itIsOpened){
            timerRedImage.enabled=false;
        }
        base.Start();
    }
    
    protected override void CheckPopupConditions()
    {
        // Update clamps currentDuration at 0. The disabled branch shows nothing, because this
        // class's DisplayPopUp only acts on true.
        if (currentDuration >= 0)
        {
            DisplayPopUp(true);
        }
        else
        {
            DisplayPopUp(false);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (popup != null)
        {
            Destroy(popup.gameObject);
        }
        if (OnOpened != null)
        {
            OnOpened.RemoveAllListeners();
        }
        
        // We need to clear out this bomb or it will blow up following the level transition
        foreach (Bomb bomb in Bomb.BombTable)
        {
            // Only bombs owned by this chest are exploded; other bombs are left alone.
            if (bomb.Owner == this)
            {
                bomb.Explode();
            }
        }

        // Unsubscribed here too, because a chest that times out never reaches ToggleOpen.
        LevelManager.Instance.PlayerEvent.RemoveListener(OnPlayerEvent);
    }
    
	public void Interrupt()
	{
		isInterrupted = true;
	}

	public void Resume()
	{
		isInterrupted = false;
	}
    
    private void Blink()
    {
        //fillAmount runs in reverse xD
        timerRedImage.fillAmount = currentDuration/duration;
       	
        //making the alpha a sine increment decrement, if blinktime is greater
        //or equal to the durantion of the animation it no longer increments
        if(blinkTime < duration)
        {
            //trying to lerp the fequency foe faster blink as it is timing out
            float sin_frequency=Mathf.Lerp(1,blinkFrequency,Easing.Cubic(Mathf.Min(1,blinkTime/duration)))*Mathf.PI;
            
            // The frequency rises from π to blinkFrequency·π radians per second as blinkTime
            // approaches duration, eased by Easing.Cubic.
            radians += (Time.deltaTime * sin_frequency);
            float currentSin = Mathf.Sin(radians) / 2 + 0.5f;
            
            material.SetColor("_BlinkColor", Color.Lerp(color_a, color_b, currentSin));
            blinkTime += Time.deltaTime;
            
            // play sfx
            if (lastCurveValue >= currentCurveValue && currentSin > currentCurveValue)
            {
			    AudioManager.Instance.Play(AudioTrigger.BOMB_TICTOC);
            }
            else if (lastCurveValue <= currentCurveValue && currentSin < currentCurveValue)
            {
			    AudioManager.Instance.Play(AudioTrigger.BOMB_TICTOC);
            }
            
            lastCurveValue = currentCurveValue;
            currentCurveValue = currentSin;
        }
    }

    private void Update()
    {
        if(isInterrupted)
        {
            return;
        }
        
        // Outside an AdventureSceneManager scene the timer stays frozen.
        if(gameManager == null)
        {
            return;
        }
        
        if(spawner.itIsOpened){
            return;
        }
        
        currentDuration = Mathf.Max(0f, currentDuration - Time.deltaTime);
        Blink();

        // time out the chest; Spawn a bomb
        if (currentDuration <= 0)
        {
            // The tile is emptied before the bomb spawner is placed on it.
            LevelManager.Instance.CurrentRoom.MainGrid.SetTileType(
                Tile.x,
                Tile.y,
                TileType.EMPTY
            );
            BombSpawner spawner = new BombSpawner(this, Tile.x, Tile.y);
            spawner.Power = 5;
            spawner.Initialize(bomb.gameObject);
            if (LevelManager.Instance.CurrentRoom.MainGrid.SetTileSpawner(spawner, false))
            {    // check is not really essential as there are no mobs here
                spawner.Spawn(
                    LevelManager.Instance.CurrentRoom.MainGrid
                );
            }
            
            Dispose();
        }
    }
    
    protected override void Open()
    {
        AudioManager.Instance.Play(AudioTrigger.CHEST_OPEN);
        base.Open();
        // Hides the countdown fill once the chest is open. No cost is checked here; the base popup
        // is the only requirement.
        timerRedImage.enabled=false;
    }
    
    protected override void SpawnItems()
    {
        base.SpawnItems();
    }
    
    protected override void DisplayPopUp(bool can_open)
    {
        // Only the open case builds a popup; with can_open false nothing is shown.
        if (can_open)
        {
            base.DisplayPopUp(can_open, openTerm.Localize());
        }

    }
}
