/*
 * Holds an editable list of rect transforms used as placement points.
 */
using UnityEngine;

public class UIElementPlacement : MonoBehaviour
{
    public RectTransform[] positions;
}
