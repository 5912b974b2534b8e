/*
 * Alternative title menu with an English and Japanese toggle. Update writes the four labels in the
 * chosen language every frame, and NEW GAME clears PlayerPrefs before loading Main. Continuing
 * sets Title.modeSelect from whether an "Attack" key is saved, and scene loads and quitting wait
 * three seconds after the click sound.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Title1 : MonoBehaviour
{
    public AudioClip button;
    public Button startButton;

    public GameObject camera1;
    public GameObject camera2;

    public Text[] gameInfo;
    Animator anim;
    AudioSource audioSource;
    /// <summary>
    /// It is static, so the chosen language holds across scenes and instances.
    /// </summary>
    public static bool language;
    bool buttonOnce;
    void Start()
    {
        startButton.Select();
        audioSource = GetComponent<AudioSource>();
    }

    void GameStart()
    {
        SceneManager.LoadScene("Main");
    }

    void End()
    {
        Application.Quit();
    }

    public void GameBegin()
    {
        audioSource.PlayOneShot(button);
        PlayerPrefs.DeleteAll();
        Invoke("GameStart",3);
    }

    public void ContinueBegin()
    {
        // Without an "Attack" key this gives 0, so continuing without a save starts a new game.
        Title.modeSelect = PlayerPrefs.HasKey("Attack") ? 1 : 0;
        audioSource.PlayOneShot(button);
        Invoke("GameStart",3);
    }

    public void GameEnd()
    {
        audioSource.PlayOneShot(button);
        Invoke("End",3);
    }
    public void ToOption()
    {
        // The first branch sets buttonOnce, so the second is skipped in the same call and each
        // press flips the language only once. The 0.6 second lock covers repeated presses.
        if(!language&&!buttonOnce)
        {
           audioSource.PlayOneShot(button);
           buttonOnce =true;
           language = true;
           Invoke("ButtonDelay",0.6f);
        }
        if(language&&!buttonOnce)
        {
            audioSource.PlayOneShot(button);
            buttonOnce =true;
            language = false;
            Invoke("ButtonDelay",0.6f);
         }
    }

    public void ScreenSetting()
    {
        audioSource.PlayOneShot(button);
        SceneManager.LoadScene("Options");
    }

    void ButtonDelay()
    {
        buttonOnce = false;
    }

    void Update()
    {
       // gameInfo needs at least four entries.
       if(!language)
        {
            gameInfo[0].GetComponent<Text>().text ="NEW GAME";
            gameInfo[1].GetComponent<Text>().text ="CONTINUE";
            gameInfo[2].GetComponent<Text>().text ="LANGUAGE";
            gameInfo[3].GetComponent<Text>().text="QUIT";
        }

        if(language)
        {
            gameInfo[0].GetComponent<Text>().text ="新しく遊ぶ";
            gameInfo[1].GetComponent<Text>().text ="続きから遊ぶ";
            gameInfo[2].GetComponent<Text>().text ="言語";
            gameInfo[3].GetComponent<Text>().text="終了";
        }
    }
}
