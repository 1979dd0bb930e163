/*
 * Checks the hero's fishing, fish use and dash by feeding typed lines to a scene, then reading the
 * hero's fields, the log and the live objects. Run starts each test on a fresh scene, and More
 * continues the same scene, so state carries across More calls within a test.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class AbilityTests : Play
{
    PlayerHeroCan Hero => Find<PlayerHeroCan>();
    PlayerControllerMovement2DCan Movement => Find<PlayerControllerMovement2DCan>();

    [Fact]
    public void FishingHoldsTheHeroThenCatchesAFishShownOnTheIcon()
    {
        Run("BetaEnviro", "", "AbilityA", "");
        Assert.True(Hero.fishingRod.activeSelf);
        Assert.False(Hero.shark.activeSelf);
        Assert.Equal(179f, Hero.transform.eulerAngles.y, 1);
        More("10 Horizontal=1");
        // Horizontal input while the rod is out must leave x at 0, since fishing holds the hero in
        // place.
        Assert.Equal(0f, Hero.transform.position.x);
        More("200");
        // HeldFish is read after the catch, so the log line must name the fish actually caught.
        Assert.True(Logged("Caught a " + Hero.HeldFish + " Fish!"));
        Assert.NotEqual(FishType.None, Hero.HeldFish);
        Assert.True(Hero.shark.activeSelf);
        Assert.False(Hero.fishingRod.activeSelf);
        Assert.True(Movement.InputEnabled);
        // The icon's sprite name is the fish name plus "Fish", so a Red catch shows RedFish.
        Assert.Equal(Hero.HeldFish + "Fish", Find<GameManager>().ability1.sprite.name);
    }

    [Fact]
    public void AnyActionButtonCancelsFishing()
    {
        Run("BetaEnviro", "", "AbilityA", "10", "Attack", "");
        Assert.False(Hero.fishingRod.activeSelf);
        Assert.True(Movement.InputEnabled);
        More("200");
        Assert.False(Logged("Caught"));
    }

    [Fact]
    public void ACatchIsNeverTheFishCaughtLast()
    {
        Run("BetaEnviro", "");
        for (int i = 0; i < 20; i++) More("AbilityA", "250", "AbilityA", "60");
        // Log lines start with the time, as MenuTests shows, so "0.02 Caught a Red Fish!" splits
        // into 0.02, Caught, a, Red, Fish! and index 3 gives Red.
        string[] caught = output.Where(l => l.Contains("Caught a")).Select(l => l.Split(' ')[3]).ToArray();
        // At least 15 of the 20 rounds must land a catch, and more than two kinds must appear.
        Assert.True(caught.Length >= 15);
        Assert.True(caught.Distinct().Count() > 2);
        for (int i = 1; i < caught.Length; i++) Assert.NotEqual(caught[i - 1], caught[i]);
    }

    [Fact]
    public void RedFishBuffsDamageAndBlueFishSpeedForEightSeconds()
    {
        Run("BetaEnviro", "");
        // The fish is set directly instead of caught, so the outcome does not hang on the random
        // catch.
        Hero.HeldFish = FishType.Red;
        More("AbilityA", "");
        Assert.True(Logged("Damage increased to 30!"));
        Assert.True(Hero.attackParticles.activeSelf);
        Hero.HeldFish = FishType.Blue;
        More("20", "AbilityA", "10 Horizontal=1");
        Assert.True(Logged("Speed increased to 7!"));
        // At 0.02 s per frame, ten frames at speed 7 give 7 × 0.02 × 10 = 1.4, against 1.0 at the
        // base speed 5.
        Assert.Equal(1.4f, Hero.transform.position.x, 3);
        // 400 frames at 0.02 s cover the eight seconds after which both buffs must end.
        More("400");
        Assert.True(Logged("Attack Buff Ended, Damage reduced to 20!"));
        Assert.True(Logged("Speed Buff Ended, Speed returned to 5!"));
    }

    [Fact]
    public void GreenFishHealsUpToMaxHealth()
    {
        Run("BetaEnviro", "", "send Hitbox Damage 1", "");
        Hero.HeldFish = FishType.Green;
        More("AbilityA", "");
        Assert.Equal(4, Hero.currentHealth);
        Assert.True(Logged("Healed 1 Health!"));
        Assert.Equal(FishType.None, Hero.HeldFish);
    }

    [Fact]
    public void YellowFishIsThrownAndHitsTheFirstEnemyForFiveTimesDamage()
    {
        Run("BetaEnviroM", "");
        Hero.HeldFish = FishType.Yellow;
        More("AbilityA", "10");
        Assert.True(Logged("Hit Mecha with fish!"));
        Assert.True(Logged("Fish destroyed"));
        // An attack takes 20 (100 to 80 in HeroTests), so five times is 100, the robot's whole
        // health, leaving 0.
        Assert.Equal(0f, Find<RobotBoss>().health);
        Assert.DoesNotContain(Host.Active(), g => g.name == "Fish(Clone)");
    }

    [Fact]
    public void DashMovesTheFacingWayWithInputLockedThenCoolsDown()
    {
        Run("BetaEnviro", "", "AbilityD", "5 Horizontal=-1");
        Assert.Equal(2.4f, Hero.transform.position.x, 3);
        More("10");
        Assert.Equal(5.2f, Hero.transform.position.x, 3);
        More("AbilityD", "");
        // Only one line ends in AbilityD after the second press, so a press during the cooldown is
        // not taken; ten frames later a third press is.
        Assert.Single(output, l => l.EndsWith("AbilityD"));
        More("10", "AbilityD", "");
        Assert.Equal(2, output.Count(l => l.EndsWith("AbilityD")));
    }

    [Fact]
    public void HitboxPassesDamageToTheHero()
    {
        Run("BetaEnviro", "", "send Hitbox Damage 2");
        Assert.Equal(2, Hero.currentHealth);
    }
}
