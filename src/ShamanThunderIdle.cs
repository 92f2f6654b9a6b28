/*
 * Idle state for the thunder shaman. It faces a random way, plays the idle clip and sound, and
 * after a random duration between the shaman's min and max idle times switches to
 * ShamanThunderTeleport.
 */
using UnityEngine;
using Utility.Audio;

public class ShamanThunderIdle : EnemyState<ShamanThunder> {
    private float idleDuration;
    
    public override void Enter() {
        this.RandomizeFacing();
        Context.ChangeAnimationState("Idle");
        AudioManager.Instance.Play(AudioTrigger.SHAMANTHUNDER_IDLE, Context.transform.position);

        idleDuration = Random.Range(Context.minIdleDuration, Context.maxIdleDuration);
    }

    public override void Exit() {
    }

    public override void Update() {
        // The check runs before the decrement, so the switch happens on the frame after the
        // duration reaches zero.
        if (idleDuration <= 0) {
            this.ChangeState(new ShamanThunderTeleport());
        }
        
        idleDuration -= Time.deltaTime;
    }

    private void RandomizeFacing() {
        Vector3 scale = Context.transform.localScale;

        // The integer Random.Range gives 0 to 99, so the first branch covers 51 to 99, which is 49
        // of the 100 values.
        if (Random.Range(0, 100) > 50)
            scale.x *= -1;
        else
            scale.x *= Mathf.Abs(scale.x);

        Context.transform.localScale = scale;
    }
}
