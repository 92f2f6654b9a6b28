using UnityEngine;

/// <summary>
/// Turns a sprite to face the camera. All billboards share one look-at target (the gameplay
/// camera, or the editor's view); with lookatCamera off, the sprite keeps a fixed tilt instead.
/// </summary>
public class CameraBillboard : MonoBehaviour
{
	/// <summary>
	/// When true the sprite copies the target's rotation; when false it tilts by fixedAngle.
	/// </summary>
	public bool lookatCamera = true;

	/// <summary>
	/// The x rotation, in degrees, used while lookatCamera is off.
	/// </summary>
	public float fixedAngle = 50f;

	/// <summary>
	/// The transform every billboard faces.
	/// </summary>
	public static Transform LookAtTarget { get; private set; }

	public static void SetLookAtTarget(Transform target)
	{
		LookAtTarget = target;
	}

	private void LateUpdate()
	{
		if (lookatCamera)
		{
			if (LookAtTarget != null)
				transform.rotation = LookAtTarget.rotation;
		}
		else
		{
			transform.rotation = Quaternion.Euler(fixedAngle, 0f, 0f);
		}
	}
}
