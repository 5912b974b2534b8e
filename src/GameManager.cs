using UnityEngine;
using TMPro;

/// <summary>
/// The game's hub on the scene object "GameManager": the player's level, experience and stats,
/// the enemy tables that follow the level, potions, the home areas, the bounty target, kill data,
/// items, and the save in PlayerPrefs.
/// </summary>
public class GameManager : MonoBehaviour
{
    // プレイヤーのレベルとステータス
    public static int m_level;
    public static float currentAttackPoint;
    public static float currentDefensePoint;
    public static float currentMagicAttackPoint;
    public static float totalAttackPoint;
    public static float staminaMax;
    public static float HPMax;

    /// <summary>
    /// Lowest enemy level (index into the tables) that spawners roll, rising with m_level.
    /// </summary>
    public static int enemy1Limit;
    public static int enemy2Limit;
    public static int enemy3Limit;
    public static int enemy4Limit;

    /// <summary>
    /// Enemy tables, one per type (1 BossGobbler, 2 KnightEnemy, 3 KnightEnemy2, 4 BossKnight,
    /// 5 BossEnemy, 6 BossEnemy2, 7 BigBoss), indexed by the enemy's level 0..19.
    /// </summary>
    public static float[] enemyHPMax1, enemyHPMax2, enemyHPMax3, enemyHPMax4, enemyHPMax5, enemyHPMax6, enemyHPMax7;
    public static float[] enemyAttackPoint1, enemyAttackPoint2, enemyAttackPoint3, enemyAttackPoint4, enemyAttackPoint5, enemyAttackPoint6, enemyAttackPoint7;
    public static float[] enemyDefensePoint1, enemyDefensePoint2, enemyDefensePoint3, enemyDefensePoint4, enemyDefensePoint5, enemyDefensePoint6, enemyDefensePoint7;

    const int EnemyLevels = 20;
    const int PotionMax = 3;

    // 経験値
    float exp;
    float swordAttack;
    int potion = PotionMax;
    int defeatedTargets;
    int questCount;
    int[] enemyData = new int[7];
    bool[] icons = new bool[60];

    public TextMeshProUGUI expText;
    public GameObject terminalPanel;
    public GameObject shopPanel;
    /// <summary>Creature1..Creature3, freed from the cages.</summary>
    public GameObject[] creatures;

    GameObject player;
    bool gameStart;
    bool inField = true;
    bool targeting;
    int targetNumber = -1;
    int swordHits;

    bool clearOK;
    bool endingOK;
    bool inFloat;
    bool inEffect;
    bool attackPlus;

