using UnityEngine;

public class CursorLockHide : MonoBehaviour {

    private void Start()
    {
        Cursor.visible = false;
    }

    // Update is called once per frame
    void Update () {
        // Set every frame so the cursor is locked again if anything else changes it.
        Cursor.lockState = CursorLockMode.Locked;
    }
}
