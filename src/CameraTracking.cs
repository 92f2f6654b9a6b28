using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
/// <summary>
/// Follows the player on the ground plane (y = 0) inside the room's padded play area. World x/z map
/// to Rect x/y. Once the player has been seen and then leaves the camera plane, it disables itself
/// and raises PLAYER_EXIT.
/// </summary>
public class CameraTracking : MonoBehaviour {
	//-------------------------
	//public variables:
	public bool moveHorizontal		= false;		//If gameplay camera moves horizontally to follow player
	public bool moveVertical		= false;		//If gameplay camera moves vertically to follow player
	public float playAreaPadding	= 2f;			//Padding added to playArea to expand player camera area
	public Vector3 bossRoomPosition =
				new Vector3(13f, 0f, 11f);			//Position to place camera in boss room, facing the boss

	//Gameplay Camera settings
	[Header("GameplayCamera")]
	public float gameplayCamFov			= 30f;		//The FOV of the camera for gameplay
	public float gameplayCamRotation	= 70f;		//X rotation of camera for gameplay
	public float gameplayCamY			= 25f;		//Y offset for gameplay
	public float gameplayCamZ			= -9f;		//Z offset for gameplay

	//Shop camera settings
	[Header("ShopCamera")]
	public float shopCamFov				= 30f;		//The FOV of the camera for gameplay
	public float shopCamRoration		= 70f;      //X rotation of camera for gameplay
	public float shopCamY				= 25f;      //Y offset for gameplay
	public float shopCamZ				= -9f;		//Z offset for gameplay


	//Intermediary between the outside world and the content for this script
	public bool enableShopCameraSwitch;
	[HideInInspector] public Rect roomRect = new Rect();
	//--------------------------
	//private variables:
	private bool itUpdatesPosition;					//Flag indicating if camera can update position

	private bool itHasSeenPlayer;
	//Sub-classing for shop camera
	private bool isInShopCamera;					//Flag indicating if store-viewing camera is active


	private Player player;							//Player to track
	private Rect cameraRect;						//Rect of camera view
	private Rect playAreaRect;						//Rect of playArea including camera padding
	private CameraPlane cameraPlane;				//CameraPlane object for determining visibility
	Camera[] cameraTable;							//Camera table of the camera's children
	/////Sub-classing for shop camera
	private float xRotation;						//X Rotation of camera
	private float yOffset;							//Y Offset of camera position
	private float zOffset;							//Z Offset of camera position

