/*
 * Drives the side-scrolling hero through walking, crouching, jumps, landing, hits, death and
 * attacks, checking position, the animator's playerState and private movement fields read by
 * reflection. Jump tests lean on frame counts: the first three frames, 2.3 on a platform and 0.5
 * on the ground, are the heights the scene gives.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class HeroTests : Play
{
    PlayerHeroCan Hero => Find<PlayerHeroCan>();
    PlayerControllerMovement2DCan Movement => Find<PlayerControllerMovement2DCan>();
    int PlayerState => Hero.GetComponent<Animator>().GetInteger("playerState");
    float Y => Hero.transform.position.y;
    /// <summary>
    /// playerVelocity is private, so it is read through Field and unboxed as a Vector3.
    /// </summary>
    float Vy => ((Vector3)Field(Movement, "playerVelocity")).y;

    [Fact]
    public void WalksTurnsCrouchesAndJumps()
    {
        Run("BetaEnviro", "10 Horizontal=1");
        // Ten frames at speed 5 and 0.02 s per frame give x = 1.
        Assert.Equal(1f, Hero.transform.position.x, 3);
        Assert.Equal((int)EPlayerState.Running, PlayerState);
        More("10 Horizontal=-1");
        Assert.InRange(Hero.transform.eulerAngles.y, 265f, 275f);
        More("10 Crouch Horizontal=1");
        Assert.Equal(0.75f, Hero.transform.position.x, 3);
        Assert.Equal((int)EPlayerState.CrouchWalking, PlayerState);
        More("5 Crouch");
        Assert.Equal((int)EPlayerState.CrouchIdle, PlayerState);
        More("", "10 Jump");
        Assert.True(Y > 1.5f);
        Assert.Equal((int)EPlayerState.Jumping, PlayerState);
        More("100");
        // 0.5 is the hero's resting height on the ground.
        Assert.Equal(0.5f, Y, 3);
        Assert.Equal(0f, Hero.transform.position.z);
    }

    [Fact]
    public void JumpsUpThroughAPlatformAndLandsOnIt()
    {
        Run("BetaEnviro", "40 Horizontal=1", "15 Jump", "60");
        Assert.Equal(2.3f, Y, 3);
    }

    /// <summary>
    /// Runs the lines, then tracks the highest y over 60 more frames, so the peak is caught even
    /// after the rise ends.
    /// </summary>
    float Apex(params string[] lines)
    {
        Run("BetaEnviro", lines);
        float apex = Y;
        for (int i = 0; i < 60; i++)
        {
            More("");
            apex = System.Math.Max(apex, Y);
        }
        return apex;
    }

    [Fact]
    public void HeldJumpGoesHigherThanATap()
    {
        // Holding Jump for ten frames must peak more than half a unit above a one-frame tap.
        Assert.True(Apex("10 Jump") > Apex("Jump") + 0.5f);
    }

    [Fact]
    public void OneExtraJumpInTheAirRefilledOnlyOnLanding()
    {
        // The first Jump leaves the ground; the one 20 frames later uses the single air jump,
        // dropping extraJumpsLeft to 0 and setting a fresh upward speed above 4.
        Run("BetaEnviro", "Jump", "20", "Jump");
        Assert.Equal(0, Field(Movement, "extraJumpsLeft"));
        Assert.True(Vy > 4f);
        More("10");
        float rising = Vy;
        More("Jump");
        // With no air jumps left, Jump must not lift the hero, so Vy keeps falling.
        Assert.True(Vy < rising);
        Assert.Equal(0, Field(Movement, "extraJumpsLeft"));
        More("100");
        Assert.Equal(1, Field(Movement, "extraJumpsLeft"));
    }

    [Fact]
    public void AJumpJustAfterLeavingALedgeStillCountsAsGrounded()
    {
        // late 1 sends a zero frame count, so Jump lands on the first frame off the ledge and must
        // still count as grounded, keeping the air jump at 1; at late 5 the grace is gone and the
        // air jump is spent.
        foreach (int late in new[] { 1, 5 })
        {
            Run("BetaEnviro", "40 Horizontal=1", "15 Jump", "60");
            while ((bool)Field(Movement, "isGrounded")) More("Horizontal=1");
            More(late - 1 + " Horizontal=1", "Jump Horizontal=1");
            Assert.Equal(late == 1 ? 1 : 0, Field(Movement, "extraJumpsLeft"));
        }
    }

    [Fact]
    public void AJumpPressedJustBeforeLandingFiresOnLanding()
    {
        // First measures how many frames the hero falls after the air jump, then replays with Jump
        // pressed that many frames minus early: two frames early must be buffered into a jump on
        // landing, five must not.
        Run("BetaEnviro", "Jump", "20", "Jump");
        int frames = 0;
        while (!(bool)Field(Movement, "isGrounded")) { More(""); frames++; }
        foreach (int early in new[] { 2, 5 })
        {
            Run("BetaEnviro", "Jump", "20", "Jump", frames - early + "", "Jump", "3");
            Assert.Equal(early == 2, Vy > 0);
        }
    }

    [Fact]
    public void HitLowersHealthFlashesAndShrinksTheBar()
    {
        Run("BetaEnviro", "", "send Hitbox Damage 1", "5");
        Assert.Equal(3, Hero.currentHealth);
        Assert.Equal(0.8f, GameObject.FindObjectOfType<GameManager>().playerHealthBar.localScale.x, 3);
        Assert.True(Hero.meshRenderer.material.color.g < 1f);
        // A second hit right after the first is ignored; after 60 frames a hit lands again.
        More("send Hitbox Damage 1", "");
        Assert.Equal(3, Hero.currentHealth);
        More("60", "send Hitbox Damage 1");
        Assert.Equal(2, Hero.currentHealth);
        More("60");
        Assert.Equal(Color.white.ToString(), Hero.meshRenderer.material.color.ToString());
    }

    [Fact]
    public void DeathDropsTheHeroAndShowsTheLoseScreenThreeSecondsLater()
    {
        Run("BetaEnviro", "");
        // Four hits spaced 60 frames apart take the hero from 4 to 0.
        for (int i = 0; i < 4; i++) More("send Hitbox Damage 1", "60");
        Assert.Contains("dead", Hero.GetComponent<Animator>().triggers);
        Assert.False(Movement.InputEnabled);
        Assert.False(Movement.JumpEnabled);
        Assert.True(Y < -5f);
        GameManager gm = Find<GameManager>();
        // From the last hit, 60 + 80 frames is 2.8 s at 0.02 s, short of three seconds, and
        // another 100 makes 4.8 s, past it.
        More("80");
        Assert.False(gm.loseUI.activeSelf);
        More("100");
        Assert.True(gm.loseUI.activeSelf);
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void AttacksHitTheRobotOncePerSwingWithCooldown()
    {
        // Two Attack presses one frame apart give one SideAttack and one 20-point hit, so the
        // swing has a cooldown.
        Run("BetaEnviroM", "65 Horizontal=1", "Attack", "", "Attack");
        RobotBoss robot = Find<RobotBoss>();
        Assert.Equal(80f, robot.health);
        Assert.True(Hero.OnEnemyHitParticles[0].GetComponent<ParticleSystem>().isPlaying);
        Assert.Single(output, l => l.Contains("SideAttack"));
        More("20", "Attack Vertical=1", "20");
        Assert.True(Logged("UpAttack"));
        Assert.Equal(60f, robot.health);
        More("Jump", "8 Jump", "Attack Vertical=-1", "30");
        Assert.True(Logged("DownAttack"));
        Assert.Equal(40f, robot.health);
        Assert.False(Logged("Exception"));
    }

    [Fact]
    public void AnEnemyEnteringDuringTheSwingIsHit()
    {
        Run("BetaEnviroM", "", "Attack", "5");
        Assert.False(Logged("We hit"));
        // A rock prefab is spawned inside the swing's reach after it starts, and must be hit once
        // and not again over the next ten frames.
        Object.Instantiate(Find<RobotBoss>().rockPrefabs[0], new Vector3(1, 0.5f, 0), Quaternion.identity);
        More("");
        Assert.Single(output, l => l.Contains("We hit"));
        More("10");
        Assert.Single(output, l => l.Contains("We hit"));
    }
}
