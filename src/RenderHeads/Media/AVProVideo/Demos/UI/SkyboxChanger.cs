/*
 * Sets the scene skybox from the option chosen in this object's Dropdown.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RenderHeads.Media.AVProVideo.Demos.UI
{
    public class SkyboxChanger : MonoBehaviour
    {
        public Material[] Skyboxes;

        private Dropdown _dropdown;

        public void Awake()
        {
            _dropdown = GetComponent<Dropdown>();            
        }

        public void ChangeSkybox()
        {            
            // The option index maps straight into Skyboxes, so their order must match.
            RenderSettings.skybox = Skyboxes[_dropdown.value];
        }
    }
}