	/// <summary>
	/// A coroutine so single player can wait one frame for the player to spawn when the room has no
	/// entry point. It registers with LevelManager before any yield.
	/// </summary>
	IEnumerator Start () {
		LevelManager.Instance.Camera = this;
		itHasSeenPlayer = false;
		isInShopCamera = false;
		itUpdatesPosition = true;
		Room current_room = LevelManager.Instance.CurrentRoom;
		cameraTable = GetComponentsInChildren<Camera> ();
		xRotation = gameplayCamRotation;
		yOffset = gameplayCamY;
		zOffset = gameplayCamZ;

		//Handling behaviour for versus mode:
		if (GameManager.Instance.IsMultiplayer){
			// Multiplayer only sets rotation and a fitted position. cameraRect, playAreaRect and
			// cameraPlane stay unset, so Update does nothing and IsInView always returns false.
			// Rotation must be set before GetCameraPosition, which casts along the current view
			// direction.
			transform.rotation = Quaternion.Euler(xRotation, 0, 0);
			transform.position = GetCameraPosition (current_room);
		}
		else{
			Point entry_point;

			//Get camera position and target position
			Vector3 camera_target;
			if (current_room.TryGetEntryPoint(out entry_point)){
				camera_target = entry_point;
			}else{
				//Get the player position
				yield return null;		//Wait a frame though to allow the player to spawn and update the player spawn position
				camera_target = current_room.PlayerSpawnPosition;
			}
			// The camera has to sit over the target before the ground corners are sampled, because
			// the view rect is measured from the current transform through Camera.main.
			SetCameraPosition(camera_target);
			Plane ground_plane = new Plane(Vector3.up, Vector3.zero);
			///Get World corners
			Vector3 position_center_left    = GetWorldPosition(ground_plane, new Vector3(0f,0.5f));
			Vector3 position_center_right   = GetWorldPosition(ground_plane, new Vector3(1f,0.5f));
			Vector3 position_top_center     = GetWorldPosition(ground_plane, new Vector3(0.5f,1f));
			Vector3 position_bottom_center  = GetWorldPosition(ground_plane, new Vector3(0.5f,0f));
			cameraRect =
				new Rect(
						 position_center_left.x,                //Left--x
						 position_bottom_center.z,              //Bottom--y
						 position_center_right.x-position_center_left.x,    //Width
						 position_top_center.z-position_bottom_center.z    //Height
						);
			// Offset by half a tile so tiles at integer coordinates lie inside, e.g. Width 10
			// spans -0.5 to 9.5.
			roomRect = new Rect(
					-0.5f,
					-0.5f,
					(float)current_room.Width,
					(float)current_room.Height
				);
			Rect room_play_area = current_room.MainGrid.PlayArea;
			// Padding is added on every side, e.g. a 10x8 play area with padding 2 becomes 14x12.
			// The center is set last because setting Rect.center keeps the size and moves the
			// position.
			playAreaRect = new Rect();
			playAreaRect.width = room_play_area.width + (playAreaPadding*2);
			playAreaRect.height = room_play_area.height + (playAreaPadding*2);
			playAreaRect.center = room_play_area.center;

			//Camera cannot zoom out, therefore following track by Z-axis is always set
			zOffset = transform.position.z - cameraRect.center.y;
			gameplayCamZ = zOffset;

			///Determine which way the camera will move to follow player
			moveHorizontal = cameraRect.width < playAreaRect.width;
			if (!moveHorizontal){
				cameraRect.center = new Vector2(playAreaRect.center.x, cameraRect.center.y);
			}
			moveVertical = cameraRect.height < playAreaRect.height;
			if (!moveVertical){
				cameraRect.center = new Vector2(cameraRect.center.x, playAreaRect.center.y);
				// With neither axis moving, the camera is fixed at the play area center and every
				// later UpdatePosition call does nothing.
				if (!moveHorizontal){
					SetCameraPosition(new Vector3(cameraRect.center.x, 0f, cameraRect.center.y));
					itUpdatesPosition = false;
				}
			}
			cameraPlane = new CameraPlane();
			cameraPlane.Initialize(Camera.main, ground_plane);
			UpdatePosition(camera_target);
		}
		CameraBillboard.SetLookAtTarget(transform);
	}

	private void Update(){
		if (!GameManager.Instance.IsMultiplayer)
		{
			// The player is fetched lazily because it may spawn after this component starts.
			if (player == null){
				player = LevelManager.Instance.Player;
			}
			else if (cameraPlane == null || cameraPlane.Contains(player.characterRenderer.bounds.center))
			{
				//-Indicative of player having entered the room or otherwise present (perhaps from possible walk-ons)
				itHasSeenPlayer = true;
				UpdatePosition(player.transform.position);
			}
			else if (itHasSeenPlayer)
			{
				//-Indicative of player having left the room
				this.enabled = false;
				GameManager.Instance.HandleGameEventFromComponent<Player>(GameEventType.PLAYER_EXIT, player);
			}
		}
	}

