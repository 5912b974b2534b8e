using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : SceneTest
{
    [Fact]
    public void LogoHidesCursorAndLoadsTitleAfterSixSeconds()
    {
        Add<Logo>("Logo");
        Host.Run(5.9f);
        Assert.False(Cursor.visible);
        Assert.Empty(SceneManager.Loaded);
        Host.Run(0.2f);
        Assert.Equal(new[] { "Title" }, SceneManager.Loaded);
    }
}
