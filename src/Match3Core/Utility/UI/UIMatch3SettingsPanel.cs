/*
 * Settings panel shown during a match-3 session. When enabled, and only if an AudioManager exists,
 * it copies the current sound and music state into the two toggles. The close button starts a
 * pause coroutine. It locks input, waits until the session reports it can finish, and stops there
 * if the level is already complete. Otherwise it hides the field, pauses the session, refills the
 * quit window with the main tasks and opens it. Each toggle forwards its value to both
 * AudioManager and AudioAssistant.
 */
using System.Collections;
using Match3Engine;
using UnityEngine;
using UnityEngine.UI;

public class UIMatch3SettingsPanel : MonoBehaviour
{
    public Toggle MuteSoundButton;
    public Toggle MuteMusicButton;

    /// <summary>
    /// Set while the pause coroutine runs so repeated close clicks don't start a second one.
    /// </summary>
    bool isPaused;
    UIQuitMatch3Window window;

    void OnEnable()
    {
        if (!MonoSingleton<AudioManager>.HasInstance)
            return;
        MuteSoundButton.isOn = MonoSingleton<AudioManager>.Instance.IsSoundOn();
        MuteMusicButton.isOn = MonoSingleton<AudioManager>.Instance.IsMusicOn();
    }

    public void OnButtonCloseMatch3Click()
    {
        if (isPaused)
            return;
        
        isPaused = true;
        StartCoroutine(Pause());
    }

    IEnumerator Pause()
    {
        ControlAssistant.LockInput();
        
        yield return StartCoroutine(Utils.WaitFor(() => MonoSingleton<SessionAssistant>.Instance.CanIFinish(), 0.5f));

        // A completed level never reaches the quit window.
        if (SessionAssistant.logic.IsComplete)
            yield break;
        
        yield return StartCoroutine(MonoSingleton<FieldCamera>.Instance.HideFieldRoutine());

        MonoSingleton<SessionAssistant>.Instance.PauseSession();
        
        window = UIMainController.Instance.GetWindow<UIQuitMatch3Window>("QuitMatch3PopUp");
        var collectionLogic = SessionAssistant.logic;
        if (collectionLogic != null)
        {
            // The quit window's SetData appends items, so old ones are destroyed first to avoid
            // duplicates across repeated pauses.
            foreach (Transform t in window.TaskItemsContainer)
            {
                Destroy(t.gameObject);
            }
            window.SetData(collectionLogic.GetMainTaskList());
        }
        window.OpenWindow();

        // Cleared only after the window is open, so clicks during the whole sequence are ignored.
        isPaused = false;
    }

    public void OnButtonMuteEffectAudioClick (bool value)
    {
        MonoSingleton<AudioManager>.Instance.SwitchSound(value, true);
        AudioAssistant.SwitchSound(value);
    }

    public void OnButtonMuteMusicClick(bool value)
    {
        MonoSingleton<AudioManager>.Instance.SwitchMusic(value, true);
        AudioAssistant.SwitchMusic(value);
    }
}
