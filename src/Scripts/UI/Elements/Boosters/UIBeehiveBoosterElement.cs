/// <summary>
/// After refreshing booster state, selects this booster and blurs the HUD slots when it becomes
/// active, and resets buttons and unblurs them when deactivated.
/// </summary>
public class UIBeehiveBoosterElement : UIBoosterElementBase
{
	public override void UpdateElement()
	{
		base.UpdateElement();
		if (_prevActive != _active)
		{
			if (_active)
			{
				HUDController.SelectBooster(boosterType);
				HUDController.BlurSlots();
			}
			else
			{
				HUDController.ResetBoosterButtons();
				HUDController.UnblurSlots();
			}
		}
	}
}
