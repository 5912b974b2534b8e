using UnityEngine;
using Xunit;

public class PlayerTests : SceneTest
{
    [Fact]
    public void AxesMoveThePlayerFasterInTheField()
    {
        Title.modeSelect = 0;
        Mode.modeSelect = 0;
        var terrain = Scenes.Ground();
        Scenes.GameManager();
        var player = Scenes.Player(new Vector3(0, 0, 0), terrain);
        Host.Step();
        Input.SetAxis("Vertical", 1);
        Host.Run(1f);
        Assert.Empty(Host.Errors);
        Assert.InRange(player.transform.position.z, 8.5f, 9.5f);
    }
}
