/*
 * Gives a building's object a box collider sized to its first storey and puts it on layer 31, the
 * only layer the per-frame mouse ray tests with mask 1 << 31.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BuildingInteractable : MonoBehaviour
{
    public StoreyedBuilding Building { get; private set; }

    public Point Position { get { return new Point(transform.position); } }

    void Update()
    {
        var ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        RaycastHit hit = new RaycastHit();

        if (Physics.Raycast(ray, out hit, 1000.0f, 1 << 31))
        {
            
        }
    }

    public void Initialize(StoreyedBuilding building, WorldSelector selector)
    {
        Building = building;

        Storey storey = building.StoreyTable[0];

        // Add collider
        BoxCollider collider;
        Vector3 center;
        // Centres the box on integer tile positions: a storey 4 wide gives 4 / 2 - 0.5 = 1.5, so
        // the size-4 box spans -0.5 to 3.5.
        center.x = ((float)storey.Width) / 2 - 0.5f;
        center.y = 0.5f;
        center.z = ((float)storey.Height) / 2 - 0.5f;

        collider = gameObject.AddComponent<BoxCollider>();
        collider.size = new Vector3(storey.Width, 1, storey.Height);
        collider.center = center;

        // Set on world raycast layer
        gameObject.layer = 31;
    }
}
