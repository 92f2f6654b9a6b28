/*
 * Builds flat square quads on game objects and parents them under one container. GenerateMesh
 * fills the vertices through InitiNewMesh, adds the renderer components, applies the shared
 * material and tints it per object. meshUV and meshTriangles are not assigned in this class, so
 * every quad uses whatever arrays they hold.
 */
using System.Collections.Generic;
using UnityEngine;

public class MeshGenerator : MonoBehaviour
{
	GameObject meshesContainer;

	public Material meshMaterial;

	Vector3[] meshVertices;
	public Vector2[] meshUV;
	public int[] meshTriangles;

	public List<GameObject> meshes;

	void Awake()
	{
		// The container is created in Awake, so GenerateMesh must not be called before this
		// component has woken.
		meshesContainer = new GameObject("meshesContainer");
	}

	void Update()
	{
	}

	public void GenerateMesh(GameObject game_object, Vector2 mesh_origin, float mesh_size, Color mesh_color)
	{
		Mesh mesh = new Mesh();

		// Vertices are built around local zero and the quad is placed by the transform. For
		// example, size 1 at origin (2,3) covers (2,3) to (3,4) in world space.
		InitiNewMesh(mesh_size, Vector2.zero);

		game_object.transform.position = mesh_origin;
		game_object.AddComponent<MeshFilter>();
		game_object.AddComponent<MeshRenderer>();
		game_object.transform.parent = meshesContainer.transform;

		mesh.vertices = meshVertices;
		mesh.uv = meshUV;
		mesh.triangles = meshTriangles;

		game_object.GetComponent<MeshFilter>().mesh = mesh;
		game_object.GetComponent<MeshRenderer>().material = meshMaterial;

		meshes.Add(game_object);
		// Renderer.material returns a per-object copy of the material, so each quad keeps its own
		// tint.
		game_object.GetComponent<MeshRenderer>().material.color = mesh_color;
	}

	/// <summary>
	/// Corners go bottom-left, top-left, top-right, bottom-right. For size 1 at zero that is (0,0),
	/// (0,1), (1,1), (1,0).
	/// </summary>
	void InitiNewMesh(float size, Vector2 origin)
	{
		meshVertices = new Vector3[4];
		meshVertices[0] = new Vector3(origin.x, origin.y, 0);
		meshVertices[1] = new Vector3(origin.x, origin.y + size, 0);
		meshVertices[2] = new Vector3(origin.x + size, origin.y + size, 0);
		meshVertices[3] = new Vector3(origin.x + size, origin.y, 0);
	}
}
