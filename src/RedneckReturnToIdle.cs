/*
 * Returns a redneck from investigating to its idle post. Enter starts a coroutine that shows a
 * question mark, stops, plays the investigate-end clip, waits one second and then walks to
 * IdleTile; Update hands over to RedneckIdle once that walk has been issued and movement is idle.
 */
using System.Collections;
using UnityEngine;

public class RedneckReturnToIdle : RedneckStateBase {
    private IEnumerator questionMarkRoutine = null;

    public override void Enter() {
        base.Enter();
        questionMarkRoutine = QuestionMarkRoutine();
        Context.StartCoroutine(questionMarkRoutine);
    }

    public override void Update() {
        // The handle is cleared only after the walk starts, so being idle during the one-second
        // pause does not end the state early.
        if (questionMarkRoutine == null && Context.Movement == Enemy.MovementState.Idle) {
            ChangeState(new RedneckIdle());
            return;
        }

        base.Update();
    }

    public override void Exit() {
        base.Exit();

        if (questionMarkRoutine != null) Context.StopCoroutine(questionMarkRoutine);
    }

    private IEnumerator QuestionMarkRoutine() {
        Question();

        Context.StopMovement();
        Context.animator.Play("RedneckInvestigateEnd", 0, float.NegativeInfinity);
        yield return new WaitForSeconds(1f);
        // When MoveToTile returns false no walk begins, so the state switches to RedneckIdle at
        // once rather than waiting for movement to end.
        if (!Context.MoveToTile(Context.IdleTile, Context.MovementSpeed, "Walk")) {
            ChangeState(new RedneckIdle());
        }
        questionMarkRoutine = null;
    }
}
