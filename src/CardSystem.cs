/*
 * Runs a two-card draw. Pressing 1 or 2 redraws that card from 22 sprites, and three seconds later
 * a random stat rises by 1 to 6 on both shown cards, with text and a sound. Each card index gets
 * random base stats at Start. A one-second lock blocks further presses. SelectedCard,
 * SelectedStatus and ResultStatus expose the pick flag, the stat index and the amount to other
 * scripts.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CardSystem : MonoBehaviour
{
    private const int cardCount = 22;
    /// <summary>
    /// Keyed by the card index converted to float, so lookups must cast the int index the same way;
    /// keys 0 to 21 are filled by InitializeCardStats.
    /// </summary>
    private Dictionary<float, CardStats> cardStats;
    private int selectedNumber1;
    private int selectedNumber2;

    // ソースはアタッチしたオブジェクトに
    AudioSource audioSource;

    bool cardOnce = false;

    public Sprite[] cardData;
    public Image card1;
    public Image card2;

    public AudioClip cardSelectSound;

    public GameObject gemText;

    public GameObject resultText;
    public AudioClip resultSound;
    int gemNumber;

    GameObject gameManager;
    GameManager manager;

    /// <summary>
    /// Slot 0 holds the index shown on card1 and slot 1 the index on card2; the stat bonus is
    /// applied to both slots.
    /// </summary>
    private int[] selectedCards = new int[2];

    int selectedStatus;
    float resultStatus;
    bool selectCard;

    void Start()
    {
        resultText.SetActive(false);
        gameManager = GameObject.Find("GameManager");
        manager = gameManager.GetComponent<GameManager>();
        // ソースコンポーネントを取得
        this.audioSource = GetComponent<AudioSource>();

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
        // cardOnce locks both keys until CardDelay clears it a second later, so pressing both keys
        // in the same frame draws only card 1.
        if (Input.GetKeyDown(KeyCode.Alpha1) && (cardOnce==false))
        {
            cardOnce = true;
            selectCard = true;
            this.audioSource.PlayOneShot(cardSelectSound);
            SelectedCard1();
            gemText.GetComponent<TextMeshProUGUI>().text = gemNumber.ToString();
            Invoke("CardDelay", 1);
        }
        if (Input.GetKeyDown(KeyCode.Alpha2) && (cardOnce==false))
        {
            cardOnce = true;
            selectCard = true;
            this.audioSource.PlayOneShot(cardSelectSound);
            SelectedCard2();
            gemText.GetComponent<TextMeshProUGUI>().text = gemNumber.ToString();
            Invoke("CardDelay", 1);
        }
    }

    void CardDelay()
    {
        cardOnce = false;
    }

    void InitializeCardStats()
    {
        cardStats = new Dictionary<float, CardStats>();
        for (int i = 0; i < cardCount; i++)
        {
            // Integer Random.Range excludes its upper bound, so attack, defense and stamina start
            // at 1 to 10, while the float range gives an attack range from 0.5 to 2.
            cardStats[i] = new CardStats(Random.Range(1, 11), Random.Range(1, 11), Random.Range(1, 11), 
            Random.Range(0.5f, 2f));
        }
    }

    public bool SelectedCard()
    {
        return selectCard;
    }

    void SelectedCard1()
    {
        selectedNumber1 = Random.Range(0, cardCount);
        selectedCards[0] = selectedNumber1;
        card1.sprite = cardData[selectedNumber1];

        // The bonus lands three seconds after the draw but input unlocks after one, so a press in
        // between schedules another bonus.
        Invoke("ChangeStatsWithCardCombination", 3);
    }

    void SelectedCard2()
    {
        selectedNumber2 = Random.Range(0, cardCount);
        selectedCards[1] = selectedNumber2;
        card2.sprite = cardData[selectedNumber2];

        Invoke("ChangeStatsWithCardCombination", 3);
    }

    public void FirstSetCard()
    {
        selectCard = false;

        selectedNumber1 = Random.Range(0, cardCount);
        selectedNumber2 = Random.Range(0, cardCount);

        selectedCards[0] = selectedNumber1;
        selectedCards[1] = selectedNumber2;

        card1.sprite = cardData[selectedNumber1];
        card2.sprite = cardData[selectedNumber2];

        resultText.SetActive(false);
    }

    void ChangeStatsWithCardCombination()
    {
        string selectedStat = GetRandomStat();
        // Float Random.Range includes both ends, so the bonus is any value from 1 to 6, shown to
        // one decimal in the text but added at full precision.
        float cardStat = Random.Range(1f, 6f);

        resultStatus = cardStat;
        Debug.Log($"結果: {selectedStat} が {cardStat} 上昇しました.");
        resultText.GetComponent<TextMeshProUGUI>().text = selectedStat + " +" + cardStat.ToString("f1");
        resultText.SetActive(true);
        this.audioSource.PlayOneShot(resultSound);

        // Both shown cards get the same bonus; if both slots hold the same index, that card gets
        // it twice.
        foreach (var cardNumber in selectedCards)
        {
            float key = cardNumber;

            switch (selectedStat)
            {
                case "Attack":
                    cardStats[key].Attack += cardStat;
                    break;
                case "Defense":
                    cardStats[key].Defense += cardStat;
                    break;
                case "Stamina":
                    cardStats[key].Stamina += cardStat;
                    break;
                case "AttackRange":
                    cardStats[key].AttackRange += cardStat;
                    break;
                default:
                    break;
            }
        }
    
        //ステータス表示(Debug)
        Debug.Log("変更後のステータス:");
        foreach (var cardNumber in selectedCards)
        {
            float cardNmuber = cardNumber;
            Debug.Log($"カード {cardNmuber}: {cardStats[cardNmuber]}");
        }
    }

    string GetRandomStat()
    {
        string[] stats = { "Attack", "Defense", "Stamina", "AttackRange" };
        // Keeps the index (0 Attack, 1 Defense, 2 Stamina, 3 AttackRange) for SelectedStatus
        // before returning the name.
        selectedStatus = Random.Range(0, stats.Length);
        return stats[selectedStatus];
    }
}

/// <summary>
/// Holds one card's four stats, changed in place by CardSystem and printed through ToString in the
/// debug log.
/// </summary>
public class CardStats
{
    public float Attack { get; set; }
    public float Defense { get; set; }
    public float Stamina { get; set; }
    public float AttackRange { get; set; }

    public CardStats(float attack, float defense, float stamina, float attackRange)
    {
        Attack = attack;
        Defense = defense;
        Stamina = stamina;
        AttackRange = attackRange;
    }

    public override string ToString()
    {
        return $"Attack: {Attack}, Defense: {Defense}, Stamina: {Stamina}, AttackRange: {AttackRange}";
    }
}
