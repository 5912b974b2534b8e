/*
 * Runs the title menu. On start it reveals each bestiary pair whose kill key exists in
 * PlayerPrefs, and each frame it writes the four menu labels in English or Japanese. Its public
 * handlers start a new game, continue, quit or toggle the language. modeSelect and language are
 * static, so values set here outlive the switch to the Main scene, which NewGame and Continue
 * schedule 5 seconds after the click.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Mode : MonoBehaviour
{
    // ボタン一つ目
    public Button button1;
    
    // ボタンを押した時のサウンド
    public AudioClip buttonSound;
    
    // チェックマーク
    public GameObject checkMark;
    
    // AudioSourceの情報を保持する変数
    AudioSource audioSource;
    
    // 決定押した時に1回のみスクリプト実行
    bool buttonOnce;
   
    /// <summary>
    /// 0 for a fresh start and 1 for resuming; only NewGame and Continue set it here.
    /// </summary>
    public static int modeSelect;
    
    public static bool language = true;
   
    // テキスト
    public Text[] gameInfo;

    // 図鑑
    public GameObject[] angel1;
    public GameObject[] angel2;
    public GameObject[] anubis;
    public GameObject[] draugr;
    public GameObject[] golem;
    public GameObject[] snake;
    public GameObject[] satyr;
    public GameObject[] magic;
    public GameObject[] arch;
    public GameObject[] priest;

    /// <summary>
    /// Each bestiary array needs at least two entries, since a saved kill key activates indices 0
    /// and 1; entries without a key stay as the scene left them.
    /// </summary>
    void Start()
    {
        // AudioSourceの情報を取得してセットする
        audioSource = GetComponent<AudioSource>();
        
        // ボタンを選択させる
        button1.Select();

        // PlayerPrefsが存在
        if (PlayerPrefs.HasKey("Angel1Kill"))
        {
            // 入手数表示
            angel1[0].SetActive(true);
            angel1[1].SetActive(true);
        }

        // angel2
        if (PlayerPrefs.HasKey("Angel2Kill"))
        {
            angel2[0].SetActive(true);
            angel2[1].SetActive(true);
        }

        // draugr
        if (PlayerPrefs.HasKey("DraugrKill"))
        {
            draugr[0].SetActive(true);
            draugr[1].SetActive(true);
        }

        // anubis
        if (PlayerPrefs.HasKey("AnubisKill"))
        {
            anubis[0].SetActive(true);
            anubis[1].SetActive(true);
        }

        // golem
        if (PlayerPrefs.HasKey("GolemKill"))
        {
            golem[0].SetActive(true);
            golem[1].SetActive(true);
        }

        // snake
        if (PlayerPrefs.HasKey("SnakeKill"))
        {
            snake[0].SetActive(true);
            snake[1].SetActive(true);
        }

        // satyr
        if (PlayerPrefs.HasKey("SatyrKill"))
        {
            satyr[0].SetActive(true);
            satyr[1].SetActive(true);
        }

        // magic
        if (PlayerPrefs.HasKey("MagicGodKill"))
        {
            magic[0].SetActive(true);
            magic[1].SetActive(true);
        }

        // arch
        if (PlayerPrefs.HasKey("ArchKill"))
        {
            arch[0].SetActive(true);
            arch[1].SetActive(true);
        }
        
        // priest
        if (PlayerPrefs.HasKey("PriestKill"))
        {
            priest[0].SetActive(true);
            priest[1].SetActive(true);
        }
    }

    /// <summary>
    /// Labels are rewritten every frame, so a language toggle shows on the next frame; gameInfo
    /// needs at least four entries.
    /// </summary>
    void Update()
    {
        //　英語
        if (language == true)
        {
            // 新しく遊ぶ
            gameInfo[0].GetComponent<Text>().text = "New Game";

            // 続きから遊ぶ
            gameInfo[1].GetComponent<Text>().text = "Continue";
	        
            // 言語
	        gameInfo[2].GetComponent<Text>().text = "Language";
	        
            // 終了
	        gameInfo[3].GetComponent<Text>().text = "Quit";
        }

        // 　日本語
        if (language == false)
        {
            // 新しく遊ぶ
            gameInfo[0].GetComponent<Text>().text = "新しく遊ぶ";
            // 続きから遊ぶ
            gameInfo[1].GetComponent<Text>().text = "続きから遊ぶ";
           
            // 言語
	        gameInfo[2].GetComponent<Text>().text = "言語";
	        
            // 終了
            gameInfo[3].GetComponent<Text>().text = "終了";
        }
    }
   
    /// <summary>
    /// DeleteAll also erases the kill keys that Start reads, so Start no longer finds them the next
    /// time this menu loads.
    /// </summary>
    public void NewGame()
    {
        modeSelect = 0;

        // 残っているPlayerPrefsを削除
        PlayerPrefs.DeleteAll();

        // クリック音
        audioSource.PlayOneShot(buttonSound);

        // 5f後にNextメソッド実行
        Invoke("Next", 5f);
    }

    public void Continue()
    {
        // 中断地点から
        if (PlayerPrefs.HasKey("Attack"))
        {
            // Resuming depends only on whether an Attack key was saved; its value is not read.
            modeSelect = 1;

        }
        else
        {
            // 初期から
            modeSelect = 0;
        }

        // クリック音
        audioSource.PlayOneShot(buttonSound);

        // 5f後にNextメソッド実行
        Invoke("Next", 5f);
    }

    /// <summary>
    /// Application.Quit has no effect inside the Unity editor.
    /// </summary>
    public void EndGame()
    {
        // 決定音
        audioSource.PlayOneShot(buttonSound);
        
        // ゲーム終了
        Application.Quit();
    }

    void ButtonDelay()
    {
        // スクリプトが動く
        buttonOnce = false;
    }

    public void Language()
    {
        // 日　-> 英
        if (language == false)
        {
            // The two blocks run one after the other, so buttonOnce is what stops the second from
            // reverting the first. From Japanese, the first block sets language and buttonOnce to
            // true; the second then sees language true but buttonOnce true and skips. ButtonDelay
            // clears the flag after 0.6 seconds, so further clicks in that window are ignored.
            if (buttonOnce == false)
            {
                // 決定サウンド
                audioSource.PlayOneShot(buttonSound);

                buttonOnce = true;
                
                // 言語判定して更新を止める
                language = true;
                
                // 0.6秒後ボタンが動く
                Invoke("ButtonDelay", 0.6f);
            }
        }
         // 英 -> 日 
        if (language == true)
        {
            if (buttonOnce == false)
            {
                // 決定サウンド
                audioSource.PlayOneShot(buttonSound);

                buttonOnce = true;
               
                // 言語判定して更新を止める
                language = false;
               
                 // 0.6秒後ボタンが動く
                Invoke("ButtonDelay", 0.6f);
            }
        }
    }
    
    // 次を見だす
    void Next()
    {
         // メインに移動
         SceneManager.LoadScene("Main");
    }
}
