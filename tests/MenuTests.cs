using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    [Fact]
    public void Job01_SplashHandsOverToTheTitleScreen()
    {
        Game.Start(1);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(GameObject.Find("Splash").GetComponent<UIFade>());
        Game.Step(1);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(GameObject.Find("TitleScreen"));
    }

    [Fact]
    public void Job02_VersionStringShowsTheVersion()
    {
        Play.ToMenus();
        Assert.Equal("Version 0.3.1 - Pine Woods\nDev Build 7", GameObject.Find("VersionText").GetComponent<Text>().text);
    }
}