    /// <summary>
    /// Progress is set up before any Start, so every script reads the stats of this game.
    /// </summary>
    void Awake()
    {
        if (Title.modeSelect == 1 || Mode.modeSelect == 1)
        {
            Load();
        }
        else
        {
            m_level = 1;
            LevelStats();
        }
    }

    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        gameStart = true;
    }

    /// <summary>
    /// The player's stats, the enemy level limits and the enemy tables follow m_level.
    /// </summary>
    void LevelStats()
    {
        currentAttackPoint = 20 + m_level * 10;
        currentDefensePoint = 5 + m_level * 5;
        currentMagicAttackPoint = 15 + m_level * 5;
        HPMax = 80 + m_level * 20;
        staminaMax = 90 + m_level * 10;
        totalAttackPoint = currentAttackPoint + swordAttack;

        enemy1Limit = Mathf.Min(m_level / 5, 4);
        enemy2Limit = enemy1Limit;
        enemy3Limit = enemy1Limit;
        enemy4Limit = enemy1Limit;

        enemyHPMax1 = Table(100, 25, 0);
        enemyHPMax2 = Table(120, 30, 0);
        enemyHPMax3 = Table(140, 35, 0);
        enemyHPMax4 = Table(300, 60, 0);
        enemyHPMax5 = Table(200, 40, 0);
        enemyHPMax6 = Table(250, 50, 0);
        enemyHPMax7 = Table(500, 100, 0);
        enemyAttackPoint1 = Table(15, 3, 2);
        enemyAttackPoint2 = Table(18, 3, 2);
        enemyAttackPoint3 = Table(20, 3, 2);
        enemyAttackPoint4 = Table(30, 4, 3);
        enemyAttackPoint5 = Table(25, 4, 3);
        enemyAttackPoint6 = Table(28, 4, 3);
        enemyAttackPoint7 = Table(40, 5, 4);
        enemyDefensePoint1 = Table(2, 1, 1);
        enemyDefensePoint2 = Table(4, 1, 1);
        enemyDefensePoint3 = Table(5, 1, 1);
        enemyDefensePoint4 = Table(8, 2, 2);
        enemyDefensePoint5 = Table(6, 1, 2);
        enemyDefensePoint6 = Table(7, 1, 2);
        enemyDefensePoint7 = Table(10, 2, 3);
    }

    /// <summary>
    /// One table: the base value, plus perIndex for each enemy level and perLevel for each
    /// player level.
    /// </summary>
    static float[] Table(float baseValue, float perIndex, float perLevel)
    {
        float[] table = new float[EnemyLevels];
        for (int i = 0; i < EnemyLevels; i++)
        {
            table[i] = baseValue + perIndex * i + perLevel * m_level;
        }
        return table;
    }

    public bool GameStart()
    {
        return gameStart;
    }

    /// <summary>
    /// The game is over once the player's health has reached 0.
    /// </summary>
    public bool GameOverOK()
    {
        return player != null && player.GetComponent<SimplePlayerHealth>().PHealth() <= 0;
    }

    public bool ClearOK()
    {
        return clearOK;
    }

    public bool EndingOK()
    {
        return endingOK;
    }

    public bool InFloat()
    {
        return inFloat;
    }

    public bool InEffect()
    {
        return inEffect;
    }

    public bool AttackPlus()
    {
        return attackPlus;
    }

    /// <summary>
    /// Experience to the next level is m_level * 100; each level raises the stats.
    /// </summary>
    public void AddExp(float amount)
    {
        exp += amount;
        while (exp >= m_level * 100)
        {
            exp -= m_level * 100;
            m_level++;
            LevelStats();
        }
    }

    public void GetExpText(float amount)
    {
        expText.text = "EXP +" + amount.ToString("f0");
    }

    public void Save()
    {
        PlayerPrefs.SetInt("Level", m_level);
        PlayerPrefs.SetFloat("Exp", exp);
        PlayerPrefs.SetFloat("Attack", currentAttackPoint);
        PlayerPrefs.SetFloat("Defense", currentDefensePoint);
        PlayerPrefs.SetFloat("Magic", currentMagicAttackPoint);
        PlayerPrefs.SetFloat("HPMax", HPMax);
        PlayerPrefs.SetFloat("StaminaMax", staminaMax);
        PlayerPrefs.SetFloat("Sword", swordAttack);
        PlayerPrefs.SetInt("Potion", potion);
        PlayerPrefs.SetInt("DefeatedTarget", defeatedTargets);
        PlayerPrefs.SetInt("Quest", questCount);
        for (int i = 0; i < enemyData.Length; i++)
        {
            PlayerPrefs.SetInt("Enemy" + (i + 1) + "Data", enemyData[i]);
        }
        for (int i = 0; i < icons.Length; i++)
        {
            PlayerPrefs.SetInt("Icon" + i, icons[i] ? 1 : 0);
        }
        PlayerPrefs.Save();
    }

    void Load()
    {
        m_level = PlayerPrefs.GetInt("Level", 1);
        LevelStats();
        exp = PlayerPrefs.GetFloat("Exp");
        currentAttackPoint = PlayerPrefs.GetFloat("Attack", currentAttackPoint);
        currentDefensePoint = PlayerPrefs.GetFloat("Defense", currentDefensePoint);
        currentMagicAttackPoint = PlayerPrefs.GetFloat("Magic", currentMagicAttackPoint);
        HPMax = PlayerPrefs.GetFloat("HPMax", HPMax);
        staminaMax = PlayerPrefs.GetFloat("StaminaMax", staminaMax);
        swordAttack = PlayerPrefs.GetFloat("Sword");
        totalAttackPoint = currentAttackPoint + swordAttack;
        potion = PlayerPrefs.GetInt("Potion", PotionMax);
        defeatedTargets = PlayerPrefs.GetInt("DefeatedTarget");
        questCount = PlayerPrefs.GetInt("Quest");
        for (int i = 0; i < enemyData.Length; i++)
        {
            enemyData[i] = PlayerPrefs.GetInt("Enemy" + (i + 1) + "Data");
        }
        for (int i = 0; i < icons.Length; i++)
        {
            icons[i] = PlayerPrefs.GetInt("Icon" + i) == 1;
        }
    }

    // ホーム1: 中にいる間はフィールド外
    public void EnviroIn()
    {
        inField = false;
    }

    public void EnviroOut()
    {
        inField = true;
    }

    public bool InField()
    {
        return inField;
    }

    // ホーム2: ポーション補充
    public void FullPotion()
    {
        potion = PotionMax;
    }

    public int PotionNum()
    {
        return potion;
    }

    public void UsePotionA()
    {
        if (potion > 0)
        {
            potion--;
        }
    }

    /// <summary>
    /// A potion refills the player's health.
    /// </summary>
    public void HealPotion()
    {
        player.GetComponent<SimplePlayerHealth>().HPPlus(HPMax);
    }

    // ホーム3: 討伐対象
    /// <summary>
    /// Picks a bounty target type 0..6 (BossGobbler up to BigBoss), turns targeting on and marks
    /// the level label of every enemy of that type red.
    /// </summary>
    public void ShowTheTarget()
    {
        targetNumber = Random.Range(0, 7);
        targeting = true;
        foreach (EnemyAI.EnemyHealth enemy in FindObjectsOfType<EnemyAI.EnemyHealth>())
        {
            enemy.TextColorWhite();
            enemy.GetEnemyNumber(targetNumber);
            enemy.TextColorRed();
        }
    }

    public bool TargetingState()
    {
        return targeting;
    }

    /// <summary>
    /// The target type, or -1 while no target is set.
    /// </summary>
    public int TargetNumberA()
    {
        return targetNumber;
    }

    public void TargetOff()
    {
        targeting = false;
        targetNumber = -1;
    }

    public void DefeatedTarget()
    {
        defeatedTargets++;
    }

    public void QuestSuccess()
    {
        questCount++;
    }

    public void Enemy1DataIn(int n)
    {
        enemyData[0] += n;
    }

    public void Enemy2DataIn(int n)
    {
        enemyData[1] += n;
    }

    public void Enemy3DataIn(int n)
    {
        enemyData[2] += n;
    }

    public void Enemy4DataIn(int n)
    {
        enemyData[3] += n;
    }

    public void Enemy5DataIn(int n)
    {
        enemyData[4] += n;
    }

    public void Enemy6DataIn(int n)
    {
        enemyData[5] += n;
    }

    public void Enemy7DataIn(int n)
    {
        enemyData[6] += n;
    }

    /// <summary>
    /// The chest's sword replaces the held one: tier * 5 * magnitude attack on top of the
    /// player's own.
    /// </summary>
    public void GetSword(int tier, float magnitude)
    {
        swordAttack = tier * 5 * magnitude;
        totalAttackPoint = currentAttackPoint + swordAttack;
    }

    public void GetIcon(int number)
    {
        icons[number] = true;
    }

    /// <summary>
    /// The freed creature appears beside the player.
    /// </summary>
    public void GetCreature(int number)
    {
        Instantiate(creatures[number], player.transform.position + player.transform.right * 2, player.transform.rotation);
    }

    public void SwordAttackOK()
    {
        swordHits++;
    }

    public void TerminalBegin()
    {
        terminalPanel.SetActive(true);
    }

    public void TerminalStop()
    {
        terminalPanel.SetActive(false);
    }

    public void ShopOpen()
    {
        shopPanel.SetActive(true);
    }
}
