/*
 * Every frame, in edit mode too, marks this object's RectTransform for a layout rebuild so its
 * layout is recalculated.
 */
using UnityEngine;
using UnityEngine.UI;

using Match3Engine;

[ExecuteInEditMode]
public class LayoutGroupUpdater : MonoBehaviour
{
  private RectTransform _rectTransform;

  private void Start()
  {
    _rectTransform = transform as RectTransform;
  }

  private void Update()
  {
    LayoutRebuilder.MarkLayoutForRebuild(_rectTransform);
  }
}
