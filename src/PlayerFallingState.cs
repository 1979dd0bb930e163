using UnityEngine;

public class PlayerFallingState : PlayerBaseState
{
    public PlayerFallingState(PlayerStateMachineBase currentContext, PlayerStateFactory playerStateFactory) : base(currentContext, playerStateFactory)
    {
    }

    public override void EnterState()
    {
        ctx.EPlayerState = EPlayerState.Falling;
        UnityEngine.Debug.Log("Hello from the Falling State");
    }

    public override void UpdateState()
    {
        // Air movement as in PlayerJumpingState; Airborne switches to Grounded on landing.
        if (ctx.Move.magnitude > 0.4f)
        {
            ctx.Controller.Move(ctx.Move.normalized * Time.deltaTime * ctx.CurrentPlayerSpeed * ctx.AirSpeedRatio);
        }
    }

    public override void ExitState() { }

    public override void CheckSwitchStates() { }

    public override void InitializeSubState() { }
}
