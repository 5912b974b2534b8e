/*
 * Runs a two-card draw that raises random sword stats. Card stats live in a dictionary keyed 0 to
 * cardCount+3, and SwordLevelUp adds one key per call. A gamepad button redraws one card's sprite,
 * and three seconds later a random 1 to 6 is added to one random stat on both shown cards and the
 * result text appears. FirstSetCard redraws both cards and hides the text, and SelectedStatus,
 * ResultStatus and SelectedCard let other scripts read the last outcome.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SwordStats
{
    // プロパティ
    public float Normal { get; set; }
    public float Fire { get; set; }
    public float Electric { get; set; }
    public float Poison { get; set; }

    // コンストラクタ
    public SwordStats(float normal, float fire, float electric, float poison)
    {
        Normal = normal;
        Fire = fire;
        Electric = electric;
        Poison = poison;
    }

    public override string ToString()
    {
        return $"Attack: {Normal}, Defense: {Fire}, Stamina: {Electric}, AttackRange: {Poison}";
    }
}


public class SwordSystem : MonoBehaviour
{
    private int cardCount;
    /// <summary>
    /// The keys are whole numbers stored as float, and lookups convert the int card index, so index
    /// 2 finds key 2.0.
    /// </summary>
    private Dictionary<float, SwordStats> cardStats;

    private int selectedNumber1;
    private int selectedNumber2;
    private AudioSource audioSource;

    private bool cardOnce;
    int gemNumber;

    GameObject gameManager;
    GameManager manager;

    int selectedStatus;
    float resultStatus;

    bool selectCard;

    int[] selectedCards = new int[2];
    public Sprite[] cardData;

    public Image card1;
    public Image card2;
    public AudioClip cardSelectSound;

    public GameObject gemText;
    public GameObject resultText;
    public AudioClip resultSound;

    void Start()
    {

        resultText.SetActive(false);
        gameManager = GameObject.Find("GameManager");
        manager = gameManager.GetComponent<GameManager>();

        audioSource = GetComponent<AudioSource>();
        InitializeCardStats();

        FirstSetCard();
    }

    public int SelectedStatus()
    {
        return selectedStatus;
    }
    
    public float ResultStatus()
    {
        return resultStatus;
    }
    
    void Update()
    {

        // Button 0 redraws card 1 and button 1 redraws card 2. cardOnce blocks any further press
        // for one second, including the other button in the same frame.
        if (Input.GetKeyDown(KeyCode.Joystick1Button0) &&!cardOnce)
        {
            cardOnce = true;
            selectCard = true;
            audioSource.PlayOneShot(cardSelectSound);
            SelectedCard1();
            Invoke("CardDelay",1.0f);
        }
        if (Input.GetKeyDown(KeyCode.Joystick1Button1)&&!cardOnce)
        {
            cardOnce = true;
            selectCard = true;
            audioSource.PlayOneShot(cardSelectSound);
            SelectedCard2();
            Invoke("CardDelay",1.0f);
        }
    }
    private void CardDelay()
    {
        cardOnce = false;
    }

    void InitializeCardStats()
    {
        cardStats = new Dictionary<float, SwordStats>();
        // Int Random.Range excludes its upper bound, so Normal, Fire and Electric start at 1 to
        // 10, while Poison starts at 0.5 to 2.
        for (int i = 0; i < cardCount + 4; i++)
        {
            cardStats[i] = new SwordStats(Random.Range(1, 11), Random.Range(1, 11), Random.Range(1, 11),
            Random.Range(0.5f, 2f));
        }
    }

    public void SwordLevelUp()
    {
        cardCount += 1;
        // Because cardCount is raised first, the first call adds key 4 and the next adds key 5,
        // keeping the keys contiguous with the range the draws use.
        cardStats[cardCount + 3] = new SwordStats(Random.Range(1, 11), Random.Range(1, 11), Random.Range(1, 11),
        Random.Range(0.5f, 2f));
    }

    public bool SelectedCard()
    {
        return selectCard;
    }

    void SelectedCard1() 
    {
        // The draw covers 0 to cardCount+3, so cardData needs at least cardCount+4 sprites.
        selectedNumber1 = Random.Range(0, cardCount + 4);

        selectedCards[0] = selectedNumber1;
        card1.sprite = cardData[selectedNumber1];

        // The stat change lands after three seconds but the input lock clears after one, so
        // several quick presses can queue several changes.
        Invoke("ChangeStatsWithCardCombination", 3.0f);
    }
    void SelectedCard2()
    {
        selectedNumber2 = Random.Range(0, cardCount + 4);

        selectedCards[1] = selectedNumber2;
        card2.sprite = cardData[selectedNumber2];
        Invoke("ChangeStatsWithCardCombination", 3.0f);
    }
    public void FirstSetCard()
    {
        selectCard = false;
        selectedNumber1 = Random.Range(0, cardCount + 4);
        selectedNumber2 = Random.Range(0, cardCount + 4);
        selectedCards[0] = selectedNumber1;
        selectedCards[1] = selectedNumber2;
        card1.sprite = cardData[selectedNumber1];
        card2.sprite = cardData[selectedNumber2];
        resultText.SetActive(false);
    }

    void ChangeStatsWithCardCombination()
    {
        // GetRandomStat also records the chosen index in selectedStatus.
        string statAffected = GetRandomStat();
        float increaseAmount = Random.Range(1.0f,6.0f);
        resultStatus =increaseAmount;
        Debug.Log($"結果: {statAffected} が {increaseAmount} 上昇しました.");
        // The f1 format rounds to one decimal, so 3.46 shows as "Fire +3.5" while resultStatus
        // keeps 3.46.
        resultText.GetComponent<TextMeshProUGUI>().text =  statAffected+" +"+increaseAmount.ToString("f1");
        resultText.SetActive(true);
        audioSource.PlayOneShot(resultSound);

        switch (selectedStatus)
        {
            case 0:
                break;
            case 1:
                break;
            case 2:
                break;
            case 3:
                break;
        }

      // If both cards show the same index, that card receives the increase twice.
      foreach (int number in selectedCards)
        {
            float key = number; // 辞書のキーを適切に設定
            switch (statAffected)
            {
                case "Normal":
                    cardStats[key].Normal += increaseAmount;
                    break;
                case "Fire":
                    cardStats[key].Fire += increaseAmount;
                    break;
                case "Electric":
                    cardStats[key].Electric += increaseAmount;
                    break;
                case "Poison":
                    cardStats[key].Poison += increaseAmount;
                    break;
            }
        }

        // 結果の確認
        Debug.Log("変更後のステータス:");
        foreach (int number in selectedCards)
        {
        }
        
    }
    string GetRandomStat()
    {
        string[] stats = { "Normal", "Fire", "Electric", "Poison" };
        // The index follows the array order, from 0 for Normal to 3 for Poison.
        selectedStatus = Random.Range(0, stats.Length);
        return stats[selectedStatus]; // ランダムにステータスを選択
    }
}
