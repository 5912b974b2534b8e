/*
 * Hides the cursor on the logo screen and loads the Title scene six seconds later.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Logo : MonoBehaviour
{                                                                  
    void Start()
    {      
        Cursor.visible = false;
        Invoke("ToTitle", 6.0f);        
    }
    void Update()
    {

    }
    void ToTitle()
    {
        SceneManager.LoadScene("Title");
    }

}
