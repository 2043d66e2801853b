/*
 * Holds one building's state machine and skin catalogues, and pushes the chosen skin to its
 * BuildingGameObject. ReadXml fills the catalogues from skin elements: progress skins,
 * customization options and a single default skin. State changes go through SetState, which raises
 * OnChangeState only when the state actually changes. GetCurrentBuildingSkin picks a catalogue by
 * state and falls back to the default skin. Purchases and free customizations mark an option
 * purchased and save all storage. A click opens the speed-up popup or completes the parent quest,
 * depending on state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Assets.Scripts.Core;
using Assets.Scripts.Quests;
using UnityEngine;
using Random = UnityEngine.Random;

public class Building
{
    public enum State
    {
        Default,
        Progress,              // We need to build this building, but we aren't ready yet
        Building,              // We are currently building this one (because of the Timer)
        WaitingForButton,      // Timer is finished, but the user hasn't clicked the building to announce the user is aware of this
        Built,                 // When a building is built via timer our we announce the user is aware its built
        Customizeable,         // We can customize this building
    }

    public Action<State> OnChangeState;

    public string buildingName;
    public BuildingGameObject Object;

    /// <summary>
    /// Customization skins keyed by name. ReadXml also puts skins with an unrecognized type here.
    /// </summary>
    public Dictionary<string, BuildingSkinOption> SkinOptions = null;
    /// <summary>
    /// Construction-stage skins keyed by name.
    /// </summary>
    public Dictionary<string, BuildingSkinOption> SkinProgress = null;

    /// <summary>
    /// Fallback returned by GetCurrentBuildingSkin. ReadXml shows this skin right after parsing.
    /// </summary>
    public BuildingSkinOption DefaultSkin = null;

    public Quest Parent = null;

    private State _currentState = State.Default;
    private string _currentSkin = null;

    private bool _customizing = false;
    /// <summary>
    /// Holds the skin from before the latest CurrentSkin assignment; ChangeToLastSkin restores it.
    /// </summary>
    protected string LastSkin { get; set; }

    public bool Customizing { get { return _customizing; } }
    public State CurrentState { get { return _currentState; } }
    public string CurrentSkin
    {
        get { return _currentSkin; }
        set
        {
            // Every assignment overwrites LastSkin, even with the same name. Setting the same skin
            // twice makes LastSkin equal to it.
            LastSkin = _currentSkin;
            _currentSkin = value;
        }
    }

    public void FinishChangeSkin()
    {
        _customizing = false;
    }

    private void SetState(State state)
    {
        // Setting the current state again raises no event.
        if (_currentState != state)
        {
            _currentState = state;
            if (OnChangeState != null)
            {
                OnChangeState(_currentState);
            }
        }
    }

    public void SetInitialState(State state)
    {
        SetState(state);
    }

    public void StepProgress(string name)
    {
        // A name that is not a progress skin leaves both state and skin unchanged.
        if (SkinProgress.ContainsKey(name))
        {
            // The state is set before the skin changes, so the visual update resolves the name
            // from SkinProgress under Built.
            SetState(State.Built);
            ChangeProgressSkin(name);
        }        
    }

    public void BuildTimerTimeout(bool timerSkipped = false)
    {
        // In WaitingForButton the skin is resolved from progress skins first, then options.
        // timerSkipped is not used.
        SetState(State.WaitingForButton);
        UpdateGameObjectCurrentSkin(BuildingTransitionType.Progress);
        if (Object != null)
        {
            Object.AimCamera();
        }
    }

    public void StartTimedBuild(Quest parent)
    {
        Parent = parent;
        SetState(State.Building);
    }

    public void FinishTimedBuild()
    {
        //if there are customize options, switch this building to the customizeable
        if (SkinOptions.ContainsKey(CurrentSkin))
        {
            SetState(State.Customizeable);
        }
        else //switch to the built state
        {
            SetState(State.Built);
        }
    }

    public void Build()
    {
        SetState(State.Built);
    }

    public void MakeCustomizeable()
    {
        SetState(State.Customizeable);
    }

    public BuildingSkinOption GetDefaultCustomizeSkin()
    {
        // Returns the first option in enumeration order; First throws when SkinOptions is empty.
        return SkinOptions.First().Value;
    }

    public void SetInitialSkin(string skinName)
    {
        // Assigns the skin without refreshing the game object, unlike the Change methods.
        CurrentSkin = skinName;
    }

    public void ChangeProgressSkin(string skinName)
    {
        if (SkinProgress.ContainsKey(skinName))
        {
            CurrentSkin = skinName;
            UpdateGameObjectCurrentSkin(BuildingTransitionType.Progress);
        }
    }

    public void ChangeToLastSkin()
    {
        // The state becomes Customizeable first, so the restored name is resolved from
        // SkinOptions.
        MakeCustomizeable();
        ChangeCustomizeSkin(LastSkin);
    }

    public void ChangeCustomizeSkin(string skinName, BuildingTransitionType transitionType = BuildingTransitionType.None)
    {
        if (SkinOptions.ContainsKey(skinName))
        {
            CurrentSkin = skinName;
            UpdateGameObjectCurrentSkin(transitionType);
        }
    }

    /// <summary>
    /// Example: in state Building with CurrentSkin "stage2" present in SkinProgress, that progress
    /// skin is returned; a name found in neither catalogue yields DefaultSkin. The Default state
    /// always yields DefaultSkin.
    /// </summary>
    public BuildingSkinOption GetCurrentBuildingSkin()
    {
        switch (CurrentState)
        {
            case State.Progress:
            case State.Built:
                if (SkinProgress.ContainsKey(CurrentSkin))
                {
                    return SkinProgress[CurrentSkin];
                }
                break;
            case State.Customizeable:
                if (SkinOptions.ContainsKey(CurrentSkin))
                {
                    return SkinOptions[CurrentSkin];
                }
                break;
            case State.Building:
            case State.WaitingForButton:
                if (SkinProgress.ContainsKey(CurrentSkin))
                {
                    return SkinProgress[CurrentSkin];
                }
                if (SkinOptions.ContainsKey(CurrentSkin))
                {
                    return SkinOptions[CurrentSkin];
                }
                break;
        }

        return DefaultSkin;
    }

    public void GetFreeCustomization(BuildingSkinOption skinOption)
    {
        if (!IsCustomizable())
        {
            return;
        }

        // No coins are spent: the option is marked purchased, applied with the FreeCustomization
        // transition, and then saved.
        skinOption.Purchased = true;
        ChangeCustomizeSkin(skinOption.Name, BuildingTransitionType.FreeCustomization);
        StorageController.Instance.SaveAll();
    }

    public bool BuyCustomiazation(BuildingSkinOption skinOption)
    {
        if (!IsCustomizable())
        {
            return false;
        }

        // The analytics label is built before spending so it can be passed with the coin
        // transaction.
        var analyticPlace = RanchoBlastAnalytics.RanchoBlastAnalyticsController.GetBuildingCustomizedString(skinOption, this);

        // If the coins cannot be spent, nothing is tracked, marked or saved.
        if (!GameController.Instance.TrySpendCoins(skinOption.Price, PurchaseCategory.Buildings, analyticPlace))
        {
            return false;
        }

        Achievements.Instance.TrackSetCustomLocObject(1);

        // Buying only marks the option purchased; TryUpdateCustomization is what applies it.
        skinOption.Purchased = true;
        StorageController.Instance.SaveAll();

        return true;
    }

    public bool TryUpdateCustomization(BuildingSkinOption skinOption)
    {
        if (!IsCustomizable())
        {
            return false;
        }

        // An option that has not been purchased cannot be applied.
        if (!skinOption.Purchased)
        {
            return false;
        }

        ChangeCustomizeSkin(skinOption.Name);

        StorageController.Instance.SaveAll();

        return true;
    }

    public bool IsDefaultState()
    {
        return CurrentState == State.Default;
    }

    public bool IsBuilt()
    {
        // Customizeable counts as built here, whereas IsBuilded checks for Built alone.
        return CurrentState == State.Built || CurrentState == State.Customizeable;
    }

    public void SetGameObject(BuildingGameObject o)
    {
        Object = o;
        // Links the object back to this building and immediately shows the skin for the current
        // state.
        o.Parent = this;
        UpdateGameObjectCurrentSkin();
    }

    public bool IsCustomizable()
    {
        return CurrentState == State.Customizeable;
    }

    public bool IsBuilded()
    {
        return CurrentState == State.Built;
    }

    public void StartBuildingCustomize()
    {
        if (IsCustomizable())
        {
            // FinishChangeSkin clears this flag; the customize window is given an empty callback.
            _customizing = true;
            Debug.Log("_customizing = true");
            UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").OpenCustomizeBuildingWindow(this, x => { });
        }
    }

    public void OnBuildingClick()
    {
        switch (CurrentState)
        {
            case State.Building:
                //show timer window here
                if (Parent != null)
                {
                    UISpeedUpPopup popup = UIMainController.Instance.GetWindow<UISpeedUpPopup>("SpeedUpPopup");
                    popup.OpenPopup(x => { }, Parent);
                }
                break;
            case State.WaitingForButton:
                // A click in WaitingForButton completes the parent quest; clicks in other states,
                // or without a parent, do nothing.
                if (Parent != null)
                {
                    Parent.Complete();
                }
                break;
            default:
                break;
        }
    }

    public void UpdateGameObjectCurrentSkin(BuildingTransitionType transitionType = BuildingTransitionType.None)
    {
        // DefaultSkin must be set whenever no catalogue entry matches, because its Name is read
        // directly.
        UpdateGameObjectSkin(GetCurrentBuildingSkin().Name, transitionType);
    }

    public void UpdateGameObjectSkin(string skinName, BuildingTransitionType transitionType = BuildingTransitionType.None)
    {
        // Without a game object or a skin name, nothing is updated.
        if (Object != null && !string.IsNullOrEmpty(skinName))
        {
            Object.UpdateSkin(skinName, transitionType);
        }
    }

    public bool ReadXml(XmlReader reader)
    {
        // Existing dictionaries are cleared rather than replaced, so each call starts from empty
        // catalogues.
        if (SkinOptions == null)
        {
            SkinOptions = new Dictionary<string, BuildingSkinOption>();
        }
        else
        {
            SkinOptions.Clear();
        }

        if (SkinProgress == null)
        {
            SkinProgress = new Dictionary<string, BuildingSkinOption>();
        }
        else
        {
            SkinProgress.Clear();
        }

        reader.MoveToContent();
        // ReadToFollowing visits every skin element after the current node, at any depth.
        while (reader.ReadToFollowing("skin"))
        {
            string type = reader.GetAttribute("type");

            BuildingSkinOption skin = new BuildingSkinOption();
            skin.BuildingId = buildingName;
            skin.Name = reader.GetAttribute("name");
            // Convert.ToInt32 returns 0 for a missing price attribute and throws on non-numeric
            // text.
            skin.Price = Convert.ToInt32(reader.GetAttribute("price"));
            skin.UISprite = reader.GetAttribute("uisprite");
            // Parsed skins start unpurchased; the purchase methods set this flag.
            skin.Purchased = false;

            switch (type)
            {
                case "final":
                    // Dictionary.Add throws on a duplicate skin name within the same catalogue.
                    SkinOptions.Add(skin.Name, skin);
                    break;
                case "default":
                    // A later default element replaces an earlier one.
                    DefaultSkin = skin;
                    break;
                case "progress":
                    SkinProgress.Add(skin.Name, skin);
                    break;
                default:
                    SkinOptions.Add(skin.Name, skin);
                    break;
            }
        }
        // The default skin is shown regardless of state, and the method returns true.
        UpdateGameObjectSkin(DefaultSkin.Name);

        return true;
    }

    private void OnBuildingChange(State oldState, string oldSkin, State newState, string newSkin)
    {
        // The transition is logged only in debug mode.
        if (ResourceManager.GetGeneralSettings().DebugMode)
        {
            Debug.Log(string.Format("{0} {1} {2} {3}", oldState, oldSkin, newState, newSkin));
        }
    }
}
