/*
 * Sets the sibling TextMeshPro text's color to the configured color when ApplyStyle is called.
 */
using TMPro;
using UnityEngine;

public class TextStyleComponent : MonoBehaviour
{
    public Color color = Color.white;

    public void ApplyStyle()
    {
        GetComponent<TMP_Text>().color = color;
    }
}
