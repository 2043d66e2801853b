/*
 * Drives the match-3 heads-up display. It mirrors hearts and soft currency from the GameController
 * singleton into text elements, slides HUD panels in and out, and decides which booster buttons
 * can be pressed. Start subscribes to the GameController hearts, coins and stars events and
 * OnDestroy removes them, both only when a GameController exists. Most members are static wrappers
 * that reach the single instance through MonoSingleton, so callers need no reference. The task
 * panel is a chain of Invoke calls by method name: ShowTaskPanel hides the HUD, mShowTaskPanel
 * opens the window three seconds later, and mHideTaskPanel runs four seconds after that and
 * restores the field and HUD.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Match3Engine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

public class HUDController : MonoSingleton<HUDController>
{
    public UICurrencyController currencyController;
    public UIMatch3SettingsPanel settingsPanel;
    public Renderer[] CharacterRenderers;
    
    public TMP_Text heartsCountTextElement;
    public TMP_Text heartsFullTextElement;
    public TMP_Text heartsTimerTextElement;
    public GameObject heartsInfinitySign;
    public GameObject ExplosionChainPopup;
    public UIUpdater timerUpdater;
    
    public GameObject HeartsPanel;
    public GameObject HorseshoePanel;
    public GameObject KeysPanel;

    public UITweenMoveAnimation ProgressPanelTrans;
    public UITweenMoveAnimation SettingsPanelTrans;
    public UITweenMoveAnimation UserPanelTrans;
    public UITweenMoveAnimation BoosterPanelTrans;

    public UILevelProgressPanel ProgressPanel;
    public UIEnergyBarBoosterElement EnergyBar;
    public Toggle PauseButton;
    public Button QuitButton;
    public UIBoosterElementBase[] PanelBoosters;
    public UIBoosterElementBase[] SeparateBoosters;

    public Canvas taskCanvas;
    
    public Transform taskPanelAnchor;
    
    public UIMoleAnimation MoleAnimation;
    public UIBlackImage    BlackCarpet;
    /// <summary>
    /// Last values passed to SetLevelNum, SetMovesCount and SetTimeLeft. They are static and are
    /// written even when no HUD instance exists.
    /// </summary>
    protected static int   level;
    protected static int   moves;
    protected static float timeLeft;

    /// <summary>
    /// Distance in local units that HideGun moves the gun energy bar down and ShowGun moves it back
    /// up. The two moves cancel out only because both use this same value.
    /// </summary>
    private const float GUN_HIDE_OFFSET = 1000.0f;
    public Transform GunEnergyBar;
    /// <summary>
    /// Starts true and is set back to true by ResetToInitialState. ShowGun and HideGun check it so
    /// repeated calls don't stack relative moves: two HideGun calls in a row move the bar 1000
    /// units once, not 2000.
    /// </summary>
    private bool _gunShown = true;
    /// <summary>
    /// Checked by ShowBoosterButtonPanel, SelectBooster and SetBoostersInteractability, which
    /// return early while it is false. It defaults to false, so those calls do nothing until
    /// ShowHUD or HideHUD has set it.
    /// </summary>
    private bool canShowBoosterButton;
    /// <summary>
    /// Set when DisableButtons is called with fromFUE. While it is set, only EnableButtons(true)
    /// can make the buttons interactable again, and that call also clears it.
    /// </summary>
    private bool _buttonsBlockedByFUE;

    /// <summary>
    /// Static so that the delayed mShowTaskPanel and mHideTaskPanel can find the window that
    /// ShowTaskPanel fetched. mHideTaskPanel sets it to null, and later show or hide calls then
    /// skip the window.
    /// </summary>
    private static UITaskPanelWindow _taskPanelWindow;

    private void Start()
    {
        // Looked up among the children at runtime, which replaces any value assigned in the
        // inspector.
        settingsPanel = GetComponentInChildren<UIMatch3SettingsPanel>();
        MonoSingleton<HUDController>.Instance.MoleAnimation.Hide();

        // Everything below reads GameController. Without it, no events are subscribed and the
        // hearts and currency texts keep their scene values.
        if(!MonoSingleton<GameController>.HasInstance)
            return;

        MonoSingleton<GameController>.Instance.HeartsChanged    += OnHeartsChanged;
        MonoSingleton<GameController>.Instance.CoinsChanged     += OnCoinsChanged;
        MonoSingleton<GameController>.Instance.StarsChanged     += OnStarsChanged;

        // Must run before the loop below, because the loop walks currencyController.items.
        currencyController.GenerateCurrency();
        
        UpdateHeartsCount();
        
        // Writes each currency's current amount once. Old and New are both the current value
        // because only New is displayed.
        foreach ( KeyValuePair<int, UICurrencyItem> pair in currencyController.items )
        {
            SoftCurrencyType type = pair.Value.type;
            ValueChangedArgs<int> args = new ValueChangedArgs<int>();
            args.Old = MonoSingleton<GameController>.Instance.GetCurrency( type );
            args.New = MonoSingleton<GameController>.Instance.GetCurrency( type );
            
            OnCurrencyChanged(args, type);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if(!MonoSingleton<GameController>.HasInstance)
            return;

        MonoSingleton<GameController>.Instance.HeartsChanged -= OnHeartsChanged;
        MonoSingleton<GameController>.Instance.CoinsChanged  -= OnCoinsChanged;
        MonoSingleton<GameController>.Instance.StarsChanged  -= OnStarsChanged;
    }

    private void OnHeartsChanged( ValueChangedArgs<int> args )
    {
        UpdateHeartsCount();
    }

    private void OnCurrencyChanged( ValueChangedArgs<int> args, SoftCurrencyType type )
    {
        currencyController.GetCurrencyItem(type).SetText(args.New.ToString());
    }
    
    /// <summary>
    /// This class refreshes only coins and stars when they change; other currency types show the
    /// value written in Start.
    /// </summary>
    private void OnCoinsChanged( ValueChangedArgs<int> args )
    {
        currencyController.GetCurrencyItem(SoftCurrencyType.Coins).SetText(args.New.ToString());
    }
    
    private void OnStarsChanged( ValueChangedArgs<int> args )
    {
        currencyController.GetCurrencyItem(SoftCurrencyType.Stars).SetText(args.New.ToString());
    }

    /// <summary>
    /// The count text is written once here and skipped while infinite lives are active. The updater
    /// then runs once per second: it swaps the count and the infinity sign, and it shows the "full"
    /// label only when hearts are at the limit and infinite lives are off. In every other case it
    /// shows a countdown string.
    /// </summary>
    private void UpdateHeartsCount()
    {
        if ( !MonoSingleton<GameController>.Instance.IsInfinityLivesActive )
        {
            heartsCountTextElement.text = MonoSingleton<GameController>.Instance.GetHearts().ToString();
        }

        timerUpdater.StartUpdater
        (
            () =>
            {
                UpdateInfinityLives();
                
                if ( MonoSingleton<GameController>.Instance.IsHeartsLimitReached() )
                {
                    if ( !MonoSingleton<GameController>.Instance.IsInfinityLivesActive )
                    {
                        heartsTimerTextElement.text = string.Empty;
                        heartsFullTextElement.gameObject.SetActive( true );
                    }
                    else
                    {
                        heartsFullTextElement.gameObject.SetActive( false );
                        heartsTimerTextElement.text = GetHeartRecoveryTimeLeftString();
                    }
                }
                else
                {
                    heartsFullTextElement.gameObject.SetActive( false );
                    heartsTimerTextElement.text = GetHeartRecoveryTimeLeftString();
                }

                return;
            }, 1f
        );
    }

    /// <summary>
    /// Swaps the heart count text and the infinity sign. Each SetActive call is guarded by
    /// activeSelf, so it runs only when the state actually changes during the one-second ticks.
    /// </summary>
    private void UpdateInfinityLives()
    {
        if ( MonoSingleton<GameController>.Instance.IsInfinityLivesActive )
        {
            if ( heartsCountTextElement.gameObject.activeSelf )
            {
                heartsCountTextElement.gameObject.SetActive( false );
            }

            if ( !heartsInfinitySign.activeSelf )
            {
                heartsInfinitySign.SetActive( true );
            }
        }
        else
        {
            if ( !heartsCountTextElement.gameObject.activeSelf )
            {
                heartsCountTextElement.gameObject.SetActive( true ); 
            }
            
            if ( heartsInfinitySign.activeSelf )
            {
                heartsInfinitySign.SetActive( false );
            }
        }
    }

    /// <summary>
    /// Uses the infinite-lives remaining time in place of the heart recovery time when infinite
    /// lives are active, and treats the value as seconds. Hours come from Math.Floor of TotalHours,
    /// so they don't wrap at whole days. Example: 3725 gives hours 1 and "01:02:05"; 125 gives
    /// hours 0 and "02:05".
    /// </summary>
    private string GetHeartRecoveryTimeLeftString()
    {
        int timeLeft;
        timeLeft = MonoSingleton<GameController>.Instance.GetHeartRecoveryTimeLeft();
        if ( MonoSingleton<GameController>.Instance.IsInfinityLivesActive )
        {
            timeLeft = MonoSingleton<GameController>.Instance.InfinityLivesLastTime;
        }

        TimeSpan time = new TimeSpan( 0, 0, timeLeft );
        int hours = ( int ) Math.Floor( time.TotalHours );
        if ( hours > 0 )
        {
            return string.Format( "{0:00}:{1:00}:{2:00}", hours, time.Minutes, time.Seconds );
        }

        return string.Format( "{0:00}:{1:00}", time.Minutes, time.Seconds );
    }

    /// <summary>
    /// Shows exactly one of the two panels: keys when enable is true, horseshoes otherwise.
    /// </summary>
    public void EnableKeysAmountPanel( bool enable )
    {
        HorseshoePanel.SetActive( !enable );
        KeysPanel.SetActive( enable );
    }
    
    /// <summary>
    /// Turns the pause toggle off before making it non-interactable. boosterException keeps one
    /// panel booster unchanged, but separate boosters are always disabled. Booster changes happen
    /// only if canShowBoosterButton is already set, because SetBoostersInteractability returns
    /// early otherwise.
    /// </summary>
    public static void DisableButtons(bool disableBoosters = true, bool fromFUE = false, BoosterType? boosterException = null)
    {
        if ( MonoSingleton<HUDController>.HasInstance )
        {
            MonoSingleton<HUDController>.Instance.PauseButton.isOn = false;
            MonoSingleton<HUDController>.Instance.PauseButton.interactable = false;
            MonoSingleton<HUDController>.Instance.QuitButton.interactable = false;

            if ( disableBoosters )
            {
                SetBoostersInteractability( false, boosterException );
            }

            if ( fromFUE )
            {
                MonoSingleton<HUDController>.Instance._buttonsBlockedByFUE = true;
            }
        }
    }

    /// <summary>
    /// A non-FUE call made while the FUE block is set returns without changing anything. An FUE
    /// call clears the block. Boosters are then restored by ResetBoosterButtons from their lock and
    /// selection state, not simply switched on.
    /// </summary>
    public static void EnableButtons(bool fromFUE = false)
    {
        if ( MonoSingleton<HUDController>.HasInstance )
        {
            if ( !fromFUE && MonoSingleton<HUDController>.Instance._buttonsBlockedByFUE )
            {
                return;
            }
            
            if ( fromFUE && MonoSingleton<HUDController>.Instance._buttonsBlockedByFUE )
            {
                MonoSingleton<HUDController>.Instance._buttonsBlockedByFUE = false;
            }
            
            MonoSingleton<HUDController>.Instance.PauseButton.interactable = true;
            MonoSingleton<HUDController>.Instance.QuitButton.interactable = true;
            ResetBoosterButtons();
        }
    }

    /// <summary>
    /// Stops coroutines on this component, zeroes the energy bar, level and move counters, restores
    /// the goals text key and marks the gun as shown. ProgressPanel.ResetAll runs last, after the
    /// individual fields are set.
    /// </summary>
    public static void ResetToInitialState()
    {
        if(MonoSingleton<HUDController>.Instance != null)
        {
            MonoSingleton<HUDController>.Instance.StopAllCoroutines();
            MonoSingleton<HUDController>.Instance.EnergyBar.Value = 0;
            MonoSingleton<HUDController>.Instance.ProgressPanel.SetLevelNum( 0 );
            MonoSingleton<HUDController>.Instance.ProgressPanel.SetMovesCount( 0 );
            MonoSingleton<HUDController>.Instance.ProgressPanel.SetGoalsText("BlastGameUI.Goals");
            MonoSingleton<HUDController>.Instance._gunShown = true;

            MonoSingleton<HUDController>.Instance.ProgressPanel.ResetAll();
        }
    }
    
    public static void ResetProgress()
    {
        if(MonoSingleton<HUDController>.Instance != null)
        {
            MonoSingleton<HUDController>.Instance.ProgressPanel.ResetAll();
        }
    }

    public static UIEnergyBarBoosterElement GetEnergyBar()
    {
        return MonoSingleton<HUDController>.Instance == null ? null : MonoSingleton<HUDController>.Instance.EnergyBar;
    }

    public static UILevelProgressPanel GetProgressPanel()
    {
        return MonoSingleton<HUDController>.Instance == null ? null : MonoSingleton<HUDController>.Instance.ProgressPanel;
    }

    public static UIBoosterElementBase[] GetPanelBoosters()
    {
        return MonoSingleton<HUDController>.Instance == null ? null : MonoSingleton<HUDController>.Instance.PanelBoosters;
    }

    /// <summary>
    /// The static field is updated even when no HUD exists; the panel is updated only when one
    /// does.
    /// </summary>
    public static void SetLevelNum(int levelNum)
    {
        level = levelNum;
        if (MonoSingleton<HUDController>.Instance != null)
            MonoSingleton<HUDController>.Instance.ProgressPanel.SetLevelNum(levelNum);
    }

    public static void SetMovesCount(int count)
    {
        moves = count;
        if (MonoSingleton<HUDController>.Instance != null)
            MonoSingleton<HUDController>.Instance.ProgressPanel.SetMovesCount(count);
    }

    public static void SetTimeLeft(float time)
    {
        timeLeft = time;
        if (MonoSingleton<HUDController>.Instance != null)
            MonoSingleton<HUDController>.Instance.ProgressPanel.SetTimeLeft(timeLeft);
    }

    public static void SetTimeLimitMode(bool enabled)
    {
        if(MonoSingleton<HUDController>.Instance != null)
        {
            MonoSingleton<HUDController>.Instance.ProgressPanel.SetTimeLimitMode(enabled);
        }
    }

    /// <summary>
    /// The new slot starts with 0 collected out of needChips.
    /// </summary>
    public static void AddSlotToCollectPanel(int chipId, int needChips)
    {
        if (MonoSingleton<HUDController>.Instance != null)
        {
            UICollectTaskInfo slot = MonoSingleton<HUDController>.Instance.ProgressPanel.AddSlot(chipId);
            slot.SetData(0, needChips);
        }
    }

    /// <summary>
    /// Same as the overload above, but the slot starts at 0 with no needed count passed.
    /// </summary>
    public static void AddSlotToCollectPanel(int chipId)
    {
        if (MonoSingleton<HUDController>.Instance != null)
        {
            UICollectTaskInfo slot = MonoSingleton<HUDController>.Instance.ProgressPanel.AddSlot(chipId);
            slot.SetData(0);
        }
    }

    /// <summary>
    /// Returns null both when there is no HUD and when no slot matches id, so callers must handle a
    /// missing position.
    /// </summary>
    public static Vector3? GetCollectPanelSlotPos(int id)
    {
        if(MonoSingleton<HUDController>.Instance != null)
        {
            UICollectTaskInfo slot = MonoSingleton<HUDController>.Instance.ProgressPanel.GetSlot(id);
            if(slot != null)
            {
                return slot.GetPos();
            }
        }

        return null;
    }

    public static UICollectTaskInfo GetCollectPanelSlot(int id)
    {
        return MonoSingleton<HUDController>.Instance == null ? null : MonoSingleton<HUDController>.Instance.ProgressPanel.GetSlot(id);
    }

    /// <summary>
    /// The slot for id must already have been added through AddSlotToCollectPanel, since the result
    /// of GetSlot is used directly.
    /// </summary>
    public static void SetCollectPanelSlotData(int id, int count, int need)
    {
        if(MonoSingleton<HUDController>.Instance != null)
        {
            UICollectTaskInfo slot = MonoSingleton<HUDController>.Instance.ProgressPanel.GetSlot(id);
            slot.SetData(count, need);
        }
    }

    public static void SetCollectPanelSlotData(int id, int count)
    {
        if(MonoSingleton<HUDController>.Instance != null)
        {
            UICollectTaskInfo slot = MonoSingleton<HUDController>.Instance.ProgressPanel.GetSlot(id);
            slot.SetData(count);
        }
    }
    
    /// <summary>
    /// Shows the black carpet and lowers taskCanvas to sorting order 4, only if the carpet isn't
    /// already shown. It then tints every sprite under each cached Water item to 0.3 grey, which
    /// SpriteRenderer multiplies with the sprite's own colours. UnblurSlots reverses both steps.
    /// </summary>
    public static void BlurSlots()
    {
        if ( !MonoSingleton<HUDController>.Instance.BlackCarpet.IsShow() )
        {
            MonoSingleton<HUDController>.Instance.BlackCarpet.Show();
            MonoSingleton<HUDController>.Instance.taskCanvas.sortingOrder = 4;
        }
        
        if ( FieldAssistant.main.HasCachedItems( typeof( Water ) ) )
        {
            Color color = new Color( 0.3f, 0.3f, 0.3f, 1f );
            foreach ( MonoBehaviour water in FieldAssistant.main.GetCachedItems( typeof( Water ) ) )
            {
                foreach ( SpriteRenderer sr in water.GetComponentsInChildren<SpriteRenderer>() )
                {
                    sr.color = color;
                }
            }
        }
    }
    
    /// <summary>
    /// Restores taskCanvas to sorting order 250 and resets water sprites to white. The sorting
    /// order changes only when the carpet is currently shown.
    /// </summary>
    public static void UnblurSlots()
    {
        if ( MonoSingleton<HUDController>.Instance.BlackCarpet.IsShow() )
        {
            MonoSingleton<HUDController>.Instance.taskCanvas.sortingOrder = 250;
            MonoSingleton<HUDController>.Instance.BlackCarpet.Hide();
        }
        
        if ( FieldAssistant.main.HasCachedItems( typeof( Water ) ) )
        {
            foreach ( MonoBehaviour water in FieldAssistant.main.GetCachedItems( typeof( Water ) ) )
            {
                foreach ( SpriteRenderer sr in water.GetComponentsInChildren<SpriteRenderer>() )
                {
                    sr.color = Color.white;
                }
            }
        }
    }

    /// <summary>
    /// Spawns the popup under windowsRoot without keeping its world position. The z value is set to
    /// 0 before the world point is converted to a screen point, and the tween receives that point
    /// and the chain length before ShowElement starts it.
    /// </summary>
    public static void ShowExplosionChainPopup( Vector3 pos, int length )
    {
        if( MonoSingleton<HUDController>.Instance)
        {
            GameObject popup = Instantiate( MonoSingleton<HUDController>.Instance.ExplosionChainPopup, UIMainController.Instance.windowsRoot, false );
            UIExplosionChainPopupTween popupTween = popup.GetComponent<UIExplosionChainPopupTween>();
            pos.z = 0;
            pos = FieldCamera.WorldToScreenPoint( pos );
            popupTween.pos = pos;
            popupTween.length = length;
            popupTween.ShowElement();
        }
    }

    /// <summary>
    /// Hides the HUD, loads the level's tasks into the window, then schedules mShowTaskPanel for
    /// three seconds later. Invoke finds the method by its name string, so renaming mShowTaskPanel
    /// would stop the panel from appearing without any compile error.
    /// </summary>
    public static void ShowTaskPanel(int levelNum, float delay)
    {
        _taskPanelWindow = UIMainController.Instance.GetWindow<UITaskPanelWindow>("TaskPanel");
        
        HideHUD();
        
        _taskPanelWindow.SetData(LevelLoadController.GetLevelTasks(levelNum, string.Empty));
        MonoSingleton<HUDController>.Instance.Invoke("mShowTaskPanel", 3f);
    }

    /// <summary>
    /// Does nothing if HideTaskPanel already cleared the window before the three seconds passed.
    /// Otherwise it opens and slides in the panel, then schedules the hide for four seconds later.
    /// </summary>
    private void mShowTaskPanel()
    {
        if (_taskPanelWindow)
        {
            _taskPanelWindow.OpenWindow();
            
            _taskPanelWindow.GetComponent<UITweenMoveAnimation>().ShowElement();
            
            MonoSingleton<HUDController>.Instance.Invoke("mHideTaskPanel", 4);
        }
    }
    /// <summary>
    /// Runs the hide at once rather than waiting for the scheduled one.
    /// </summary>
    public static void HideTaskPanel()
    {
        MonoSingleton<HUDController>.Instance.mHideTaskPanel();
    }
    /// <summary>
    /// The field and HUD are shown again even when the window has already been cleared.
    /// </summary>
    private void mHideTaskPanel()
    {
        mShowField();

        if (_taskPanelWindow)
        {
            _taskPanelWindow.GetComponent<UITweenMoveAnimation>().HideElement();
            // CloseWindow is delayed two seconds so the hide tween can play. The reference is
            // dropped right away, so later show or hide calls leave this window alone.
            _taskPanelWindow.Invoke(nameof(_taskPanelWindow.CloseWindow), 2);
            _taskPanelWindow = null;
        }
    }

    /// <summary>
    /// Invoke by name string, so it runs after delay seconds; the default of 0 still waits for
    /// Invoke's scheduling.
    /// </summary>
    public static void ShowField(float delay = 0)
    {
        MonoSingleton<HUDController>.Instance.Invoke("mShowField", delay);
    }
    private void mShowField()
    {
        ShowHUD();
        MonoSingleton<Match3Engine.FieldCamera>.Instance.ShowField();
    }

    public static void ShowInventory(bool showHearts = false)
    {
        MonoSingleton<HUDController>.Instance.HeartsPanel.SetActive(true);
        MonoSingleton<HUDController>.Instance.UserPanelTrans.ShowElement();
    }

    public static void HideInventory()
    {
        if(MonoSingleton<HUDController>.Instance != null)
        {
            MonoSingleton<HUDController>.Instance.UserPanelTrans.HideElement();
        }
    }

    public static void ShowAlice(bool happy, string trigger = null)
    {
        UIMainController.Instance.GetWindow<UIMatch3AliceWindow>("Match3Alice").ShowAlice(happy, trigger);
    }

    public static void HideAlice(bool happy)
    {
        UIMainController.Instance.GetWindow<UIMatch3AliceWindow>("Match3Alice").HideAlice(happy);
    }

    public static void HideAlice()
    {
        UIMainController.Instance.GetWindow<UIMatch3AliceWindow>("Match3Alice").CloseWindow();
    }

    public static void ShowMole()
    {
        MonoSingleton<HUDController>.Instance.MoleAnimation.Show();
    }

    public static void HideMole()
    {
        MonoSingleton<HUDController>.Instance.MoleAnimation.Hide();
    }
    
    /// <summary>
    /// Moves the bar by a relative, blendable offset over 1.5 seconds, so it combines with any move
    /// already running instead of jumping to a fixed spot.
    /// </summary>
    public static void ShowGun()
    {
        if ( MonoSingleton<HUDController>.Instance._gunShown )
        {
            return;
        }

        MonoSingleton<HUDController>.Instance._gunShown = true;
        MonoSingleton<HUDController>.Instance.GunEnergyBar.DOBlendableLocalMoveBy( Vector3.up * GUN_HIDE_OFFSET, 1.5f );
    }
    
    public static void HideGun()
    {
        if ( !MonoSingleton<HUDController>.Instance._gunShown )
        {
            return;
        }

        MonoSingleton<HUDController>.Instance._gunShown = false;
        MonoSingleton<HUDController>.Instance.GunEnergyBar.DOBlendableLocalMoveBy( Vector3.down * GUN_HIDE_OFFSET, 1.5f );
    }

    /// <summary>
    /// canShowBoosterButton is set before ShowBoosterButtonPanel, which would otherwise return
    /// without showing anything.
    /// </summary>
    public static void ShowHUD()
    {
        MonoSingleton<HUDController>.Instance.ProgressPanelTrans.ShowElement();
        MonoSingleton<HUDController>.Instance.SettingsPanelTrans.ShowElement();
        MonoSingleton<HUDController>.Instance.canShowBoosterButton = true;
        ShowBoosterButtonPanel();
    }

    public static void HideHUD()
    {
        MonoSingleton<HUDController>.Instance.ProgressPanelTrans.HideElement();
        MonoSingleton<HUDController>.Instance.SettingsPanelTrans.HideElement();
        MonoSingleton<HUDController>.Instance.canShowBoosterButton = true;
        HideBoosterButtonPanel();
    }

    /// <summary>
    /// Does nothing while an FUE mask is active. Selected boosters are cleared before
    /// ResetBoosterButtons runs, because that method reads the selection to decide which buttons
    /// stay interactable. Visuals are refreshed and the water and task canvas are unblurred
    /// afterwards.
    /// </summary>
    public void resetBoosterButtons()
    {
        Match3Engine.FUEController fue = SessionAssistant.fue;
        if(fue != null && fue._currMask != null)
        {
            return;
        }

        SessionAssistant.logic.ClearSelectedBoosters();
        ResetBoosterButtons();
        RefreshBoosterButtons();
        UnblurSlots();
    }

    /// <summary>
    /// With a GameController, a panel button is interactable only if its booster is unlocked and
    /// either no panel booster is selected or this one is. Example: with Lasso selected, only an
    /// unlocked Lasso button stays active in the panel. Separate boosters depend only on their lock
    /// state. Without a GameController every button is enabled.
    /// </summary>
    public static void ResetBoosterButtons()
    {
        if ( MonoSingleton<GameController>.HasInstance )
        {
            bool boosterSelected = MonoSingleton<HUDController>.Instance.PanelBoosters.Any( b => MonoSingleton<GameController>.Instance.IsBoosterSelected( b.boosterType ) );
            foreach ( UIBoosterElementBase boosterElement in MonoSingleton<HUDController>.Instance.PanelBoosters )
            {
                bool locked = MonoSingleton<GameController>.Instance.IsBoosterLocked( boosterElement.boosterType );
                bool disabledForSelection = boosterSelected && !MonoSingleton<GameController>.Instance.IsBoosterSelected( boosterElement.boosterType );
                boosterElement.boosterButton.interactable = !locked && !disabledForSelection;
            }
            
            foreach ( UIBoosterElementBase boosterElement in MonoSingleton<HUDController>.Instance.SeparateBoosters )
            {
                boosterElement.boosterButton.interactable = !MonoSingleton<GameController>.Instance.IsBoosterLocked( boosterElement.boosterType );
            }
        }
        else
        {
            foreach ( UIBoosterElementBase boosterElement in MonoSingleton<HUDController>.Instance.PanelBoosters )
            {
                boosterElement.boosterButton.interactable = true;
            }

            foreach ( UIBoosterElementBase boosterElement in MonoSingleton<HUDController>.Instance.SeparateBoosters )
            {
                boosterElement.boosterButton.interactable = true;
            }
        }
    }

    /// <summary>
    /// With a GameController, the panel slides in only if at least one panel booster is unlocked,
    /// and each unlocked separate booster that has a move tween slides in on its own. Without a
    /// GameController, the panel boosters' parents are activated and everything is shown.
    /// </summary>
    public static void ShowBoosterButtonPanel()
    {
        if(!MonoSingleton<HUDController>.Instance.canShowBoosterButton)
        {
            return;
        }
        
        bool show = false; 

        if ( MonoSingleton<GameController>.HasInstance )
        {
            foreach ( UIBoosterElementBase boosterElement in MonoSingleton<HUDController>.Instance.PanelBoosters )
            {
                bool locked = MonoSingleton<GameController>.Instance.IsBoosterLocked( boosterElement.boosterType );
                show |= !locked;
            }
            
            foreach ( UIBoosterElementBase boosterElement in MonoSingleton<HUDController>.Instance.SeparateBoosters )
            {
                if ( !MonoSingleton<GameController>.Instance.IsBoosterLocked( boosterElement.boosterType ) )
                {
                    UITweenMoveAnimation moveAnim = boosterElement.GetComponent<UITweenMoveAnimation>();
                    if ( moveAnim != null )
                    {
                        moveAnim.ShowElement();
                    }
                }
            }
        }
        else
        {
            show = true;
            foreach ( UIBoosterElementBase boosterElement in MonoSingleton<HUDController>.Instance.PanelBoosters )
            {
                boosterElement.transform.parent.gameObject.SetActive( true );
            }

            foreach ( UIBoosterElementBase boosterElement in MonoSingleton<HUDController>.Instance.SeparateBoosters )
            {
                UITweenMoveAnimation moveAnim = boosterElement.GetComponent<UITweenMoveAnimation>();
                if ( moveAnim != null )
                {
                    moveAnim.ShowElement();
                }
            }
        }

        if ( show )
        {
            MonoSingleton<HUDController>.Instance.BoosterPanelTrans.ShowElement();
        }
    }

    /// <summary>
    /// Leaves only buttons of the given type interactable, in both the panel and the separate
    /// boosters.
    /// </summary>
    public static void SelectBooster(BoosterType boosterType)
    {
        if(!MonoSingleton<HUDController>.Instance.canShowBoosterButton)
        {
            return;
        }

        foreach ( UIBoosterElementBase boosterElement in MonoSingleton<HUDController>.Instance.PanelBoosters )
        {
            boosterElement.boosterButton.interactable = boosterElement.boosterType == boosterType;
        }
        
        foreach ( UIBoosterElementBase boosterElement in MonoSingleton<HUDController>.Instance.SeparateBoosters )
        {
            boosterElement.boosterButton.interactable = boosterElement.boosterType == boosterType;
        }
    }
    
    /// <summary>
    /// The exception applies only when disabling and only to panel boosters; separate boosters
    /// always follow enable.
    /// </summary>
    public static void SetBoostersInteractability( bool enable, BoosterType? disableException = null )
    {
        if ( !MonoSingleton<HUDController>.Instance.canShowBoosterButton )
        {
            return;
        }

        foreach ( UIBoosterElementBase boosterElement in MonoSingleton<HUDController>.Instance.PanelBoosters )
        {
            if ( disableException != null && !enable )
            {
                if ( boosterElement.boosterType == disableException && disableException != null )
                {
                    continue;
                }
            }
            boosterElement.boosterButton.interactable = enable;
        }
        
        foreach ( UIBoosterElementBase boosterElement in MonoSingleton<HUDController>.Instance.SeparateBoosters )
        {
            boosterElement.boosterButton.interactable = enable;
        }
    }

    private static bool NeedBlurSlots(BoosterType boosterType)
    {
        return boosterType == BoosterType.Beehive ||
               boosterType == BoosterType.Lasso ||
               boosterType == BoosterType.MowingMachine ||
               boosterType == BoosterType.Bull ||
               boosterType == BoosterType.Mole || 
               boosterType == BoosterType.Mill;
    }

    /// <summary>
    /// Unlike the show path, this isn't gated by canShowBoosterButton, so it always slides out the
    /// panel and every separate booster that has a move tween.
    /// </summary>
    public static void HideBoosterButtonPanel()
    {
        MonoSingleton<HUDController>.Instance.BoosterPanelTrans.HideElement();
        
        foreach ( UIBoosterElementBase boosterElement in MonoSingleton<HUDController>.Instance.SeparateBoosters )
        {
            UITweenMoveAnimation moveAnim = boosterElement.GetComponent<UITweenMoveAnimation>();
            if ( moveAnim != null )
            {
                moveAnim.HideElement();
            }
        }
    }

    /// <summary>
    /// Asks every panel and separate booster element to redraw itself; interactability is left
    /// unchanged.
    /// </summary>
    public static void RefreshBoosterButtons()
    {
        foreach ( UIBoosterElementBase boosterElement in MonoSingleton<HUDController>.Instance.PanelBoosters )
        {
            boosterElement.UpdateElement();
        }
        
        foreach ( UIBoosterElementBase boosterElement in MonoSingleton<HUDController>.Instance.SeparateBoosters )
        {
            boosterElement.UpdateElement();
        }
    }

    /// <summary>
    /// Ignored during FUE or once the session logic reports the level finished; otherwise opens the
    /// locked-element popup.
    /// </summary>
    public void OnLockedElementClick()
    {
        if(SessionAssistant.IsFueActive || SessionAssistant.logic.IsFinished)
        {
            return;
        }

        UIMainController.Instance.GetWindow<UILockedElementPopup>("LockedElementPopup").OpenWindow();
    }
}
