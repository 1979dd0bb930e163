/*
 * Checks the 3D hero: camera-relative moves, turning, crouch and jump, and the private freezeZ
 * flag that holds depth.
 */
using UnityEngine;
using Xunit;

public class ThreeDTests : Play
{
    PlayerControllerMovement3D Hero => Find<PlayerControllerMovement3D>();

    [Fact]
    public void MovesRelativeToTheCameraTurnsJumpsAndCrouches()
    {
        Run("3D", "", "10 Horizontal=1");
        // Horizontal input moves along -z here, one unit in ten frames, turning the hero to about
        // 180 degrees.
        Assert.Equal(new Vector3(0, 0.5f, -1), Hero.transform.position);
        Assert.InRange(Hero.transform.eulerAngles.y, 175f, 185f);
        More("10 Vertical=1");
        Assert.Equal(new Vector3(1, 0.5f, -1), Hero.transform.position);
        Assert.InRange(Hero.transform.eulerAngles.y, 85f, 95f);
        More("10 Crouch Vertical=1");
        // Crouch walking covers 0.75 in ten frames.
        Assert.Equal(1.75f, Hero.transform.position.x, 3);
        Assert.Equal(EPlayerState.CrouchWalking, Hero.GetMoveState());
        More("", "5 Jump");
        Assert.True(Hero.transform.position.y > 1f);
        Assert.Equal(EPlayerState.Jumping, Hero.GetMoveState());
    }

    [Fact]
    public void FrozenZHoldsTheDepth()
    {
        Run("3D", "", "10 Horizontal=1");
        // freezeZ is private, so it is set by reflection.
        typeof(PlayerControllerMovement3D).GetField("freezeZ", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(Hero, true);
        More("10 Horizontal=1 Vertical=1");
        // With freezeZ set, z stays at -1 under diagonal input while x still grows.
        Assert.Equal(-1f, Hero.transform.position.z, 3);
        Assert.True(Hero.transform.position.x > 0.5f);
    }
}
