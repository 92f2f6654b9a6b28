/*
 * Lets the user drag out a rectangle of tiles with the left mouse button and draws it as a
 * screen-space UI image over the world. Each frame it raycasts from the mouse into the scene and
 * records the start tile on press. While the button is held it recomputes the tile rectangle, its
 * min, max, size and tile count, and the coordinate labels. UpdateGrid sizes a flat box collider
 * over the grid so the raycast has something to hit, and clicks over other UI are ignored unless
 * the pointer is over this selector itself.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Image))]
public class WorldSelector : UIBehaviour, IPointerEnterHandler, IPointerExitHandler {
    public EventSystem eventSystem;

    public Text bottomLeftCoordinate;
    public Text topRightCoordinate;
    public Text widthHeightCoordinates;

    private Point selectionStartPoint;
    private RectTransform selectionTransform;
    private Image selectionImage;
    /// <summary>
    /// Set by the pointer enter and exit handlers.
    /// </summary>
    private bool hasPointerOver;

    public bool HasSelection { get; private set; }
    public Rect SelectionRect { get; private set; }
    public Point Min { get; private set; }
    public Point Max { get; private set; }
    public Point Size { get; private set; }
    public int TileCount { get; private set; }

    private GameObject hitArea;

    protected override void Start() {
        base.Start();

        selectionTransform = GetComponent<RectTransform>();
        selectionImage = GetComponent<Image>();

        UIHelper.Align(selectionTransform, TextAnchor.LowerLeft);
        selectionImage.enabled = false;
        HasSelection = false;
    }

    protected override void OnDisable() {
        base.OnDisable();

        Clear();
    }

    private void Update() {
        // UI under the pointer blocks selection unless it is this selector's own image.
        if(!this.hasPointerOver && this.eventSystem != null && this.eventSystem.IsPointerOverGameObject()) {
            return;
        }
        if(Camera.main == null) {
            return;
        }

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit = new RaycastHit();
        if(Physics.Raycast(ray, out hit, 1000f)) {
            // The world-space hit position becomes a tile point.
            Point point = new Point(hit.point);
            
            if(Input.GetMouseButtonDown(0)) {
                selectionStartPoint = point;
                selectionImage.enabled = true;
                HasSelection = true;
            }
            if(EditorMouseInput.GetMouseButton(0)) {
                // While the button is held, the rect is rebuilt from the fixed start tile and the
                // current tile every frame.
                SelectionRect = GetSelectionRect(selectionStartPoint, point);

                Min = new Point((int)SelectionRect.min.x, (int)SelectionRect.min.y);
                Max = new Point((int)SelectionRect.max.x, (int)SelectionRect.max.y);
                Size = new Point((int)SelectionRect.size.x, (int)SelectionRect.size.y);
                TileCount = Size.x * Size.y;

                // Tile centres are on integers, so subtracting 0.5 moves the rect edges onto tile
                // borders before projecting to screen: a rect from 2 to 5 spans world x 1.5 to
                // 4.5.
                Vector3 minWorldPoint = new Vector3(SelectionRect.min.x - 0.5f, 0, SelectionRect.min.y - 0.5f);
                Vector3 maxWorldPoint = new Vector3(SelectionRect.max.x - 0.5f, 0, SelectionRect.max.y - 0.5f);

                Vector3 min = Camera.main.WorldToScreenPoint(minWorldPoint);
                Vector3 max = Camera.main.WorldToScreenPoint(maxWorldPoint);

                selectionTransform.anchoredPosition = min;
                selectionTransform.sizeDelta = new Vector2(max.x - min.x, max.y - min.y);
                // A single tile shows only its coordinate; larger selections also show the far
                // corner and a width and height line.
                if(TileCount == 1) {
                    this.bottomLeftCoordinate.text = this.Min.ToString();
                    this.topRightCoordinate.text = string.Empty;
                    this.widthHeightCoordinates.text = string.Empty;
                }
                else if(TileCount > 1) {
                    this.bottomLeftCoordinate.text = this.Min.ToString();
                    this.topRightCoordinate.text = this.Max.ToString();
                    this.widthHeightCoordinates.text = "w: " + (Size.x / 2) + " , h: " + (Size.y / 2);
                }
            }
        }
    }

    public void UpdateGrid(int width, int height) {
        if(hitArea == null) {
            hitArea = new GameObject();
            hitArea.name = "Selector Hit Area";
            hitArea.AddComponent<BoxCollider>();
        }
        // The collider is scaled to width by height with zero thickness and centred so its edges
        // match tile borders: width 10 gives centre 4.5, covering -0.5 to 9.5.
        hitArea.transform.localScale = new Vector3(width, 0, height);
        hitArea.transform.position = new Vector3(width / 2f - 0.5f, 0, height / 2f - 0.5f);
    }

    public void Clear() {
        // Hides the rectangle; Min, Max, Size and the labels keep their last values.
        selectionImage.enabled = false;
        HasSelection = false;
    }

    private Rect GetSelectionRect(Point start_point, Point end_point) {
        Rect result = new Rect();
        // Orders the corners and adds 1 to the maximum so the rect includes both end tiles:
        // dragging from x 5 to x 2 gives xMin 2, xMax 6, width 4.
        if(end_point.x < start_point.x) {
            result.xMin = end_point.x;
            result.xMax = start_point.x + 1;
        }
        else if(end_point.x > start_point.x) {
            result.xMin = start_point.x;
            result.xMax = end_point.x + 1;
        }
        else {
            result.xMin = start_point.x;
            result.xMax = start_point.x + 1;
        }
        if(end_point.y < selectionStartPoint.y) {
            result.yMin = end_point.y;
            result.yMax = start_point.y + 1;
        }
        else if(end_point.y > selectionStartPoint.y) {
            result.yMin = start_point.y;
            result.yMax = end_point.y + 1;
        }
        else {
            result.yMin = start_point.y;
            result.yMax = start_point.y + 1;
        }
        return result;
    }

    public void OnPointerEnter(PointerEventData eventData) {
        this.hasPointerOver = true;
    }

    public void OnPointerExit(PointerEventData eventData) {
        this.hasPointerOver = false;
    }
}
