using UnityEngine;

/// <summary>
/// The part of the ground plane that the camera sees, as a rectangle in world x/z. It is measured
/// once from the camera and then follows the center the camera is moved to.
/// </summary>
public class CameraPlane
{
	private Rect viewRect;

	public CameraPlane()
	{
		viewRect = new Rect();
	}

	/// <summary>
	/// Measures where the middle of each viewport edge meets the ground plane. An edge whose ray
	/// misses the plane leaves the rectangle empty.
	/// </summary>
	public void Initialize(Camera camera, Plane ground_plane)
	{
		Vector3 left, right, bottom, top;

		if (TryGetGroundPoint(camera, ground_plane, new Vector3(0f, 0.5f), out left) &&
			TryGetGroundPoint(camera, ground_plane, new Vector3(1f, 0.5f), out right) &&
			TryGetGroundPoint(camera, ground_plane, new Vector3(0.5f, 0f), out bottom) &&
			TryGetGroundPoint(camera, ground_plane, new Vector3(0.5f, 1f), out top))
		{
			viewRect = new Rect(left.x, bottom.z, right.x - left.x, top.z - bottom.z);
		}
		else
		{
			viewRect = new Rect();
		}
	}

	/// <summary>
	/// Moves the rectangle, keeping its size, so its center lies at the position's x/z.
	/// </summary>
	public void UpdateCenter(Vector3 center)
	{
		viewRect.center = new Vector2(center.x, center.z);
	}

	/// <summary>
	/// True when the position's x/z lies inside the seen rectangle; its height is ignored.
	/// </summary>
	public bool Contains(Vector3 position)
	{
		return viewRect.Contains(new Vector2(position.x, position.z));
	}

	private bool TryGetGroundPoint(Camera camera, Plane ground_plane, Vector3 viewport_point, out Vector3 ground_point)
	{
		Ray ray = camera.ViewportPointToRay(viewport_point);
		float distance;

		if (ground_plane.Raycast(ray, out distance))
		{
			ground_point = ray.GetPoint(distance);
			return true;
		}

		ground_point = Vector3.zero;
		return false;
	}
}
