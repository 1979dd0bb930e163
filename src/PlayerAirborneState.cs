/*
 * Root state for the player while off the ground. Each frame it reads move input (or zero when
 * movement input is disabled), turns it relative to the camera, rotates, applies gravity, then
 * checks whether to start AbilityA or land. A jumping or falling substate is picked at
 * construction from the jump flag. The step offset is zeroed on entry and restored from the
 * context's original value on exit.
 */
using UnityEngine;

public class PlayerAirborneState : PlayerBaseState
{
    private bool jumpButtonDown;

    public PlayerAirborneState(PlayerStateMachineBase currentContext, PlayerStateFactory playerStateFactory, bool isJumpButtonDown) : base(currentContext, playerStateFactory)
    {
        isRootState = true;
        jumpButtonDown = isJumpButtonDown;
        InitializeSubState();
    }

    public override void EnterState()
    {
        UnityEngine.Debug.Log("Hello from the Airborne State");
        ctx.Controller.stepOffset = 0f;
    }

    public override void UpdateState()
    {
        if (ctx.MovementInputEnabled)
        {
            ctx.UnchangedMove = ctx.GetMoveInput();
        }
        else
        {
            ctx.UnchangedMove = Vector3.zero;
        }

        ctx.Move = ctx.SetMoveRelativeToCamera();
        ctx.UpdateRotation();

        ctx.UpdateGravity();

        CheckSwitchStates();
    }

    public override void ExitState() 
    {
        ctx.Controller.stepOffset = ctx.OriginalStepOffset;
    }

    public override void CheckSwitchStates()
    {

        if (Input.GetButtonDown("AbilityA"))
        {
            if (Time.time > ctx.NextAbilityATime)
            {
                SwitchState(factory.AbilityA());
            }
        }

        else if (ctx.IsGrounded())
        {
            SwitchState(factory.Grounded());
        }

    }

    public override void InitializeSubState()
    {

        if (jumpButtonDown)
        {
            // The jump flag is passed on so the jumping substate knows the jump came from a button
            // press.
            SetSubState(factory.Jumping(jumpButtonDown));
        }
        else
        {
            SetSubState(factory.Falling());
        }

        // Cleared after use, so the flag only affects this first substate choice.
        jumpButtonDown = false;

    }

}
