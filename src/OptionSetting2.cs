/*
 * Its public handlers each play the button sound and then set a fullscreen resolution (No1 to
 * No17), set a quality level (No18 to No23) or return to the Title scene (No24). Language toggles
 * a static flag, which Update reads each frame to label gameInfo[0] in English or Japanese. A
 * 0.6-second lock guards the toggle against repeat clicks.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class OptionSetting2 : MonoBehaviour
{
    // ボタンを押した時のサウンド
    public AudioClip buttonSound;
    
    // ボタン一つ目
    public Button startButton;
    
    // AudioSourceの情報を保持する変数
    AudioSource audioSource;

    // 決定押した時に1回のみスクリプト実行
    bool buttonOnce;
   
    /// <summary>
    /// Static and true by default, so the choice is shared by every instance and kept across scene
    /// loads; it is a separate field from Mode.language.
    /// </summary>
    public static bool language = true;
   
    // テキスト
    public TextMeshProUGUI[] gameInfo;
   
    /// <summary>
    /// Selecting startButton at start makes it the current selection for keyboard or gamepad
    /// navigation.
    /// </summary>
    void Start()
    {
        // AudioSourceの情報を取得してセットする
        audioSource = GetComponent<AudioSource>();
        
        // ボタンを選択させる
        startButton.Select();
    }

    /// <summary>
    /// Only gameInfo[0] is written, every frame, so a toggle shows on the next frame.
    /// </summary>
    void Update()
    {
        //　英語
        if (language == true)
        {
            // 言語
            gameInfo[0].GetComponent<TextMeshProUGUI>().text = "LANGUAGE";
        }

        // 　日本語
        if (language == false)
        {
            // 言語
            gameInfo[0].GetComponent<TextMeshProUGUI>().text = "言語";
        }
    }
    
    // 0.6秒したらスクリプト動きだす
    void ButtonDelay()
    {
        // Reopens Language to clicks; Language schedules this 0.6 seconds after each toggle.
        buttonOnce = false;
    }

    // 解像度の変更
    public void No1()
    {
        // ボタンサウンド
        audioSource.PlayOneShot(buttonSound);

        // チェンジ
        Screen.SetResolution(3840, 2160, true);
    }

    /// <summary>
    /// Every resolution handler passes true for fullscreen, so picking any size also switches to
    /// fullscreen; No1 to No17 run from 3840x2160 down to 640x480.
    /// </summary>
    public void No2()
    {
        audioSource.PlayOneShot(buttonSound);

        Screen.SetResolution(1920, 1080, true);
    }

    public void No3()
    {
        audioSource.PlayOneShot(buttonSound);

        Screen.SetResolution(1680, 1050, true);
    }

    public void No4()
    {
        audioSource.PlayOneShot(buttonSound);

        Screen.SetResolution(1600, 1024, true);
    }

    public void No5()
    {
        audioSource.PlayOneShot(buttonSound);

        Screen.SetResolution(1600, 900, true);
    }

    public void No6()
    {
        audioSource.PlayOneShot(buttonSound);

        Screen.SetResolution(1366, 768, true);
    }

    public void No7()
    {
        audioSource.PlayOneShot(buttonSound);

        Screen.SetResolution(1360, 768, true);
    }

    public void No8()
    {
        audioSource.PlayOneShot(buttonSound);

        Screen.SetResolution(1280, 1024, true);
    }

    public void No9()
    {
        audioSource.PlayOneShot(buttonSound);

        Screen.SetResolution(1280, 960, true);
    }

    public void No10()
    {
        audioSource.PlayOneShot(buttonSound);

        Screen.SetResolution(1280, 800, true);
    }

    public void No11()
    {
        audioSource.PlayOneShot(buttonSound);

        Screen.SetResolution(1280, 720, true);
    }

    public void No12()
    {
        audioSource.PlayOneShot(buttonSound);

        Screen.SetResolution(1176, 664, true);
    }

    public void No13()
    {
        audioSource.PlayOneShot(buttonSound);

        Screen.SetResolution(1152, 864, true);
    }

    public void No14()
    {
        audioSource.PlayOneShot(buttonSound);

        Screen.SetResolution(1024, 768, true);
    }

    public void No15()
    {
        audioSource.PlayOneShot(buttonSound);

        Screen.SetResolution(800, 600, true);
    }

    public void No16()
    {
        audioSource.PlayOneShot(buttonSound);

        Screen.SetResolution(720, 576, true);
    }

    public void No17()
    {
        audioSource.PlayOneShot(buttonSound);

        Screen.SetResolution(640, 480, true);
    }


    // 画質の変更
    public void No18()
    {
        // SetQualityLevel takes an index into the project's quality levels, so No18 picks index 5
        // and each following handler one lower, down to 0 in No23. Passing true also applies
        // changes that can cause a hitch, such as anti-aliasing.
        audioSource.PlayOneShot(buttonSound);

        // チェンジ
        QualitySettings.SetQualityLevel(5, true);
    }

    public void No19()
    {
        audioSource.PlayOneShot(buttonSound);

        // チェンジ
        QualitySettings.SetQualityLevel(4, true);
    }

    public void No20()
    {
        audioSource.PlayOneShot(buttonSound);

        // チェンジ
        QualitySettings.SetQualityLevel(3, true);
    }

    public void No21()
    {
        audioSource.PlayOneShot(buttonSound);

        // チェンジ
        QualitySettings.SetQualityLevel(2, true);
    }

    public void No22()
    {
        audioSource.PlayOneShot(buttonSound);

        // チェンジ
        QualitySettings.SetQualityLevel(1, true);
    }

    public void No23()
    {
        audioSource.PlayOneShot(buttonSound);

        // チェンジ
        QualitySettings.SetQualityLevel(0, true);
    }
    
    public void No24()
    {
        // Title is loaded at once, in the same call that starts the sound.
        audioSource.PlayOneShot(buttonSound);

        //　タイトル戻る
        SceneManager.LoadScene("Title");
    }
   
    public void Language()
    {
        // 日　-> 英
        if (language == false)
        {
            // Same two-block toggle as in Mode: buttonOnce, set in the first block, stops the
            // second from flipping language straight back. For example, false becomes true and
            // stays true until a click after the 0.6-second lock.
            if (buttonOnce == false)
            {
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
                audioSource.PlayOneShot(buttonSound);

                buttonOnce = true;
               
                // 言語判定して更新を止める
                language = false;
               
                 // 0.6秒後ボタンが動く
                Invoke("ButtonDelay", 0.6f);
            }
        }
    }
}
