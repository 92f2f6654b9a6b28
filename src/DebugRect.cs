/*
 * Draws a rectangle outline in the XZ plane at a fixed height, using four thin sprite bars.
 * Instantiate creates the game object and component. Initialize stores the height and bar
 * thickness, makes four child bars from the shared DebugSprite and places them through UpdateRect.
 * Calling UpdateRect later moves and resizes the same bars.
 */
using UnityEngine;

public class DebugRect : MonoBehaviour
{
    private float posY;

    private float borderSize;

    private SpriteRenderer borderTop;
    private SpriteRenderer borderRight;
    private SpriteRenderer borderBottom;
    private SpriteRenderer borderLeft;

    public static DebugRect Instantiate(Rect rect, float pos_y, float border_size)
    {
        return DebugRect.Instantiate(rect, Color.white, pos_y, border_size);
    }

    public static DebugRect Instantiate(Rect rect, Color color, float pos_y, float border_size)
    {
        DebugRect debug_rect = new GameObject().AddComponent<DebugRect>();
        debug_rect.Initialize(rect, color, pos_y, border_size);
        debug_rect.name = "Debug Rect";

        return debug_rect;
    }

    public void UpdateRect(Rect rect)
    {
        // Rect x maps to world X and rect y to world Z. Each bar sits on an edge and is one border
        // thickness longer than that edge, so the corners overlap. Example: a 10×4 rect with
        // border 0.5 gives top and bottom bars 10.5 long and side bars 4.5 long.
        borderTop.transform.position = new Vector3(rect.center.x, posY, rect.yMax);
        borderTop.transform.localScale = new Vector3(rect.width + borderSize, borderSize, borderSize);

        borderRight.transform.position = new Vector3(rect.xMax, posY, rect.center.y);
        borderRight.transform.localScale = new Vector3(borderSize, rect.height + borderSize, borderSize);

        borderBottom.transform.position = new Vector3(rect.center.x, posY, rect.yMin);
        borderBottom.transform.localScale = new Vector3(rect.width + borderSize, borderSize, borderSize);

        borderLeft.transform.position = new Vector3(rect.xMin, posY, rect.center.y);
        borderLeft.transform.localScale = new Vector3(borderSize, rect.height + borderSize, borderSize);
    }

    /// <summary>
    /// The bars must be created before UpdateRect runs, because it writes to all four.
    /// </summary>
    private void Initialize(Rect rect, Color color, float pos_y = 0, float border_size = 1)
    {
        posY = pos_y;
        borderSize = border_size;

        borderTop = this.InstantiateBorder(color);
        borderRight = this.InstantiateBorder(color);
        borderBottom = this.InstantiateBorder(color);
        borderLeft = this.InstantiateBorder(color);

        UpdateRect(rect);
    }

    private SpriteRenderer InstantiateBorder(Color color)
    {
        SpriteRenderer border = DebugSprite.InstantiateSpriteRenderer();
        border.name = "border";
        border.color = color;
        // Parenting the bars to this object means they are destroyed with it and move with its
        // transform.
        border.transform.parent = this.transform;

        return border;
    }
}
