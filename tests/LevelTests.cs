/*
 * Checks the level flow and both bosses by playing the BetaEnviro and BetaEnviroM scenes: pausing,
 * restarting and scene changes through GameManager, the worm's path, tail attack and spikes, the
 * robot's charges, quakes and slashes, and the moving platform and camera. Spawned objects are
 * counted by their "(Clone)" names among the active objects.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : Play
{
    GameManager Gm => Find<GameManager>();
    Transform Hero => Find<PlayerHeroCan>().transform;
    /// <summary>
    /// Counts active objects whose name matches exactly, used for spawned clones.
    /// </summary>
    static int Count(string name) => Host.Active().Count(g => g.name == name);

    [Fact]
    public void EscapePausesAndResumes()
    {
        Run("BetaEnviro", "", "escape");
        float paused = Time.time;
        More("5");
        Assert.True(Gm.pauseMenuUI.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        // While paused, five frames must not move Time.time.
        Assert.Equal(paused, Time.time);
        More("", "escape", "5");
        Assert.False(Gm.pauseMenuUI.activeSelf);
        // The empty line and escape still run paused, so only the last five frames count: 5 × 0.02
        // = 0.1.
        Assert.Equal(paused + 0.1f, Time.time, 3);
    }

    [Fact]
    public void RestartReloadsTheLevelContinueLoadsTheRobotQuitEnds()
    {
        Run("BetaEnviroM", "", "escape", "send GameManager Restart", "");
        Assert.True(Logged("Loaded scene BetaEnviroM"));
        // Restart must set timeScale back to 1 after the pause menu set it to 0.
        Assert.Equal(1f, Time.timeScale);
        Run("BetaEnviro", "", "send GameManager Continue", "");
        Assert.Equal("BetaEnviroM", Host.SceneName);
        // Runner.Run returns false once Quit is sent.
        Assert.False(Runner.Run("send GameManager Quit"));
    }

    [Fact]
    public void BossBarFollowsHealthAndStopsAtZero()
    {
        Run("BetaEnviro", "", "send WormPart2 Damage 30");
        // 30 damage on any worm part leaves the bar at 0.7, so the parts share one health of 100.
        Assert.Equal(0.7f, Gm.bossHealthBar.localScale.x, 3);
        More("send WormPart0 Damage 500");
        // Damage far past the remaining health must leave the bar at 0, not below.
        Assert.Equal(0f, Gm.bossHealthBar.localScale.x);
    }

    [Fact]
    public void WormFollowsItsPathWithTheBodyTrailing()
    {
        Run("BetaEnviro");
        while (!Logged(" Path")) More("");
        WormBoss worm = Find<WormBoss>();
        // The last character of the first path line picks the path: a line ending in 2 gives '2' -
        // '1' = 1, so paths[1].
        Vector3 start = worm.paths[output.First(l => l.Contains(" Path")).Last() - '1'][0];
        Assert.All(worm.bodyParts, part => Assert.True(Vector3.Distance(part.position, start) < 0.1f));
        More("100");
        Vector3 head = worm.bodyParts[0].position, tail = worm.bodyParts[4].position;
        Assert.NotEqual(new Vector3(18, 4, 0), head);
        Assert.True(Vector3.Distance(head, tail) > 0.1f && Vector3.Distance(tail, start) > 0.5f);
        // Each body part must be at least as far from the head as the one before, so the body
        // trails in order.
        for (int i = 1; i < 5; i++)
            Assert.True(Vector3.Distance(head, worm.bodyParts[i].position) >= Vector3.Distance(head, worm.bodyParts[i - 1].position));
    }

    [Fact]
    public void WormTailAttackReachesForTheHeroAndSpikesRiseUnderIt()
    {
        Run("BetaEnviro");
        while (!Logged("TailAttack")) More("");
        More("10");
        WormBoss worm = Find<WormBoss>();
        // The head must reach left of body part 3, toward the hero.
        Assert.True(worm.bodyParts[0].position.x < worm.bodyParts[3].position.x);
        More("100");
        Assert.True(Logged("Spiked!"));
        Assert.True(Count("Spike(Clone)") > 0);
    }

    [Fact]
    public void WormDiesIntoTheWinScreen()
    {
        Run("BetaEnviro", "", "send WormPart3 Damage 100", "2");
        WormBoss worm = Find<WormBoss>();
        Assert.Equal(0f, worm.health);
        // A dead worm's parts no longer collide.
        Assert.All(worm.bodyParts, part => Assert.False(part.GetComponent<BoxCollider>().enabled));
        Assert.True(worm.bodyParts[0].GetComponent<MeshRenderer>().material.color.r < 1f);
        Assert.False(Gm.winUI.activeSelf);
        More("100");
        Assert.True(Gm.winUI.activeSelf);
    }

    [Fact]
    public void RobotChargesQuakesAndSwingsByItself()
    {
        Run("BetaEnviroM");
        RobotBoss robot = Find<RobotBoss>();
        bool charged = false, quaked = false, swung = false;
        // Plays up to 3000 frames, stopping once all three moves are seen; a charge is any move of
        // the robot from x = 8.
        for (int i = 0; i < 3000 && !(charged && quaked && swung); i++)
        {
            More("");
            charged |= robot.transform.position.x != 8f;
            quaked |= Count("Rock(Clone)") > 0;
            swung |= Count("Slash(Clone)") > 0;
        }
        Assert.True(charged && quaked && swung);
        Run("BetaEnviroM");
        // At ten times speed the robot must still stay between x = 1 and 15.
        Time.timeScale = 10;
        More("300");
        Assert.InRange(Find<RobotBoss>().transform.position.x, 1f, 15f);
    }

    [Fact]
    public void RobotSwingSendsFiveSlashesAndFacesTheHero()
    {
        Run("BetaEnviroM", "");
        RobotBoss robot = Find<RobotBoss>();
        // The robot is moved to the hero's left, so it must turn to face +x.
        robot.transform.position = new Vector3(-8, 1.5f, 0);
        var before = Host.Active().ToList();
        More("send Mecha SwingLoop");
        var slashes = Host.Active().Except(before).ToList();
        Assert.Equal(5, slashes.Count(g => g.name == "Slash(Clone)"));
        Assert.Equal(180f, robot.transform.eulerAngles.y, 1);
        Assert.True(slashes[2].transform.forward.x > 0.99f);
        // The slashes must last through 300 frames and be gone by 310.
        More("300");
        Assert.All(slashes, g => Assert.Contains(g, Host.Active()));
        More("10");
        Assert.All(slashes, g => Assert.DoesNotContain(g, Host.Active()));
    }

    [Fact]
    public void RobotDiesIntoTheWinScreen()
    {
        Run("BetaEnviroM", "", "send Mecha Damage 100", "150");
        Assert.True(Gm.winUI.activeSelf);
        Assert.Equal(0f, Gm.bossHealthBar.localScale.x);
    }

    [Fact]
    public void TouchingTheRobotOrARockCostsTheHeroOne()
    {
        Run("BetaEnviroM", "80 Horizontal=1");
        // Walking into the robot for 80 frames must cost only one health.
        Assert.Equal(3, Find<PlayerHeroCan>().currentHealth);
        Run("BetaEnviroM", "");
        // A rock spawned three units above the hero must fall, spin and, on hitting, cost one
        // health.
        GameObject rock = Object.Instantiate(Find<RobotBoss>().rockPrefabs[0], Hero.position + Vector3.up * 3, Quaternion.identity);
        More("10");
        Assert.True(rock.transform.position.y < 3.4f);
        Assert.NotEqual(Quaternion.identity, rock.transform.rotation);
        More("30");
        Assert.Equal(3, Find<PlayerHeroCan>().currentHealth);
    }

    [Fact]
    public void SpikeRisesToTheHeroTurnsBackAndIsGone()
    {
        Run("BetaEnviro", "");
        GameObject spike = Object.Instantiate(Find<WormBoss>().spikePrefab, new Vector3(0, -1.5f, 0), Quaternion.identity);
        More("45");
        // After 45 frames the spike must have turned back while still alive, then be gone 60
        // frames later.
        Assert.True(Logged("Reversed") && Host.Active().Contains(spike));
        More("60");
        Assert.DoesNotContain(spike, Host.Active());
    }

    [Fact]
    public void TentacleBendsTowardTheHeroAlongItsLine()
    {
        Run("BetaEnviro", "2");
        BodyPart tentacle = Find<BodyPart>();
        Vector3 anchor = tentacle.bodyParts[0].position, end = tentacle.bodyParts[4].position;
        // The tentacle spans 10 units from part 0 to part 4 and points at the hero, a dot product
        // above 0.999 meaning almost no angle.
        Assert.Equal(10f, Vector3.Distance(anchor, end), 3);
        Assert.True(Vector3.Dot((end - anchor).normalized, (Hero.position - anchor).normalized) > 0.999f);
        // The line renderer must hold exactly the parts' positions, in order.
        Assert.Equal(tentacle.bodyParts.Select(p => p.position.ToString()), tentacle.lineRenderer.positions.Select(p => p.ToString()));
    }

    [Fact]
    public void MovingPlatformCarriesTheHeroAndLoops()
    {
        // The hero walks left and jumps onto the moving platform, which must become its parent.
        Run("BetaEnviro", "10 Horizontal=-1", "30 Jump Horizontal=-1", "40");
        Assert.Equal("MovingPlatform", Hero.parent.name);
        float x = Hero.position.x;
        More("50");
        // In 50 frames the platform carries the hero half a unit left.
        Assert.Equal(x - 0.5f, Hero.position.x, 2);
        More("40 Horizontal=1", "20");
        // Walking off must clear the parent.
        Assert.Null(Hero.parent);
        MovementPlatforms platform = Find<MovementPlatforms>();
        More("300");
        // After 300 frames the platform has looped back to target 0.
        Assert.Equal(0, platform.target);
        Assert.True(platform.transform.position.x > -6f);
    }

    [Fact]
    public void CameraKeepsItsOffsetFromTheHero()
    {
        Run("BetaEnviro", "20 Horizontal=1", "");
        Assert.Equal(Hero.position + new Vector3(0, 1, -5), Find<CameraFollow>().transform.position);
    }
}
