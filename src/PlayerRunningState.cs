using UnityEngine;

public class PlayerRunningState : PlayerBaseState
{
    public PlayerRunningState(PlayerStateMachineBase currentContext, PlayerStateFactory playerStateFactory) : base(currentContext, playerStateFactory)
    {
    }

    public override void EnterState()
    {
        ctx.EPlayerState = EPlayerState.Running;
        UnityEngine.Debug.Log("Hello from the Running State");
    }

    public override void UpdateState()
    {
        ctx.Controller.Move(ctx.Move.normalized * Time.deltaTime * ctx.CurrentPlayerSpeed);
        CheckSwitchStates();
    }

    public override void ExitState() { }

    public override void CheckSwitchStates()
    {
        if (ctx.Move == Vector3.zero)
        {
            SwitchState(factory.Idle());
        }
    }

    public override void InitializeSubState() { }
}
