public class PlayerRecoilState : PlayerBaseState
{
    public PlayerRecoilState(PlayerStateMachineBase currentContext, PlayerStateFactory playerStateFactory) : base(currentContext, playerStateFactory)
    {
        isRootState = true;
        InitializeSubState();
    }

    public override void EnterState()
    {
        UnityEngine.Debug.Log("Hello from the Recoil State");
    }

    public override void UpdateState()
    {
        ctx.UpdateGravity();
        CheckSwitchStates();
    }

    public override void ExitState() { }

    public override void CheckSwitchStates()
    {
        if (ctx.IsGrounded())
        {
            SwitchState(factory.Grounded());
        }
    }

    public override void InitializeSubState() { }
}
