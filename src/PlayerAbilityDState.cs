public class PlayerAbilityDState : PlayerBaseState
{
    public PlayerAbilityDState(PlayerStateMachineBase currentContext, PlayerStateFactory playerStateFactory) : base(currentContext, playerStateFactory)
    {
        isRootState = true;
        InitializeSubState();
    }

    public override void EnterState()
    {
        ctx.EPlayerState = EPlayerState.AbilityD;
        UnityEngine.Debug.Log("Hello from the AbilityD State");
        ctx.AbilityD();
    }

    public override void UpdateState()
    {
        ctx.UpdateGravity();
        CheckSwitchStates();
    }

    public override void ExitState() { }

    public override void CheckSwitchStates()
    {
        if (!ctx.InAbilityD)
        {
            SwitchState(factory.Grounded());
        }
    }

    public override void InitializeSubState() { }
}