	/// <summary>
	/// Update the camera position to account for player position change
	/// </summary>
	/// <param name="target">Target.</param>
	private void UpdatePosition(Vector3 target){
		if (itUpdatesPosition){
			if (moveHorizontal || moveVertical){
				Vector2 camera_position = cameraRect.center;
				if (moveHorizontal){
					camera_position.x = target.x;
				}
				if (moveVertical){
					camera_position.y = target.z;
				}
				// Rect.xMin and yMin setters keep the far edge and change the size, so the size is
				// saved and restored. E.g. width 10, play area xMin 0, center 2: xMin -3 is set to
				// 0, width becomes 13, and restoring gives 0..10.
				cameraRect.center = camera_position;
				///Place camera within playArea
				///Horizontal
				if (moveHorizontal){
					float width = cameraRect.width;
					if (cameraRect.xMin < playAreaRect.xMin){
						cameraRect.xMin = playAreaRect.xMin;
					}
					else if (cameraRect.xMax > playAreaRect.xMax){
						cameraRect.xMin = playAreaRect.xMax - width;
					}
					cameraRect.width = width;
				}
				///Vertical
				if (moveVertical){
					float height= cameraRect.height;
					if (cameraRect.yMin < playAreaRect.yMin){
						cameraRect.yMin = playAreaRect.yMin;
					}
					else if (cameraRect.yMax > playAreaRect.yMax){
						cameraRect.yMin = playAreaRect.yMax - height;
					}
					cameraRect.height = height;
				}
			}

			///Apply movement
			if (!isInShopCamera){
				///Gameplay camera
				SetCameraPosition(new Vector3(cameraRect.center.x, 0f, cameraRect.center.y));
				// Only the gameplay view is clamped and keeps cameraPlane in step. The shop view
				// follows the target directly.
				if (cameraPlane != null){
					cameraPlane.UpdateCenter(new Vector3(cameraRect.center.x, 0f, cameraRect.center.y));
				}
			}
			else{
				///Store viewing camera
				SetCameraPosition(new Vector3(target.x, 0f, target.z));
			}
		}
	}

	/// <summary>
	/// Sets the camera position and applies offsets for object position and look at rotation
	/// </summary>
	/// <param name="camera_position">Camera position.</param>
	private void SetCameraPosition(Vector3 camera_position){
		// x passes through, y is replaced and z is shifted. Rotation is reapplied each call so an
		// xRotation changed by a view switch takes effect.
		camera_position.y = yOffset;
		camera_position.z += zOffset;
		this.transform.position = camera_position;
		transform.rotation = Quaternion.Euler(xRotation, 0f, 0f);
	}
	/// <summary>
	/// Get a world position from a plane and a viewport position
	/// </summary>
	/// <returns>The world position.</returns>
	/// <param name="plane">Plane.</param>
	/// <param name="viewport_point">Viewport point.</param>
	private Vector3 GetWorldPosition(Plane plane, Vector3 viewport_point){
		Ray ray = Camera.main.ViewportPointToRay(viewport_point);
		float dist;
		if (plane.Raycast(ray, out dist)){
			return ray.GetPoint(dist);
		}else{
			throw new System.Exception("Ray missed! "+viewport_point.ToString());
		}
	}

    //Enables multiple players to be visible by zooming camera as appropriate
    private Vector3 GetCameraPosition(Room current_room)
    {
        //Save current position, to reset after rect calculations have been done.
        Vector3 position_original = Camera.main.transform.position;

        //Prep:
        Camera.main.transform.position = Vector3.up;  //Position to 0,1,0

        // Footprint size grows linearly with height. Measured at height 1, size_ratio is the
        // height that fits the play area plus 4 units. E.g. a 2x1.5 footprint and a 20x14 area
        // give max(24/2, 18/1.5) = 12. Returns zero if either raycast fails.
        Vector3 result = Vector3.zero;
        Rect camera_ground_rect;
        if (GetCameraGroundRect(Camera.main, out camera_ground_rect)) {
            Rect play_area_rect = current_room.MainGrid.PlayArea;

            //Get scale size ratio (buffer of 4 units)
            float size_ratio = Mathf.Max((play_area_rect.width + 4) / camera_ground_rect.width , (play_area_rect.height + 4) / camera_ground_rect.height);

            //Cast ray
            Ray camera_ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f));
            camera_ray.origin = new Vector3(play_area_rect.center.x, 0, play_area_rect.center.y);
            camera_ray.direction = -camera_ray.direction;       //invert the ray, so it points out
            // A plane with a downward normal and distance d holds the points at y = d, so the
            // reversed ray stops at height size_ratio.
            Plane target_plane = new Plane(Vector3.down, size_ratio);  //Define plane

