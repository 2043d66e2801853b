/*
 * Badge for a special offer that shows its discount percent and opens the full offer when tapped.
 */
using TMPro;
using UnityEngine;

public class UISaleNotificationElement : UIObject<SpecialOffer>
{
	[SerializeField]
	private TMP_Text _percentTextElement;

	protected override void OnOriginSet()
	{
		base.OnOriginSet();
		// Prefabs without a percent label are allowed. A Percent of 0 or less shows empty text;
		// for example, 30 shows "30%".
		if (_percentTextElement != null)
		{
			_percentTextElement.text = ((base.Origin.Percent > 0) ? (base.Origin.GetPercentText() + "%") : string.Empty);
		}
	}

	public void UpdateElement()
	{
	}

	public void OnIconClick()
	{
		// The badge hides itself before the offer window opens.
		base.gameObject.SetActive(false);
		MonoSingleton<GameController>.Instance.SpecialOffers.ShowSpecialOffer(base.Origin, true);
	}
}
