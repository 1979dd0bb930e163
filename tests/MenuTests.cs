/*
 * Plays the main menu scene and compares its exact log, where each line starts with the time to
 * two decimals.
 */
using UnityEngine;
using Xunit;

public class MenuTests : Play
{
    [Fact]
    public void SonGreetsOnceThenAccessesEveryFrame()
    {
        Run("MainMenu", "3");
        // Three frames log one greeting and one "Accessed" line marked x3.
        Assert.Equal(new[] { "0.02 Hello from Son", "0.02 Accessed (x3)" }, output);
    }

    [Fact]
    public void ButtonTestLogsOwO()
    {
        Run("MainMenu", "send Menu OwO");
        Assert.Equal(new[] { "0.00 OwO" }, output);
    }

    [Fact]
    public void MenuStartsTheGameCreditsDoNothingQuitEnds()
    {
        Run("MainMenu", "send Menu Credits");
        // Credits logs nothing.
        Assert.Empty(output);
        More("send Menu StartGame", "");
        Assert.Equal("BetaEnviro", Host.SceneName);
        Assert.True(Logged("Loaded scene BetaEnviro"));
        Run("MainMenu");
        Assert.False(Runner.Run("send Menu Quit"));
        // Quit makes Runner.Run return false and sets Host.QuitRequested.
        Assert.True(Host.QuitRequested);
    }
}
