/*
 * Cycles the renderer's sprite through spriteTable at framesPerSecond, choosing each frame from
 * the total elapsed time.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class SimpleSpriteAnimation : MonoBehaviour
{
    public Sprite[] spriteTable;

    public int framesPerSecond = 24;

    public bool loop = true;

    private SpriteRenderer spriteRenderer;

    private float time;

    private float frameTime;


    void Start()
    {
        spriteRenderer = this.GetComponent<SpriteRenderer>();

        time = 0;
        // frameTime is fixed at Start, so changing framesPerSecond later has no effect.
        frameTime = 1f / framesPerSecond;
    }

    void Update()
    {
        time += Time.deltaTime;
        // The frame index is floor(time / frameTime) modulo the table length. Example: at 24 fps
        // with 10 sprites, 0.5 s gives 12 mod 10 = frame 2.
        spriteRenderer.sprite = spriteTable[Mathf.FloorToInt(time / frameTime) % spriteTable.Length];
    }
}
