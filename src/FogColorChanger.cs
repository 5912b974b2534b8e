/*
 * Tints the assigned directional light between a fixed initial color and targetColor. Callers pass
 * a progress value to ChangeLightColor, where 0 gives the initial color and 1 gives targetColor.
 */
using UnityEngine;

public class FogColorChanger : MonoBehaviour
{
    public Light directionalLight;
    public Color targetColor = Color.blue; // 変更したい色
    public float changeSpeed = 0.1f;
    
    private Color initialColor = new Color(200f / 255f, 101f / 255f, 14f / 255f, 255f / 255f); // 初期色

    void Start()
    {
        if (directionalLight == null)
        {
            Debug.LogError("Directional Light is not assigned. Please assign it in the Inspector.");
        }
        else
        {
            Debug.Log($"Initial light color: {directionalLight.color}");
        }
        initialColor = new Color(200f / 255f, 101f / 255f, 14f / 255f, 255f / 255f);
    }

    public void ChangeLightColor(float progress)
    {
        // Color.Lerp clamps progress to 0..1, so 0.5 yields the midpoint and any value above 1
        // stays at targetColor.
        directionalLight.color = Color.Lerp(initialColor, targetColor, progress);
    }
}
