/*
 * Tests GameManager's progress: a save written in Main is read back when Main is built again after
 * the title's Continue, a new game ignores it, and sword hits raise the level, the player's stats
 * and the enemy tables.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GameManagerTests : SceneTest
{
    [Fact]
    public void ContinueFromTheTitleLoadsWhatSaveWrote()
    {
        BuildMain();
        var manager = Manager;
        Assert.True(manager.GameStart());
        // At level 1, 100 experience meets the 1 * 100 needed, so the level becomes 2 with 0 left;
        // the sword adds 2 * 5 * 1.5 = 15 attack, and one of 3 potions is used.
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
        BuildMain();
        Assert.Equal(2, GameManager.m_level);
        Assert.Equal(GameManager.currentAttackPoint + 15, GameManager.totalAttackPoint);
        Assert.Equal(2, Manager.PotionNum());

        // A new game starts from fresh progress whatever was saved.
        Title.modeSelect = 0;
        SceneManager.LoadScene("Main");
        Host.Step();
        BuildMain();
        Assert.Equal(1, GameManager.m_level);
        // A fresh GameManager holds no sword attack and a full 3 potions.
        Assert.Equal(GameManager.currentAttackPoint, GameManager.totalAttackPoint);
        Assert.Equal(3, Manager.PotionNum());
    }

    /// <summary>One swing of the player's sword (the clip's BoxOn) into a fresh knight in front of it.</summary>
    static void SwingAtAKnight(PlayerAction player, GameObject knightPrefab)
    {
        // A new knight for each swing stands 2 units ahead, turned 180 degrees, and gets a
        // Host.Step before the swing.
        var knight = Object.Instantiate(knightPrefab, new Vector3(0, 0, 2), Quaternion.Euler(0, 180, 0));
        Host.Step();
        EnemyScene.Swing(player);
        Object.Destroy(knight);
    }

    [Fact]
    public void EnoughExperienceRaisesTheLevelAndTheStatsAndTablesFollow()
    {
        var player = BuildMain();
        var knight = Scenes.Knight();
        float attack = GameManager.totalAttackPoint, hp = GameManager.HPMax, enemyAttack = GameManager.enemyAttackPoint1[0];

        // Every hit grants m_level experience; level 1 needs 100.
        for (int i = 0; i < 99; i++) SwingAtAKnight(player, knight);
        Assert.Equal(1, GameManager.m_level);
        SwingAtAKnight(player, knight);
        Assert.Equal(2, GameManager.m_level);
        Assert.Equal("EXP +1", Manager.expText.text);
        Assert.True(GameManager.totalAttackPoint > attack);
        Assert.True(GameManager.HPMax > hp);
        // enemyAttackPoint1[0] is 15 + 2 * m_level: 17 at level 1, 19 at level 2; enemyHPMax1 runs
        // from 100 to 575.
        Assert.True(GameManager.enemyAttackPoint1[0] > enemyAttack);
        Assert.True(GameManager.enemyHPMax1[19] > GameManager.enemyHPMax1[0]);

        // Level 2 needs 200 more, two a hit.
        for (int i = 0; i < 99; i++) SwingAtAKnight(player, knight);
        Assert.Equal(2, GameManager.m_level);
        // 198 experience plus this hit's 2 reaches the 200 that level 2 needs.
        SwingAtAKnight(player, knight);
        Assert.Equal(3, GameManager.m_level);
        Assert.Empty(Host.Errors);
    }
}
