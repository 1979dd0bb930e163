/*
 * Creates a new player state object on each call and gives it the shared state machine context and
 * this factory, through which states request their successors.
 */
using UnityEngine;

public class PlayerStateFactory
{
	// Manager for/creator of states

	PlayerStateMachineBase context;

	/// <summary>
	/// Stores the one context that every created state receives.
	/// </summary>
	public PlayerStateFactory(PlayerStateMachineBase currentContext)
    {
		context = currentContext;
    }

	public PlayerBaseState Idle()
    {
		return new PlayerIdleState(context, this);
    }

	public PlayerBaseState Falling()
	{
		return new PlayerFallingState(context, this);
	}

	public PlayerBaseState Running()
	{
		return new PlayerRunningState(context, this);
	}

	/// <summary>
	/// Jumping and Airborne pass on whether the jump button is held.
	/// </summary>
	public PlayerBaseState Jumping(bool isJumpButtonDown)
	{
		return new PlayerJumpingState(context, this, isJumpButtonDown);
	}

	public PlayerBaseState Grounded()
	{
		return new PlayerGroundedState(context, this);
	}

	public PlayerBaseState Airborne(bool isJumpButtonDown)
	{
		return new PlayerAirborneState(context, this, isJumpButtonDown);
	}

	public PlayerBaseState AbilityA()
    {
		return new PlayerAbilityAState(context, this);
    }

	public PlayerBaseState AbilityD()
	{
		return new PlayerAbilityDState(context, this);
	}

	public PlayerBaseState Recoil()
	{
		return new PlayerRecoilState(context, this);
	}


}
