/*
 * Popup that offers to skip a quest's timer, showing quest-specific or default texts, a live
 * countdown with the current skip price, and an optional character prefab. Accepting asks the
 * quest to skip its timer. On success it closes with Accepted; on failure it opens the bank popup
 * on top and stays open. The character prefab is loaded from the common resources bundle and
 * parented under characterImageRoot, replacing the one shown before.
 */
using Assets.Scripts.Quests;
using Assets.Scripts.Utilities;
using System;
using TMPro;
using UnityEngine;

public class UISpeedUpPopup : UIPopupWindow {
    public TMP_Text titleTextElement;
    public TMP_Text descriptionTextElement;
    public TMP_Text timerTextElement;
    public TMP_Text buttonTextElement;
    public TMP_Text skipPriceTextElement;

    public UIUpdater timerUpdater;

    public Transform characterImageRoot;

    private Quest _targetQuest;

    private string _prevCharacterImageName = null;
    private GameObject _goCharacterImage = null;

    /// <summary>
    /// Looks up the quest id followed by .SpeedUpPopup.Title or .Text in the Quests section, so id
    /// Q7 gives Q7.SpeedUpPopup.Title, and falls back to the Common key when it is missing. The
    /// button text always comes from Common.
    /// </summary>
    public void OpenPopup(Action<PopupCallbackParameters> callback, Quest targetQuest) {
        string title = string.Format("{0}.SpeedUpPopup.Title", targetQuest.Id);
        string titleText = Language.Has(title, "Quests") ? Language.Get(title, "Quests") : Language.Get("SpeedUpPopup.Title", "Common");

        string text = string.Format("{0}.SpeedUpPopup.Text", targetQuest.Id);
        string descriptionText = Language.Has(text, "Quests") ? Language.Get(text, "Quests") : Language.Get("SpeedUpPopup.Text", "Common");

        string buttonText = Language.Get("SpeedUpPopup.ButtonText", "Common");

        OpenPopup(callback, targetQuest, titleText, descriptionText, buttonText);
    }

    /// <summary>
    /// The base OpenPopup runs first so the callback and input lock are set before the texts, timer
    /// and image are filled.
    /// </summary>
    public void OpenPopup(Action<PopupCallbackParameters> callback, Quest targetQuest, string titleText, string descriptionText, string buttonText) {
        this.OpenPopup(callback);
        this._targetQuest = targetQuest;
        this.titleTextElement.text = titleText;
        this.descriptionTextElement.text = descriptionText;
        this.buttonTextElement.text = buttonText;

        timerUpdater.StartUpdater(UpdateTimer);
        UpdateCharacterImage();
    }

    public void OnAcceptButtonClick() {
        // A false result from SkipTimer sends the player to the bank popup instead of closing this
        // one.
        bool result = _targetQuest.SkipTimer();

        if (result) {
            CloseWindow(new PopupCallbackParameters() {
                CallbackType = PopupCallbackType.Accepted
            });
        } else {
            UIBankPopup popup = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
            popup.OpenPopup((callback) => {
                
            });
        }
    }

    /// <summary>
    /// Once the remaining time reaches zero the timer text keeps its last value, while the skip
    /// price text is rewritten on every tick.
    /// </summary>
    private void UpdateTimer() {
        int remainingTime = _targetQuest.GetRemainingTime();
        if (remainingTime > 0) {
            timerTextElement.text = TextUtils.SecondsToText(remainingTime);
        }
        int skipTimerPrice = _targetQuest.GetSkipPrice();
        skipPriceTextElement.text = skipTimerPrice.ToString();
    }

    /// <summary>
    /// With no character name, any shown image is removed. Otherwise the old image is destroyed
    /// before the new prefab is loaded.
    /// </summary>
    private void UpdateCharacterImage() {
        if (string.IsNullOrEmpty(_targetQuest.SpeedupCharacter)) {
            RemovePreviousCharacterImage();
            return;
        }

        if (_targetQuest.SpeedupCharacter.Equals(_prevCharacterImageName))
            return;

        // Загрузка нового image
        RemovePreviousCharacterImage();

        GameObject characterPrefab = MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<GameObject>(
            "commonresources", "DialoguePrefabs", _targetQuest.SpeedupCharacter, "prefab", false);
        // A missing prefab leaves no image, because the previous one is already gone.
        if (characterPrefab == null)
            return;

        _goCharacterImage = Instantiate(characterPrefab);
        _goCharacterImage.transform.SetParent(characterImageRoot, false);
        SetCharacterImageDirty();
    }

    /// <summary>
    /// The reference is cleared so a later call does not destroy the same object again.
    /// </summary>
    private void RemovePreviousCharacterImage() {
        if (_goCharacterImage != null) {
            Destroy(_goCharacterImage);
            _goCharacterImage = null;
        }
    }

    // Filthiest hack
    private void SetCharacterImageDirty() {
        // Deactivating and then reactivating the root makes Unity run OnDisable and OnEnable on it
        // and its children, so the newly added child is treated as freshly enabled.
        characterImageRoot.gameObject.SetActive(false);
        characterImageRoot.gameObject.SetActive(true);
    }
}
