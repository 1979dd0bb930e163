using UnityEngine;
using Xunit;

public class MenuTests : Play
{
    [Fact]
    public void SonGreetsOnceThenAccessesEveryFrame()
    {
        Run("MainMenu", "3");
        Assert.Equal(new[] { "0.02 Hello from Son", "0.02 Accessed (x3)" }, output);
    }
}
