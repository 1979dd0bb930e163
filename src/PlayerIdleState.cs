using UnityEngine;

public class PlayerIdleState : PlayerBaseState
{
    public PlayerIdleState(PlayerStateMachineBase currentContext, PlayerStateFactory playerStateFactory) : base(currentContext, playerStateFactory)
    {
    }

    public override void EnterState()
    {
        ctx.EPlayerState = EPlayerState.Idle;
        UnityEngine.Debug.Log("Hello from the Idle State");
    }

    public override void UpdateState()
    {
        CheckSwitchStates();
    }

    public override void ExitState() { }

    public override void CheckSwitchStates()
    {
        if (ctx.Move != Vector3.zero)
        {
            SwitchState(factory.Running());
        }
    }

    public override void InitializeSubState() { }
}
