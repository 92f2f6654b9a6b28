/*
 * Shows openState or closedState depending on whether the current room has a connection on this
 * object's location side; with no room or connection table both stay as they are, and SetState
 * skips unassigned objects.
 */
using UnityEngine;

public class RoomBossPath : MonoBehaviour {
  public GameObject openState;
  public GameObject closedState;
  public Location location;

  void Start() {
    if (LevelManager.Instance.CurrentRoom == null || LevelManager.Instance.CurrentRoom.ConnectedRoomTable == null) return;
    if (LevelManager.Instance.CurrentRoom.ConnectedRoomTable.ContainsKey(location)) {
      SetState(openState, true);
      SetState(closedState, false);
    }
    else {
      SetState(openState, false);
      SetState(closedState, true);
    }
  }

  void SetState(GameObject go, bool is_active) {
    if (go == null) return;
    go.SetActive(is_active);
  }
}
