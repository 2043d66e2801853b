/*
 * Ties a scene building object to its Building model and keeps its visuals in step with that
 * model. Assigning Parent fires OnLinkBuilding and decides whether state icons are shown.
 * UpdateSkin activates the child skin whose name matches and sets that skin's state sub-objects.
 * It then plays matching transition components and refreshes the state icon. Pointer handlers and
 * AimCamera forward to the Parent and the camera controller.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class BuildingGameObject : MonoBehaviour
{
	public Action<Building> OnLinkBuilding;
	public string buildingName;
	public GameObject[] buildingSkins;
	public GameObject[] goTransitions;
	public Transform iconAttachPoint;
	public Transform[] nearPoints;

	protected bool _showIcons;
	private Building _parent;

	public Building Parent {
		get {
			return _parent;
		}
		set {
			_parent = value;

			if (OnLinkBuilding != null) {
				OnLinkBuilding.Invoke(_parent);
			}

			// UnityEngine.Object's bool conversion is true only when iconAttachPoint is assigned
			// and not destroyed, so buildings without an attach point never get state icons.
			_showIcons = (bool)GetIconAttachPoint();
		}
	}

	/// <summary>
	/// Looks the "GameUI" window up again on every access.
	/// </summary>
	public UIBuildingIconsContainer IconsContainer {
		get {
			return UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").iconsContainer;
		}
	}

	public Transform GetIconAttachPoint()
	{
		return iconAttachPoint;
	}

	/// <summary>
	/// Moves the camera toward the attach point using the controller's default lerp; with no attach
	/// point it returns, logging only in debug mode.
	/// </summary>
	public void AimCamera()
	{
		if (GetIconAttachPoint() == null)
		{
			if (ResourceManager.GetGeneralSettings().DebugMode)
				Debug.LogErrorFormat("IconAttachPoint is null in building object: {0}", this.buildingName);
			return;
		}

		if (CameraController.Instance != null)
		{
			CameraController.Instance.MoveCameraByTargetPosition(GetIconAttachPoint().position, CameraController.Instance.defaultLerpValue);
		}
		else
		{
			Debug.LogError("[BuildingGameObject.AimCamera] CameraController.Instance is null!");
		}
	}
	public void OnBuildingPress(PointerEventData e) {
		if (Parent != null)
			Parent.StartBuildingCustomize();
	}
	public void OnBuildingClick(PointerEventData e) {
		if (Parent != null)
			Parent.OnBuildingClick();
	}

	/// <summary>
	/// Exact, case-sensitive match against GameObject names, e.g. skinName "B" with skins A, B, C
	/// leaves only B active. skinName must be non-null. Parent must be set when the matched skin
	/// has a BuildingSkinGameObject or a transition is requested, since CurrentState is read from
	/// it.
	/// </summary>
	public virtual void UpdateSkin(string skinName, BuildingTransitionType transitionType)
	{
		for (int i = 0; i < buildingSkins.Length; i++)
		{
			if (buildingSkins[i] == null)
				continue;

			var activate = skinName.Equals(buildingSkins[i].name);

			buildingSkins[i].SetActive(activate);

			if (activate)
			{
				var skinGO = buildingSkins[i].GetComponent<BuildingSkinGameObject>();

				if (skinGO != null)
					skinGO.UpdateByState(this.Parent.CurrentState);
			}
		}

		if (transitionType != BuildingTransitionType.None)
			AnimateBuildingTransition(transitionType, Parent.CurrentState, skinName);

		if (_showIcons)
			UpdateIcon();
	}

	/// <summary>
	/// Building and WaitingForButton states get their own icon type; any other state removes the
	/// building's icon.
	/// </summary>
	public void UpdateIcon()
	{
		switch (Parent.CurrentState)
		{
			case Building.State.Building:
				IconsContainer.AddBuildingIcon(Parent, BuildingIconType.BuildingState);
				break;
			case Building.State.WaitingForButton:
				IconsContainer.AddBuildingIcon(Parent, BuildingIconType.WaitingForButton);
				break;
			default:
				IconsContainer.RemoveBuildingIcon(Parent);
				break;
		}
	}

	/// <summary>
	/// Every BuildingTransitionAnimation on every transition object is tested, and all that match
	/// play, not just the first.
	/// </summary>
	public void AnimateBuildingTransition(BuildingTransitionType transitionType, Building.State newState, string newSkin)
	{
		if (ResourceManager.GetGeneralSettings().DebugMode)
			Debug.Log(string.Format("ANIMATE BUILDING TRANSITION {0} {1} {2} {3}", this.buildingName, newState, newSkin, transitionType));

		for (int i = 0; i < goTransitions.Length; i++)
		{
			var transformsAnimation = goTransitions[i].GetComponents<BuildingTransitionAnimation>();

			for (int j = 0; j < transformsAnimation.Length; j++)
			{
				if (transformsAnimation[j].ShouldPlay(transitionType, newState, newSkin))
					transformsAnimation[j].PlayAnimation();
			}
		}
	}

	/// <summary>
	/// Only the first CustomizeTweenAnimation on each transition object is played.
	/// </summary>
	public void PlayCustomizeTweenAmimation()
	{
		for (int i = 0; i < goTransitions.Length; i++)
		{
			var tweenAnim = goTransitions[i].GetComponent<CustomizeTweenAnimation>();

			if (tweenAnim != null)
				tweenAnim.PlayCustomizeAnimation();
		}
	}

    /// <summary>
    /// Editor helper: collects the direct children of this object as skins; the search omits
    /// inactive objects, so inactive children are left out.
    /// </summary>
    [ContextMenu("Fill Data")]
    public virtual void FillData()
    {
        buildingName = gameObject.name;
        var ch = gameObject.GetComponentsInChildren<Transform>();
        var list = new System.Collections.Generic.List<GameObject>();
        for (int i = 0; i < ch.Length; i++)
        {
            if (ch[i].parent == gameObject.transform)
                list.Add(ch[i].gameObject);
        }
        buildingSkins = list.ToArray();
    }
}
