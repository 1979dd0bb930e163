/// <summary>
/// Root state that runs the context's AbilityA action once on entry, applies gravity every frame
/// while active, and switches back to the grounded state as soon as the context reports that
/// AbilityA is no longer in progress.
/// </summary>
public class PlayerAbilityAState : PlayerBaseState
{
    public PlayerAbilityAState(PlayerStateMachineBase currentContext, PlayerStateFactory playerStateFactory) : base(currentContext, playerStateFactory)
    {
        isRootState = true;
        InitializeSubState();
    }

    public override void EnterState()
    {
        ctx.EPlayerState = EPlayerState.AbilityA;
        UnityEngine.Debug.Log("Hello from the AbilityA State");
        ctx.AbilityA();
    }

    public override void UpdateState()
    {
        ctx.UpdateGravity();
        CheckSwitchStates();
    }

    public override void ExitState() { }

    public override void CheckSwitchStates()
    {
        if (!ctx.InAbilityA) 
        {
            SwitchState(factory.Grounded());
        }
    }

    public override void InitializeSubState() { }

}
