/*
 * Keeps a booster button in step with GameController: UpdateElement copies its selection, lock and
 * count, and saves the previous selection in _prevActive so subclasses can act on transitions. A
 * click must pass CanUse, then toggles the booster in the session logic and refreshes.
 */
using Match3Engine;
using UnityEngine;
using UnityEngine.UI;

public class UIBoosterElementBase : MonoBehaviour
{
	public BoosterType boosterType;

	public Button boosterButton;

	public Image boosterIcon;

	protected int _count;

	protected bool _active;

	protected bool _locked;

	protected bool _prevActive;

	protected virtual void Start()
	{
		UpdateElement();
	}

	public void OnButtonClickAction()
	{
		if (CanUse())
		{
			SwitchState();
			UpdateElement();
		}
	}

	public virtual void UpdateElement()
	{
		if (MonoSingleton<GameController>.HasInstance)
		{
			_prevActive = _active;
			_active = MonoSingleton<GameController>.Instance.IsBoosterSelected(boosterType);
			_locked = MonoSingleton<GameController>.Instance.IsBoosterLocked(boosterType);
			_count = MonoSingleton<GameController>.Instance.GetBoosterCount(boosterType);
		}
	}

	protected virtual bool CanUse()
	{
		return !ControlAssistant.IsInputLocked();
	}

	protected virtual void SwitchState()
	{
		// Does nothing without session logic, and the Beehive is also held back while the FUE flag
		// blocks it. Selecting locks swaps and deselecting unlocks them.
		if (SessionAssistant.logic != null)
		{
			Match3Engine.FUEController fue = SessionAssistant.fue;
			if (fue != null && boosterType == BoosterType.Beehive && fue.IsFueBlockingBeehive)
			{
				return;
			}
			if (SessionAssistant.logic.IsBoosterSelected(boosterType))
			{
				SessionAssistant.logic.DeselectBooster(boosterType);
				ControlAssistant.UnlockSwap();
			}
			else
			{
				SessionAssistant.logic.SelectBooster(boosterType, null);
				ControlAssistant.LockSwap();
			}
		}
	}
}
