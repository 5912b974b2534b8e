using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GameManagerTests : SceneTest
{
    static GameManager BuildMain()
    {
        var manager = new GameObject("GameManager").AddComponent<GameManager>();
        manager.expText = new GameObject("ExpText").AddComponent<TMPro.TextMeshProUGUI>();
        Host.Step();
        return manager;
    }

    [Fact]
    public void ContinueFromTheTitleLoadsWhatSaveWrote()
    {
        Title.modeSelect = 0;
        Mode.modeSelect = 0;
        var manager = BuildMain();
        Assert.True(manager.GameStart());
        manager.AddExp(100);
        manager.GetSword(2, 1.5f);
        manager.UsePotionA();
        manager.Save();
        Assert.True(PlayerPrefs.HasKey("Attack"));

        // Back at the title, Continue finds the save and the next Main starts from it.
        var titleObject = new GameObject("Title");
        titleObject.AddComponent<AudioSource>();
        var title = titleObject.AddComponent<Title>();
        title.startButton = new GameObject("Start").AddComponent<Button>();
        title.buttons = new GameObject[0];
        Host.Step();
        title.Continue();
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "Main", 4f));
        var continued = BuildMain();
        Assert.Equal(2, GameManager.m_level);
        Assert.Equal(GameManager.currentAttackPoint + 15, GameManager.totalAttackPoint);
        Assert.Equal(2, continued.PotionNum());

        // A new game starts from fresh progress whatever was saved.
        Title.modeSelect = 0;
        SceneManager.LoadScene("Main");
        Host.Step();
        var fresh = BuildMain();
        Assert.Equal(1, GameManager.m_level);
        Assert.Equal(GameManager.currentAttackPoint, GameManager.totalAttackPoint);
        Assert.Equal(3, fresh.PotionNum());
    }

    [Fact]
    public void EnoughExperienceRaisesTheLevelAndTheStatsAndTablesFollow()
    {
        Title.modeSelect = 0;
        Mode.modeSelect = 0;
        var manager = BuildMain();
        float attack = GameManager.totalAttackPoint, hp = GameManager.HPMax, enemyAttack = GameManager.enemyAttackPoint1[0];

        manager.AddExp(99);
        Assert.Equal(1, GameManager.m_level);
        manager.AddExp(1);
        manager.GetExpText(1);
        Assert.Equal(2, GameManager.m_level);
        Assert.Equal("EXP +1", manager.expText.text);
        Assert.True(GameManager.totalAttackPoint > attack);
        Assert.True(GameManager.HPMax > hp);
        Assert.True(GameManager.enemyAttackPoint1[0] > enemyAttack);
        Assert.True(GameManager.enemyHPMax1[19] > GameManager.enemyHPMax1[0]);

        // Level 2 needs 200 more; a large gain can raise several levels at once.
        manager.AddExp(200 + 300);
        Assert.Equal(4, GameManager.m_level);
    }
}
