/*
 * Drives the title screen: it hides the cursor, focuses the start button, slowly spins this object
 * and plays a sound whenever a listed button becomes selected. Menu actions play a click, and
 * scene loads and quitting wait three seconds before acting. modeSelect tells the Main scene
 * whether to start fresh (0) or continue (1).
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Title : MonoBehaviour
{
    public AudioClip button;
    public Button startButton;

    Animator anim;
    AudioSource audioSource;
    bool language;

    /// <summary>
    /// It is static, so its value survives the load of the Main scene.
    /// </summary>
    public static int modeSelect;

    public GameObject[] buttons;
    int selectedIndex = 0;

    public AudioSource buttonSound;
    bool buttonOnce;

    void Start()
    {
        Cursor.visible = false;
        startButton.Select();
        audioSource = GetComponent<AudioSource>();
        foreach (var buttonObject in buttons)
        {
            // An EventTrigger on Select fires when navigation or a click highlights the button,
            // which gives gamepad movement its sound.
            EventTrigger trigger = buttonObject.AddComponent<EventTrigger>();
            EventTrigger.Entry entry = new EventTrigger.Entry
            {
                eventID = EventTriggerType.Select
            };
            entry.callback.AddListener((data) => { PlayButtonSound(); });
            trigger.triggers.Add(entry);
        }
    }
    void PlayButtonSound()
    {
        if (buttonSound != null) buttonSound.Play();
    }
    void Update()
    {
        Cursor.visible = false;
        transform.Rotate(0, 3.0f * Time.deltaTime, 0);
        if(Input.GetKeyDown(KeyCode.Joystick1Button3)&&!buttonOnce)
        {
            buttonOnce = true;
            audioSource.PlayOneShot(button);
            // Joystick button 3 wipes all saved PlayerPrefs, after which Continue falls back to
            // mode 0, and the one-second lock stops repeated presses.
            PlayerPrefs.DeleteAll();
            Invoke("ButtonDelay",1.0f);
        }
    }

    void ButtonDelay()
    {
        buttonOnce =false;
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
        modeSelect = 0;
        Invoke("GameStart",3);
    }

    public void Continue()
    {
        if(PlayerPrefs.HasKey("Attack"))
        {
            modeSelect = 1;
        }
        else
        {
            modeSelect = 0;
        }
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
        audioSource.PlayOneShot(button);
        SceneManager.LoadScene("Options");
    }
}
