/*
 * Holds the image and the title and counter texts of a single match-3 task entry.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIMatch3TaskElement : MonoBehaviour
{
    public Image TaskImage;
    public TMP_Text TaskTitle;
    public TMP_Text TaskCounter;

    public void SetTask(string imageName, string title)
    {

    }
}
