/*
 * Holds a label and an image for other code to fill.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIBoosterInFail : MonoBehaviour
{
	public TextMeshProUGUI Label;
	public Image Image;
}
