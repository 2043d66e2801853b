/*
 * Pushes three slider values into the "_HSLAAdjust" vector of one material that all listed images
 * share, and shows each value in a text label.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIColorChanger : MonoBehaviour
{
    public Image[] images;
    public Material colorMaterial;

    public Slider sliderHUE;
    public Slider sliderSaturation;
    public Slider sliderBright;

    public Text HUEText;
    public Text SaturationText;
    public Text BrightText;

    private void Start()
    {
        foreach (var image in images)
        {
            // Every image gets the same material, so one SetVector call recolors them all
            // together.
            image.material = colorMaterial;
        }
        // Applies the sliders' starting values without waiting for a change.
        OnChange();
    }

    public void OnChange()
    {
        if (sliderHUE == null || sliderSaturation == null || sliderBright == null || colorMaterial == null)
        {
            return;
        }
        // The fourth component is always zero.
        colorMaterial.SetVector("_HSLAAdjust", new Vector4(sliderHUE.value, sliderSaturation.value, sliderBright.value, 0f));
        HUEText.text = sliderHUE.value.ToString();
        SaturationText.text = sliderSaturation.value.ToString();
        BrightText.text = sliderBright.value.ToString();
    }
}
