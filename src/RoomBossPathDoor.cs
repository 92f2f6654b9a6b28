/*
 * Drives a door animation tied to the boss fight: in an explored room it jumps straight to the
 * opened animation, otherwise it waits for the BOSS_DEFEATED game event to play the open
 * animation. Without a SimpleAnimatorController it returns before subscribing.
 */
using Events;
using Aldelia;
using UnityEngine;

public class RoomBossPathDoor : MonoBehaviour {
  SimpleAnimatorController animatorController;
          
  public string openAnimation = "open";
  public string openedAnimation = "opened";

  void Start() {
    animatorController = GetComponent<SimpleAnimatorController>();
    
    if (animatorController == null) return;
    
    var room_state = LevelManager.Instance.CurrentRoom.State;

    if (room_state == RoomState.Explored) {
      animatorController.Play(openedAnimation, 0, Mathf.NegativeInfinity);
    }
    else {
      GameManager.Instance.GameEvent.AddListener(OnGameEvent);
    }
  }

  void OnGameEvent(GameEventType evt, GameEventMessage msg) {
    if (evt == GameEventType.BOSS_DEFEATED) {
      animatorController.Play(openAnimation, 0, Mathf.NegativeInfinity);
    }
  }

  void OnDestroy() {
    GameManager.Instance.GameEvent.RemoveListener(OnGameEvent);
  }
}
