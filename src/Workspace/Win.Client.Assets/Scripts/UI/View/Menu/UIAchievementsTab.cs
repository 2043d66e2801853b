/*
 * Keeps the journal's achievements highlight in step with this tab's toggle. Turning the tab off,
 * or disabling it, raises the highlight when new achievements exist. Turning it on clears the
 * highlight and refreshes the achievements list.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAchievementsTab : MonoBehaviour 
{
        // Unity Methods

        private Toggle _toggle;

        private void Awake()
        {
                _toggle = GetComponent<Toggle>();

                _toggle.onValueChanged.AddListener(OnToggle);
        }

        private void OnEnable()
        {
                // The toggle's current state is applied here because onValueChanged does not fire
                // when the object is enabled.
                OnToggle(_toggle.isOn);
        }

        private void OnDisable()
        {
                // Leaving the tab counts as switching it off.
                OnToggle(false);
        }

        private void OnToggle(bool isOn)
        {
                if (!isOn && Achievements.HasNewAchievements())
                {
                        UIQuestJournalWindow window =
                        UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");
                 
                        // Unity's object test fails for a missing or destroyed window, which is
                        // then skipped.
                        if (window)
                        {
                                window.HighlightAchievements = true;
                        }
                }

                if (isOn)
                {
                        UIQuestJournalWindow window =
                        UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");

                        if (window)
                        {
                                window.HighlightAchievements = false;
                                window.UpdateAchievements();
                        }
                }
        }
}
