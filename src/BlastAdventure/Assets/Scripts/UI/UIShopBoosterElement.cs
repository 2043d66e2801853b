/// <summary>
/// Booster button for the shop. When the player has none of a booster, it offers to buy one instead
/// of using it. CanUse allows use when GameController has no instance or the count is above 0.
/// Otherwise it opens the buy popup and returns false.
/// </summary>
public class UIShopBoosterElement : UIBoosterElementBase
{
	protected override bool CanUse()
	{
		if (MonoSingleton<GameController>.HasInstance && MonoSingleton<GameController>.Instance.GetBoosterCount(boosterType) <= 0)
		{
			UIBuyBoosterWindow window = UIMainController.Instance.GetWindow<UIBuyBoosterWindow>("BuyBooster");
			window.SetData(boosterType, MonoSingleton<GameController>.Instance.GetBoosterPrice(boosterType));
			window.OpenPopup(delegate(PopupCallbackParameters par)
			{
				if (par.CallbackType == PopupCallbackType.Accepted)
				{
					// A failed purchase opens the bank popup.
					if (MonoSingleton<GameController>.Instance.TryBuyBooster(boosterType, true))
					{
						UpdateElement();
					}
					else
					{
						ShowBankPopup();
					}
				}
			});
			return false;
		}
		return true;
	}

	protected void ShowBankPopup()
	{
		// The purchase source is recorded before the bank opens. When the bank popup closes, the
		// booster purchase is tried again.
		MonoSingleton<IapController>.Instance.TrackCurrentSource(IAPSource.BlastBoosters, boosterType.ToString());
		UIBankPopup window = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
		window.OpenPopup(delegate
		{
			if ((bool)MonoSingleton<GameController>.Instance && MonoSingleton<GameController>.Instance.TryBuyBooster(boosterType, true))
			{
				UpdateElement();
			}
		});
	}
}
