/*
 * Save-conflict popup that shows local and server progress side by side and reports the player's
 * choice through SelectCallBack. SetMainData fills the texts before the popup is shown.
 * SelectCallBack must be assigned before either choice button is used, since it is invoked without
 * a null check.
 */
using System;
using TMPro;
using UnityEngine;

public class UISavesResolver : UIPopupWindow {
    public TMP_Text currentLevelText;
    public TMP_Text currentCoinsText;
    public TMP_Text currentStarsText;

    public TMP_Text serverLevelText;
    public TMP_Text serverCoinsText;
    public TMP_Text serverStarsText;

    /// <summary>
    /// Receives true when the player keeps the local game and false when the player takes the
    /// server saves.
    /// </summary>
    public Action<bool> SelectCallBack;

    private SavesMainData _localMainData;
    private SavesMainData _serverMainData;

    public void SetMainData(SavesMainData local, SavesMainData server) {
        _localMainData = local;
        _serverMainData = server;

        currentCoinsText.text = local.coins.ToString();
        currentStarsText.text = local.stars.ToString();
        currentLevelText.text = local.level.ToString();

        serverCoinsText.text = server.coins.ToString();
        serverStarsText.text = server.stars.ToString();
        serverLevelText.text = server.level.ToString();
    }

    public void SelectCurrentGame() {
        SelectCallBack.Invoke(true);
        CloseWindow();
    }

    public void SelectServerSaves() {
        SelectCallBack.Invoke(false);
        CloseWindow();
    }
}
