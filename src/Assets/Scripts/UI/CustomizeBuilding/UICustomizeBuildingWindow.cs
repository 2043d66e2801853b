/*
 * Lets the player pick a skin for a building from a turning carousel of elements, previews the
 * pick on the building's game object, and then applies, buys or reverts it.
 * OpenCustomizeBuildingWindow must run first: it stores the target building, the callback and the
 * mode, rebuilds the elements from the pool, and collects the building's CustomizeChangeColor
 * effects. Clicking an element only records the selection. The preview plays when the pick group
 * raises OnTurnaround, and the hint shows on OnUnfoldComplete. Accept and decline share one guard,
 * so only the first of them acts per opening, and both end in CloseCustomizeBuildingWindow, which
 * reports Accepted to the callback before closing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UICustomizeBuildingWindow : UIBaseWindow
{
	public UICustomizeBuildingElement customizeBuildingTemplate;

	public Transform customizeBuildingsRoot;

	public GameObject elementsPoolContainer;
	public UITurningPickGroup turningPickGroup;

	/// <summary>
	/// Elements in the order the skin options produced them; SelectBuildingSkin indexes into this
	/// list and PlayBuilding matches its positions against _customizeChangeColor.
	/// </summary>
	private List<UICustomizeBuildingElement> _elements = new List<UICustomizeBuildingElement>();

	/// <summary>
	/// Distinct color effects found on the building's transition objects, in the order they were
	/// found; cleared on every open.
	/// </summary>
	private List<CustomizeChangeColor> _customizeChangeColor = new List<CustomizeChangeColor>();

	private Action<PopupCallbackParameters> _callback;

	private Building _targetBuilding;
	/// <summary>
	/// Both start as the building's current skin; only _selectedSkin follows clicks, so accepting
	/// without a click keeps the current skin.
	/// </summary>
	private BuildingSkinOption _skinAfter;
	private BuildingSkinOption _selectedSkin;
	private UICustomizeBuildingElement _selectedElement;
	private bool _freeCustomization;
	private UIPool<UICustomizeBuildingElement> _elementsPool;

	/// <summary>
	/// Reset by OpenCustomizeBuildingWindow; once either is set, both buttons do nothing until the
	/// next opening.
	/// </summary>
	private bool _accepted;
	private bool _canceled;

	protected override void CreateWindow()
	{
		base.CreateWindow();
		_elementsPool = new UIPool<UICustomizeBuildingElement>(customizeBuildingTemplate, customizeBuildingsRoot, 3, elementsPoolContainer);
		// The preview runs when the carousel finishes turning, not on click, so OnElementClick
		// only has to record the choice.
		turningPickGroup.OnTurnaround += delegate
		{
			if (_selectedElement != null)
			{
				PlayBuilding(_selectedElement);
			}
		};
		turningPickGroup.OnUnfoldComplete += delegate
		{
			if (_selectedElement != null)
			{
				_selectedElement.ShowHint(_freeCustomization);
			}
		};
	}

	public override void CloseWindow()
	{
		// With the callback cleared, a close from elsewhere reports nothing;
		// CloseCustomizeBuildingWindow invokes the callback before it calls this.
		_callback = null;
		base.CloseWindow();
	}

	public void OpenCustomizeBuildingWindow(Building building, Action<PopupCallbackParameters> callback, bool freeCustomization = false)
	{
		SwitchWindow(nameId);
		_callback = callback;
		_targetBuilding = building;
        _skinAfter = _targetBuilding.GetCurrentBuildingSkin();
        _selectedSkin = _targetBuilding.GetCurrentBuildingSkin();
		_freeCustomization = freeCustomization;
		Dictionary<string, BuildingSkinOption> options = _targetBuilding.SkinOptions;
		// Elements are cleared before the refill, and the flags are reset last so the buttons work
		// again.
		ClearElements();
		FillElements(options.Values);
		_accepted = _canceled = false;
	}

	public void OnAcceptButtonClick()
	{
		if (_accepted || _canceled)
			return;
		_accepted = true;
		// Free mode applies the selected skin without a purchase check and returns early.
		if (_freeCustomization)
		{
			_targetBuilding.GetFreeCustomization(_selectedSkin);
			PlayCustomizeAnimation();
			CloseCustomizeBuildingWindow();
			return;
		}
		// An unpurchased skin is bought first; if buying returns false, the object is reset to the
		// current skin, the source is tracked and the bank popup opens.
		if (!_selectedSkin.Purchased && !_targetBuilding.BuyCustomiazation(_selectedSkin))
		{
			_targetBuilding.UpdateGameObjectCurrentSkin(BuildingTransitionType.None);
            MonoSingleton<IapController>.Instance.TrackCurrentSource(IAPSource.Customization, _targetBuilding.buildingName);
			//Open Bank Popup
			UIBankPopup uiBankPopup = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
		 	uiBankPopup.OpenPopup(delegate(PopupCallbackParameters pcp)
		    {
			});
		}
        if (!_targetBuilding.TryUpdateCustomization(_selectedSkin))
        {
        }
		_targetBuilding.Object.AnimateBuildingTransition(BuildingTransitionType.FreeCustomization, _targetBuilding.CurrentState, _targetBuilding.CurrentSkin);
		PlayCustomizeAnimation();
		CloseCustomizeBuildingWindow();
	}

	public void OnDeclineButtonClick()
	{
		if (_accepted || _canceled)
			return;
		_canceled = true;
		// Ends the skin change and puts the object back on its current skin with no transition.
		_targetBuilding.FinishChangeSkin();
		_targetBuilding.UpdateGameObjectCurrentSkin(BuildingTransitionType.None);
		PlayCustomizeAnimation();
		CloseCustomizeBuildingWindow();
	}

	/// <summary>
	/// The index is a position in _elements, which follows skin option order.
	/// </summary>
	public void SelectBuildingSkin(int index)
	{
		OnElementClick(_elements[index]);
	}

	private void ClearElements()
	{
		_elementsPool.DestroyAll();
		_elements.Clear();
		turningPickGroup.ClearElements();
	}

	private void FillElements(IEnumerable<BuildingSkinOption> skinOptions)
	{
		// Skin objects are hidden before the effects are gathered, so the hiding happens first.
		SwitchBuilding();
		GameObject[] goTransitions = _targetBuilding.Object.goTransitions;
		_customizeChangeColor.Clear();
		for (int i = 0; i < goTransitions.Length; i++)
		{
			CustomizeChangeColor ccc = goTransitions[i].GetComponent<CustomizeChangeColor>();
			// Duplicates are skipped, so this list can be shorter than goTransitions.
			if(ccc && !_customizeChangeColor.Contains(ccc))
				_customizeChangeColor.Add(ccc);

			// At open, only the effect whose parent is named after the current skin plays.
			if (ccc && ccc.transform.parent.name == _targetBuilding.GetCurrentBuildingSkin().Name)
			{
				ccc.Play();
			}
		}
		foreach (BuildingSkinOption skinOption in skinOptions)
		{
			UICustomizeBuildingElement newElement = CreateNewElement();
			newElement.SetSkin(skinOption);
		}
		turningPickGroup.RebuildElements(true);
	}

	private UICustomizeBuildingElement CreateNewElement()
	{
		// Listeners are removed before new ones are added, so a reused pooled instance never fires
		// handlers from an earlier opening.
		UICustomizeBuildingElement newElement = _elementsPool.Get(true);
		newElement.transform.SetParent(customizeBuildingsRoot, false);
		newElement.button.onClick.RemoveAllListeners();
		newElement.acceptButton.onClick.RemoveAllListeners();
		newElement.declineButton.onClick.RemoveAllListeners();
		// The lambda captures newElement, so each button selects its own element.
		newElement.button.onClick.AddListener(delegate { OnElementClick(newElement); });
		newElement.acceptButton.onClick.AddListener(OnAcceptButtonClick);
		newElement.declineButton.onClick.AddListener(OnDeclineButtonClick);
		_elements.Add(newElement);
		turningPickGroup.AddElement(newElement);
		newElement.HideHint(true);
		return newElement;
	}

	private void SwitchBuilding()
	{
		var targetObject = _targetBuilding.Object;
		var skins = targetObject.buildingSkins;
		var transitions = targetObject.goTransitions;
		// A skin stays active only when some transition's parent has the same name; for example,
		// skin "A" with transitions under "A" and "B" stays active, while skin "C" is deactivated.
		foreach (var skin in skins)
		{
			var isOk = false;
			foreach (var transition in transitions)
			{
				if (skin.name.Equals(transition.transform.parent.name))
					isOk = true;
			}

			if (isOk) continue;
			
			skin.SetActive(false);
		}
	}

	private void OnElementClick(UICustomizeBuildingElement element)
	{
		if (_selectedElement != null)
		{
			_selectedElement.HideHint(false);
		}
		_selectedElement = element;
		_selectedSkin = element.SkinOption;
	}

	private void PlayBuilding(UICustomizeBuildingElement element)
	{
		TurnOffChangeColor();
		
		// The effect at the chosen element's index plays; for example, element 2 plays
		// _customizeChangeColor[2] if the list holds at least 3 entries, and none otherwise.
		for (var i = 0; i < _elements.Count; i++)
		{
			var currentElement = _elements[i];
			var crrentElement = currentElement == element;
			if (crrentElement && i < _customizeChangeColor.Count)
			{
				_customizeChangeColor[i].Play();
			}
				
		}
		
		_targetBuilding.Object.PlayCustomizeTweenAmimation();
		// Switches the object to the previewed skin by name with no transition.
		_targetBuilding.UpdateGameObjectSkin(element.SkinOption.Name, BuildingTransitionType.None);
	}

	private void CloseCustomizeBuildingWindow()
	{
		// Only the element click listeners are removed; the accept and decline listeners remain,
		// and the flags guard them.
		foreach (var element in _elements)
		       {
			       element.button.onClick.RemoveAllListeners();
		       }
		TurnOffChangeColor();
		if (_callback != null)
		{
			_callback(new PopupCallbackParameters { CallbackType = PopupCallbackType.Accepted });
		}
		CloseWindow();
	}

	private void TurnOffChangeColor()
	{
		if (_customizeChangeColor.Any())
		{
			for (int i = 0; i < _customizeChangeColor.Count; i++)
			{
				_customizeChangeColor[i].SetDefault();
			}
		}
	}

	private void PlayCustomizeAnimation()
	{
		// Finds the skin object named like CurrentSkin and triggers whichever of the two animation
		// components it carries.
		for (int i = 0; i < _targetBuilding.Object.buildingSkins.Length; i++)
		{
			GameObject skinObject = _targetBuilding.Object.buildingSkins[i];
			if (skinObject.name.Equals(_targetBuilding.CurrentSkin))
			{
				PlayCustomizeBuildingAnimation playCustomizeBuildingAnimation = skinObject.GetComponent<PlayCustomizeBuildingAnimation>();
				if (playCustomizeBuildingAnimation != null)
				{
					playCustomizeBuildingAnimation.PlayCustomizeAnimation();
				}
				BuildingSkinPlayableComponent buildingSkinPlayableComponent = skinObject.GetComponent<BuildingSkinPlayableComponent>();
				if (buildingSkinPlayableComponent != null)
				{
					buildingSkinPlayableComponent.SetSkin(true, BuildingTransitionType.FreeCustomization);
				}
			}
		}
	}
}
