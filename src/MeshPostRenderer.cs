/*
 * Draws this object's mesh a second time right after camera rendering, in OnRenderObject, using
 * pass 0 of the renderer's material and the object's world transform.
 */
using UnityEngine;

public class MeshPostRenderer : MonoBehaviour
{
    private MeshFilter meshFilter;
    private MeshRenderer meshRenderer;

    void Start()
    {
        this.meshFilter = this.GetComponent<MeshFilter>();
        this.meshRenderer = this.GetComponent<MeshRenderer>();
    }

    void OnRenderObject()
    {
        // DrawMeshNow runs only when SetPass reports that the pass can be rendered.
        if (this.meshRenderer.material.SetPass(0))
        {
            Graphics.DrawMeshNow(this.meshFilter.mesh, this.transform.localToWorldMatrix);
        }
    }
}
