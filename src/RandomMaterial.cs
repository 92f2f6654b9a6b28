/*
 * At start, picks one material at random from the pool and puts it into a chosen material slot of
 * this object's renderer.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class RandomMaterial : MonoBehaviour
{
    public Material[] materialPool;

    public int materialIndex;


    void Start()
    {
        Material material = this.materialPool[Random.Range(0, this.materialPool.Length)];
        Renderer renderer = this.GetComponent<Renderer>();

        // Slot 0 is written through sharedMaterial. Other slots copy the sharedMaterials array,
        // replace one entry and write the array back, because the property returns a copy. A slot
        // past the end only logs a message, and an empty pool throws on indexing.
        if (this.materialIndex == 0)
        {
            renderer.sharedMaterial = material;
        }
        else if (materialIndex < renderer.sharedMaterials.Length)
        {
            Material[] materials = renderer.sharedMaterials;
            materials[materialIndex] = material;
            renderer.sharedMaterials = materials;
        }
        else
        {
            Debug.Log("Whoops!");
        }
    }
}