            float _dist;
            if (target_plane.Raycast(camera_ray, out _dist)) {
                result = camera_ray.GetPoint(_dist);
            }
        }

        //Reset camera position
        Camera.main.transform.position = position_original;

        return result;
    }

    /// <summary>
    /// Debug function to draw a rectangle
    /// </summary>
    /// <param name="rect">Rectangle</param>
    /// <param name="color">Color.</param>
    void DrawRect(Rect rect, Color color){
		//top
		Debug.DrawLine(
				new Vector3(rect.xMin, 0f, rect.yMax),
				new Vector3(rect.xMax, 0f, rect.yMax),
				color
			);
		//bottom
		Debug.DrawLine(
				new Vector3(rect.xMin, 0f, rect.yMin),
				new Vector3(rect.xMax, 0f, rect.yMin),
				color
			);
		//Left
		Debug.DrawLine(
				new Vector3(rect.xMin, 0f, rect.yMin),
				new Vector3(rect.xMin, 0f, rect.yMax),
				color
			);
		//right
		Debug.DrawLine(
				new Vector3(rect.xMax, 0f, rect.yMin),
				new Vector3(rect.xMax, 0f, rect.yMax),
				color
			);
	}

	/// <summary>
	/// Determine if a tile is visible by the camera
	/// </summary>
	/// <returns><c>true</c>, if tile is visible by camera, <c>false</c> otherwise.</returns>
	/// <param name="tile">Tile.</param>
	public bool IsTileInView(Point tile){
		// Tile coordinates are used directly as world x/z.
		return IsInView(new Vector3(tile.x, 0f, tile.y));
	}

	/// <summary>
	/// Determine if a position is visible by the camera
	/// </summary>
	/// <returns>If l position is visible by the camera</returns>
	/// <param name="position">Position.</param>
	public bool IsInView(Vector3 position){
		if (cameraPlane != null){
			return cameraPlane.Contains(position);
		}
		return false;
	}

	/// <summary>
	/// Each call toggles between shop and gameplay views. The billboard's lookatCamera and
	/// isInShopCamera flip together and must stay in step. Uses player, which is null until Update
	/// has fetched it.
	/// </summary>
	public void ActivateStoreyCamera(Point door_tile){
		if (enableShopCameraSwitch){
			CameraBillboard camera_billboard_behaviour = player.GetComponentInChildren<CameraBillboard>();
			camera_billboard_behaviour.lookatCamera = !camera_billboard_behaviour.lookatCamera;
			isInShopCamera = !isInShopCamera;
			if (!isInShopCamera){
				ActivateStoreyCamera(gameplayCamFov, gameplayCamRotation, gameplayCamY, gameplayCamZ, door_tile);
				camera_billboard_behaviour.fixedAngle = 50f;
			}else{
				ActivateStoreyCamera(shopCamFov, shopCamRoration, shopCamY, shopCamZ, door_tile);
				Vector3 p = this.gameObject.transform.position;
				// In the shop view the camera is lined up with the door tile on x after the
				// offsets are applied.
				p.x = door_tile.x;
				this.gameObject.transform.position = p;
			}
		}
	}

	private void ActivateStoreyCamera(float field_of_view, float x_rotation, float y_offset, float z_offset, Point door_tile){
		// Relies on cameraTable, which is filled in Start.
		foreach (Camera c in cameraTable){
			c.fieldOfView = field_of_view;
		}
		Vector3 ground_position = this.transform.position;
		ground_position.z -= zOffset;
		xRotation = x_rotation;
		yOffset = y_offset;
		zOffset = z_offset;
		SetCameraPosition(ground_position);
		CameraBillboard.SetLookAtTarget(this.transform);
	}

	/// <summary>
	/// Returns false if either viewport corner ray misses the ground plane at y = 0.
	/// </summary>
	private bool GetCameraGroundRect(Camera camera, out Rect rect){
		Ray tl = camera.ViewportPointToRay (Vector3.zero);
		Ray br = camera.ViewportPointToRay (Vector3.one);
		Plane p = new Plane (Vector3.up, 0.0f);
		rect = new Rect ();
		float dist;
		if (!p.Raycast (tl, out dist)) {
			return false;
		}
		Vector3 corner = tl.GetPoint(dist);
		rect.min = new Vector2 (corner.x, corner.z);
		if (!p.Raycast (br, out dist)) {
			return false;
		}
		corner = br.GetPoint(dist);
		rect.max = new Vector2 (corner.x, corner.z);

		return true;
	}
}
