using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class BootTests : GameTest
{
    [Fact]
    public void BootShowsTheVersionAndLoadsTheLibrarysIntroScene()
    {
        Start("Boot");
        Assert.Equal("Version 1.0", Find<Bootstrap>().versionText.text);
        Frames(1);
        Assert.Equal(Assets.library.introScene.sceneName, SceneManager.GetActiveScene().name);
        NoExceptions();
    }
}
