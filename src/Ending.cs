/*
 * Runs the ending screen: it shows the end text in the language chosen in OptionSetting2, and the
 * first key press plays a sound and loads the Title scene two seconds later. Finish reveals the
 * finish text in the same language. Both text arrays need at least two entries, index 0 for
 * language true and index 1 for false.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class Ending : MonoBehaviour
{
    bool finish;
    public GameObject[] finishText;
    public GameObject[] endText;
    public AudioClip buttonSound;
    private AudioSource audioSource;
    bool buttonOnce;
    bool language;
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        finishText[0].SetActive(false);
        finishText[1].SetActive(false);
        language = OptionSetting2.language;
        if (language == false)
        {
            endText[1].SetActive(true);
            endText[0].SetActive(false);
        }
            else
        {
            endText[1].SetActive(false);
            endText[0].SetActive(true);
           
        }
    }


    void Update()
    {
        // buttonOnce makes only the first key press count, so repeated presses cannot queue extra
        // scene loads.
        if (Input.anyKeyDown && buttonOnce != true)
        {
            buttonOnce = true;
            audioSource.PlayOneShot(buttonSound);
            Invoke("ToTitle", 2);
        }
    }
    void ToTitle()
    {
        SceneManager.LoadScene("Title");
    }

    public void Finish()
    {
        finish = true;
        if (language == false)
        {
            finishText[1].SetActive(true);
        }
        else
        {
            finishText[0].SetActive(true);

        }
    }
}
