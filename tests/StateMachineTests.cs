/*
 * Checks the state-machine hero: state changes on input, jump and landing, the logged state order,
 * jump height and air jumps, falling off a ledge, and the fishing ability and fish use. Private
 * heldFish is read and set by reflection so each fish can be tried without the random catch.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StateMachineTests : Play
{
    PlayerStateMachine2DCan Hero => Find<PlayerStateMachine2DCan>();
    int PlayerState => Hero.GetComponent<Animator>().GetInteger("playerState");
    /// <summary>
    /// Index of the first log line ending with the text, or -1 when none does.
    /// </summary>
    int Line(string text) => output.FindIndex(l => l.EndsWith(text));

    [Fact]
    public void StatesFollowInputJumpAndLanding()
    {
        Run("StateMachine", "", "10 Horizontal=1");
        Assert.Equal(EPlayerState.Running, Hero.EPlayerState);
        Assert.Equal((int)EPlayerState.Running, PlayerState);
        // Ten frames at speed 5 reach at most x = 1; the range allows a slower start.
        Assert.InRange(Hero.transform.position.x, 0.8f, 1f);
        More("");
        Assert.Equal(EPlayerState.Idle, Hero.EPlayerState);
        More("Jump");
        Assert.IsType<PlayerAirborneState>(Hero.CurrentPlayerState);
        Assert.Equal((int)EPlayerState.Jumping, PlayerState);
        More("100");
        Assert.IsType<PlayerGroundedState>(Hero.CurrentPlayerState);
        Assert.Equal(0.5f, Hero.transform.position.y, 2);
        // Airborne must be logged before Falling, and Falling before the last Grounded.
        Assert.True(Line("Airborne State") < Line("Falling State") && Line("Falling State") < output.FindLastIndex(l => l.EndsWith("Grounded State")));
    }

    [Fact]
    public void JumpingTurnsToFallingAtTheApex()
    {
        Run("StateMachine", "");
        More("Jump");
        // Each frame still Jumping must have upward speed, so the switch to Falling comes at the
        // apex.
        while (Hero.EPlayerState == EPlayerState.Jumping)
        {
            Assert.True(Hero.PlayerVelocity.y > 0);
            More("");
        }
        Assert.Equal(EPlayerState.Falling, Hero.EPlayerState);
        Assert.True(Hero.PlayerVelocity.y <= 0);
    }

    [Fact]
    public void HeldJumpRisesLongerAndOneExtraJumpRefillsOnLanding()
    {
        Run("StateMachine", "", "Jump", "8");
        float tap = Hero.transform.position.y;
        // Both runs span nine frames, so holding Jump must end more than 0.1 higher than the tap.
        Run("StateMachine", "", "9 Jump");
        Assert.True(Hero.transform.position.y > tap + 0.1f);
        More("", "Jump");
        Assert.Equal(0, Hero.ExtraJumpsLeft);
        More("150");
        Assert.Equal(1, Hero.ExtraJumpsLeft);
        // Jump, release, then Jump again: still nine frames in all, and ending at the tap's height
        // shows the later press changed nothing.
        Run("StateMachine", "", "Jump", "", "3 Jump", "4");
        Assert.Equal(tap, Hero.transform.position.y, 3);
    }

    [Fact]
    public void WalkingOffALedgeFallsWithoutJumping()
    {
        Run("StateMachine", "40 Horizontal=1", "15 Jump", "60");
        // 2.3 is the hero's height standing on the platform.
        Assert.Equal(2.3f, Hero.transform.position.y, 2);
        output.Clear();
        More("30 Horizontal=1", "60");
        Assert.True(Line("Airborne State") >= 0 && Line("Falling State") >= 0);
        Assert.Equal(0.5f, Hero.transform.position.y, 2);
        // Walking off the ledge must not spend the air jump.
        Assert.Equal(1, Hero.ExtraJumpsLeft);
    }

    [Fact]
    public void AbilityAFishesThenReturnsToGrounded()
    {
        Run("StateMachine", "", "AbilityA", "");
        Assert.IsType<PlayerAbilityAState>(Hero.CurrentPlayerState);
        Assert.Equal((int)EPlayerState.AbilityA, PlayerState);
        Assert.Equal(179f, Hero.transform.eulerAngles.y, 1);
        More("300");
        Assert.True(Logged("Caught a"));
        Assert.NotEqual(FishType.None, Field(Hero, "heldFish"));
        Assert.IsType<PlayerGroundedState>(Hero.CurrentPlayerState);
    }

    [Fact]
    public void UsingAFishBuffsHealsOrThrows()
    {
        foreach (FishType fish in new[] { FishType.Red, FishType.Blue, FishType.Green, FishType.Yellow })
        {
            Run("StateMachine", "");
            Hero.currentHealth = 1;
            // heldFish is a private instance field, found on the exact class by reflection.
            typeof(PlayerStateMachine2DCan).GetField("heldFish", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(Hero, fish);
            More("AbilityA", "");
            Assert.True(Logged("Used " + fish + " Fish!"));
            Assert.Equal(fish == FishType.Red, Logged("Damage increased to 30!"));
            Assert.Equal(fish == FishType.Blue, Logged("Speed increased to 7!"));
            // Only the green fish heals, taking health from 1 to 4.
            Assert.Equal(fish == FishType.Green ? 4 : 1, Hero.currentHealth);
            Assert.Equal(fish == FishType.Yellow, Hero.GetComponent<Animator>().triggers.Contains("throw"));
            Assert.IsType<PlayerGroundedState>(Hero.CurrentPlayerState);
        }
    }
}
