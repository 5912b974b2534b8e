/*
 * Shows or hides a drop-down panel by flipping its active state each time the button handler runs.
 */
using UnityEngine;
using UnityEngine.UI;


public class TogglePanel : MonoBehaviour
{
    [SerializeField] GameObject dropDownPanelObj;
    public Button currentButton;
    public GameObject gameMenuController;
    BrivivikMenuController.GameMenuController gameMenu;
    /// <summary>
    /// gameMenuController must be assigned before Start runs, because GetComponent is called on it
    /// directly.
    /// </summary>
    void Start() => gameMenu = gameMenuController.GetComponent<BrivivikMenuController.GameMenuController>();

    public void Button_ToggleDropDownPanel()
    {
        dropDownPanelObj.SetActive(!dropDownPanelObj.activeSelf);
    }
}
