/*
 * Extends BoosterButtonBase with a highlight image, plus and counter icon objects, a counter label
 * and a DOTween sequence that derived classes can use.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

using TMPro;

public class ShopBoosterButtonBase : BoosterButtonBase
{
	public UnityEngine.UI.Image highlight;
	public GameObject plusIcon;
	public GameObject counterIcon;
	protected TMP_Text counterText;

	protected Sequence _highlightSq;
}
