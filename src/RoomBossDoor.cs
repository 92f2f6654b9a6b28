/*
 * Opens a boss-room door once its room is cleared. Initialize caches the animator and either shows
 * the door already open or subscribes to the level's room-cleared event. Start turns the door to
 * face its wall and opens it at once if the room is not explored and has no enemies. With a
 * cutscene camera assigned, OpenDoorRoutine locks the player, pauses bomb and chest fuses and
 * shows the door through that camera before restoring everything; without one it only animates the
 * door and marks the tile open.
 */
using Events;
using UnityEngine;
using Utility.Audio;

public class RoomBossDoor : TileGridBehaviour {

  /// <summary>
  /// Optional cutscene camera; Start disables it and OpenDoorRoutine enables it only while the door
  /// opens.
  /// </summary>
  public Camera camera;
  SimpleAnimatorController animatorController;

  protected override void Start() {
    base.Start();

    var tiles = TileGrid.GetTileNeighborhood(Tile.x, Tile.y);

    if (camera != null) {
      camera.enabled = false;
    }

    // A wall at [0,1] means TOP or BOTTOM; a wall at [0,0] then picks BOTTOM or LEFT.
    if (tiles[0, 1] == TileType.WALL) {
      if (tiles[0, 0] == TileType.WALL)
        SetLocation(Location.BOTTOM);
      else
        SetLocation(Location.TOP);
    }
    else {
      if (tiles[0, 0] == TileType.WALL)
        SetLocation(Location.LEFT);
      else
        SetLocation(Location.RIGHT);
    }

    if (LevelManager.Instance.CurrentRoom.State != RoomState.Explored &&
        LevelManager.Instance.CurrentRoom.EnemyCount == 0) {
      OnRoomCleared();
    }
  }

  public override void Initialize(TileGrid tile_grid, Point tile) {
    base.Initialize(tile_grid, tile);

    animatorController = GetComponent<SimpleAnimatorController>();

    var type = GetTileType();

    // Any type other than DOOR_OPEN counts as closed and waits for the room-cleared event;
    // OnDestroy removes that listener.
    switch (type) {
      case TileType.DOOR_OPEN:
        animatorController.Play("boss_door_opened", 0, Mathf.NegativeInfinity);
        break;
      case TileType.DOOR_CLOSED:
      default:
        LevelManager.Instance.RoomClearedEvent.AddListener(OnRoomCleared);
        break;
    }
  }

  /// <summary>
  /// Adds to the current yaw and sets X and Z to zero; TOP adds nothing. Example: yaw 0 with LEFT
  /// gives 270.
  /// </summary>
  void SetLocation(Location location) {
    switch (location) {
      case Location.RIGHT:
        transform.rotation = Quaternion.Euler(0, transform.rotation.eulerAngles.y + 90, 0);
        break;
      case Location.BOTTOM:
        transform.rotation = Quaternion.Euler(0, transform.rotation.eulerAngles.y + 180, 0);
        break;
      case Location.LEFT:
        transform.rotation = Quaternion.Euler(0, transform.rotation.eulerAngles.y + 270, 0);
        break;
    }
  }

  void OnRoomCleared() {
    StartCoroutine(OpenDoorRoutine());
  }

  protected override void OnDestroy() {
    base.OnDestroy();
    if (LevelManager.Instance != null) {
      LevelManager.Instance.RoomClearedEvent.RemoveListener(OnRoomCleared);
    }
  }

  /// <summary>
  /// false interrupts the fuse of each undisposed bomb in Bomb.BombTable and of each
  /// TimerChestIndestructible in the scene; true resumes them, so timers stay stopped during the
  /// cutscene.
  /// </summary>
  void ToggleExplosives(bool activated) {
    foreach (var bomb in Bomb.BombTable) {
      if (bomb.ItIsDisposed) continue;
      if (!activated) {
        bomb.fuse.Interrupt();
      }
      else {
        bomb.fuse.Resume();
      }
    }
    var fuses = FindObjectsOfType<TimerChestIndestructible>();
    if (fuses.Length == 0) return;

    for (int i = 0; i < fuses.Length; i++) {
      if (!activated) {
        fuses[i].Interrupt();
      }
      else {
        fuses[i].Resume();
      }
    }
  }

  System.Collections.IEnumerator OpenDoorRoutine() {
    if (camera != null) {
      var player = LevelManager.Instance.Player;
      player.DisableMovement(Player.InputFlags.All, true);
      ToggleExplosives(false);
      AudioManager.Instance.Play(AudioTrigger.BOSS_DOOR_OPEN);
      camera.enabled = true;
      
      // Kept so the billboard target can be restored after the cutscene.
      var original_look_at_target = CameraBillboard.LookAtTarget;
      CameraBillboard.SetLookAtTarget(camera.transform);

      yield return new WaitForSeconds(1.5f);

      animatorController.Play("boss_door_open", 0, Mathf.NegativeInfinity);

      // Waits one play of the opening clip before the tile becomes DOOR_OPEN.
      yield return new WaitForSeconds(animatorController.CurrentAnimationClip.length);

      SetTileTypeUnsafe(TileType.DOOR_OPEN);

      yield return new WaitForSeconds(1.5f);

      camera.enabled = false;

      player.ReactivateMovement(Player.InputFlags.All);
      ToggleExplosives(true);

      CameraBillboard.SetLookAtTarget(original_look_at_target);
    }
    else {
      animatorController.Play("boss_door_open", 0, Mathf.NegativeInfinity);

      yield return new WaitForSeconds(animatorController.CurrentAnimationClip.length);

      SetTileTypeUnsafe(TileType.DOOR_OPEN);
    }
  }
}
