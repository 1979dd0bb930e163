// States that the player can enter
public enum EPlayerState
{
    Default,
    Idle,
    Walking,
    Running,
    Jumping,
    Falling,
    CrouchIdle,
    CrouchWalking,
    AbilityA,
    AbilityD,
    Attacking,
    Grounded,
    Airborne

}
/// <summary>
/// Values run from zero, and GameManager uses each value as its index into fishStuff.
/// </summary>
public enum FishType {
    None = 0,
    Red = 1,
    Blue = 2,
    Green = 3,
    Yellow = 4
}
