using UnityEngine;

/// <summary>
/// Jump state: sets the upward velocity on entry, allows extra mid-air jumps and a longer rise
/// while Jump is held, and hands over to Falling once vertical velocity stops being positive.
/// </summary>
public class PlayerJumpingState : PlayerBaseState
{
    private bool jumpButtonDown;
    private bool jumpButtonHeld;
    
    public PlayerJumpingState(PlayerStateMachineBase currentContext, PlayerStateFactory playerStateFactory, bool isJumpButtonDown) : base(currentContext, playerStateFactory)
    {
        jumpButtonDown = isJumpButtonDown;
        jumpButtonHeld = jumpButtonDown;
    }
    public override void EnterState()
    {
        ctx.EPlayerState = EPlayerState.Jumping;
        if (jumpButtonDown)
        {
            ctx.JumpPressedCounter = ctx.JumpPressedCounterMax;
            Vector3 velocity = ctx.PlayerVelocity;
             // Launch speed is sqrt(-3 * height * gravity); gravity must be negative or the root
             // is NaN. Height 2, gravity -9.81 gives about 7.67.
             ctx.PlayerVelocity =  new Vector3 (velocity.x, Mathf.Sqrt(ctx.JumpHeight * -3.0f * ctx.GravityValue), velocity.z);

            // Cooldown between jumps: a JumpRate of 4 means the next jump is allowed 0.25 s later.
            ctx.NextJumpTime = Time.time + 1.0f / ctx.JumpRate;
            // start holding down the jump key
            ctx.JumpHoldTimeCounter = ctx.MaxJumpHoldTime;
            jumpButtonHeld = true;
        }
        jumpButtonDown = false;
        ctx.Controller.enableOverlapRecovery = false; // prevents ill-conceived movement from collision when falling through platform
        // Ignores collisions between the player and platform (so you can jump up through platforms if this is enabled)
        PlayerStateMachine2D psm = (PlayerStateMachine2D)ctx;
        // NameToLayer returns -1 for an undefined layer, so the toggle is skipped unless both
        // layers exist.
        if (psm.PhaseUpThroughPlat && (LayerMask.NameToLayer("Player") != -1) && (LayerMask.NameToLayer("Platform") != -1))
        {
            // This is a global physics setting, so ExitState must undo it or the player keeps
            // passing through platforms in every state.
            Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("Platform"), true);   // can move through 
        }
    }
    public override void UpdateState()
    {
        MovePlayer();

        // Counter keeps falling below zero; it is only reset on entry.
        ctx.JumpPressedCounter -= Time.deltaTime;
        // Multi-jump logic:
        if (Input.GetButtonDown("Jump") && Time.time > ctx.NextJumpTime && ctx.ExtraJumpsLeft > 0)
        {            
             Vector3 PlayerVelocity = ctx.PlayerVelocity;
             ctx.PlayerVelocity =  new Vector3 (PlayerVelocity.x, Mathf.Sqrt(ctx.JumpHeight * -3.0f * ctx.GravityValue), PlayerVelocity.z);

            ctx.ExtraJumpsLeft--;
            ctx.NextJumpTime = Time.time + 1.0f / ctx.JumpRate;
            // start holding down the jump key
            ctx.JumpHoldTimeCounter = ctx.MaxJumpHoldTime;
            jumpButtonHeld = true;
        }

        // jump higher by holding down the spacebar longer
        if (ctx.HoldJump) {
            // if player is still holding down the jump button
            if (jumpButtonHeld && Input.GetButton("Jump")) {
                // if the amount of time to hold down has not been elapsed, keep adding to the y-velocity while lateral is unaffected
                if (ctx.JumpHoldTimeCounter > 0) {
                    // lateral stays the same at the start of the jump
                    Vector3 velocity = ctx.PlayerVelocity;
                    // The launch speed is reapplied each held frame, so the rise lasts up to
                    // MaxJumpHoldTime before gravity may slow it.
                    ctx.PlayerVelocity = new Vector3(velocity.x, Mathf.Sqrt(ctx.JumpHeight * -3.0f * ctx.GravityValue), velocity.z);// jump "height" added each frame of the jump while space is held down
                    ctx.JumpHoldTimeCounter -= Time.deltaTime;
                }
                // hold time has elapsed - stop adding y-velocity
                else {
                    jumpButtonHeld = false;
                }
            }
            // player release jump button - stop adding y-velocity
            if (Input.GetButtonUp("Jump")) {
                jumpButtonHeld = false;
            }
        }
        
        CheckSwitchStates();
    }
    public override void ExitState()
    {
        PlayerStateMachine2D psm = (PlayerStateMachine2D)ctx;
        
        // Same layer check as EnterState so the flag is cleared only when it could have been set.
        if (psm.PhaseUpThroughPlat && (LayerMask.NameToLayer("Player") != -1) && (LayerMask.NameToLayer("Platform") != -1))
        {
            Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("Platform"), false);   // can move through again
        }
    }
    public override void CheckSwitchStates()
    {
        // Zero counts as the apex, so a jump starting with no upward speed falls right away.
        if (ctx.PlayerVelocity.y <= 0) // after the player reaches the apex of its jump
        {
            SwitchState(factory.Falling());
        }
    }
    public override void InitializeSubState()
    {

    }
    private void MovePlayer()
    {
        // Input below 0.4 magnitude is treated as a dead zone and ignored.
        if (ctx.Move.magnitude > 0.4f)
        {
            Vector3 inputDir = ctx.Move.normalized;
            // can change from CurrentPlayerSpeed to any air mobility if we want the heroes to be different
            ctx.Controller.Move(inputDir * Time.deltaTime * ctx.CurrentPlayerSpeed * ctx.AirSpeedRatio);
        }
        
    }
}
