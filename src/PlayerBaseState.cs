/// <summary>
/// Base of the hero's states: a root state holds one substate, and a state hands over to another by
/// switching itself out.
/// </summary>
public abstract class PlayerBaseState
{
    protected bool isRootState = false;
    protected PlayerStateMachineBase ctx;
    protected PlayerStateFactory factory;
    protected PlayerBaseState currentSuperState;
    protected PlayerBaseState currentSubState;

    public PlayerBaseState(PlayerStateMachineBase currentContext, PlayerStateFactory playerStateFactory)
    {
        ctx = currentContext;
        factory = playerStateFactory;
    }

    public abstract void EnterState();

    public abstract void UpdateState();

    public abstract void ExitState();

    public abstract void CheckSwitchStates();

    public abstract void InitializeSubState();

    public void UpdateStates()
    {
        UpdateState();
        // A root state that switched away this frame leaves its old substate alone.
        if (currentSubState != null && (!isRootState || ctx.CurrentPlayerState == this))
        {
            currentSubState.UpdateStates();
        }
    }

    protected void SwitchState(PlayerBaseState newState)
    {
        ExitState();

        if (isRootState)
        {
            newState.EnterState();
            ctx.CurrentPlayerState = newState;
        }
        else if (currentSuperState != null)
        {
            currentSuperState.SetSubState(newState);
        }
    }

    protected void SetSuperState(PlayerBaseState newSuperState)
    {
        currentSuperState = newSuperState;
    }

    /// <summary>
    /// The substate is entered as soon as it is set.
    /// </summary>
    protected void SetSubState(PlayerBaseState newSubState)
    {
        currentSubState = newSubState;
        newSubState.SetSuperState(this);
        newSubState.EnterState();
    }
}
