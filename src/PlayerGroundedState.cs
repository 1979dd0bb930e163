/*
 * Root state for the player on the ground. On entry it refills extra jumps, restores the step
 * offset and turns on overlap recovery. Each frame it caps downward velocity, processes move
 * input, rotation and gravity, then checks for a jump, AbilityA or leaving the ground. Its
 * substate is running or idle, depending on the move vector when the state is built.
 */
using UnityEngine;

public class PlayerGroundedState : PlayerBaseState
{
    public PlayerGroundedState(PlayerStateMachineBase currentContext, PlayerStateFactory playerStateFactory) : base(currentContext, playerStateFactory)
    {
        isRootState = true;
        InitializeSubState();
    }

    public override void EnterState()
    {
        UnityEngine.Debug.Log("Hello from the Grounded State");


        ctx.Controller.enableOverlapRecovery = true;
        ctx.ExtraJumpsLeft = ctx.ExtraJumps;
        ctx.Controller.stepOffset = ctx.OriginalStepOffset;
    }

    public override void UpdateState()
    {

        // Caps falling speed while grounded: a y velocity of -20 carried over from a fall becomes
        // -9 before gravity is applied.
        if (ctx.PlayerVelocity.y < -9f)
        {
            ctx.PlayerVelocity = new Vector3(ctx.PlayerVelocity.x, -9f, ctx.PlayerVelocity.z);
        }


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
        // Zeroed when leaving the ground; the airborne state also zeroes it on entry and restores
        // it on exit.
        ctx.Controller.stepOffset = 0;
    }

    public override void CheckSwitchStates()
    {
        // Jump is checked first, so when Jump and AbilityA are pressed in the same frame only the
        // jump happens.
        if (Input.GetButtonDown("Jump"))
        {
            if (Time.time > ctx.NextJumpTime)
            {
                SwitchState(factory.Airborne(true));
            }
        }

        else if (Input.GetButtonDown("AbilityA"))
        {
            if (Time.time > ctx.NextAbilityATime)
            {
                SwitchState(factory.AbilityA());
            }
        }

        else if (!ctx.IsGrounded())
        {
            // Walking off an edge enters the airborne state without the jump flag, so it starts in
            // the falling substate.
            SwitchState(factory.Airborne(false));
        }
    }

    public override void InitializeSubState()
    {
        if (ctx.Move != Vector3.zero)
        {
            SetSubState(factory.Running());
        }
        else
        {
            SetSubState(factory.Idle());
        }
    }

}
