/*
 * Returns the material of a game object's MeshRenderer, or null when there is no MeshRenderer;
 * reading material gives the renderer its own instance.
 */
using UnityEngine;

namespace Utility.Helpers {
    public static class MeshHelper
    {
        public static Material GetMaterial(GameObject go)
        {
            MeshRenderer mesh_renderer = go.GetComponent<MeshRenderer>();
            if (mesh_renderer == null) {
                return null;
            } else {
                return mesh_renderer.material;
            }
        }
    }
}
