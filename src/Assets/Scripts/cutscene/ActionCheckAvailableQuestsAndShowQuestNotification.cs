/*
 * Cutscene action that shows the quest notification for the first listed quest that is Available,
 * refreshes the game window's quest count and finishes, all inside Start. The animationType choice
 * is passed on as a flag that is true only for Right.
 */
using System.Collections.Generic;
using Assets.Scripts.Quests;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    public class ActionCheckAvailableQuestsAndShowQuestNotification : ActionBase
    {
        public enum AnimationType
        {
            Left,
            Right
        }
        public List<string> newQuestsName;
        public float duration;
        public AnimationType animationType;

        private UIQuestNotification _questNotification;
        private int index;

        public override void Start()
        {
            base.Start();
            ShowNotification();
            Finish();
        }

        public override void Finish()
        {
            base.Finish();
        }

        /// <summary>
        /// Resets the camera follow target when a camera controller exists, then runs the whole
        /// Start, so the notification is still shown.
        /// </summary>
        public override void ForceFinish()
        {
            if(CameraController.Instance != null)
            CameraController.Instance.ResetTargetTransform();
            Start();
        }

        void ShowNotification()
        {
            for (int i = 0; i < newQuestsName.Count; i++)
            {
                var questCode = newQuestsName[i];
                var questToShow = MonoSingleton<QuestSystem>.Instance.GetQuestByName(questCode);
                // A name that finds no quest ends the search there, so later names are not
                // checked.
                if (questToShow == null)
                {
                    return;
                }

                if (questToShow.Status == Quest.State.Available)
                {
                    var gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
                    _questNotification = gameWindow.questNotification;
                    _questNotification.ShowNotification(questToShow, duration, animationType == AnimationType.Right);
                    var questCount = gameWindow.questCountNotification;
                    questCount.UpdateCount();
                    // Only one notification is shown per run: the first Available quest ends the
                    // loop.
                    return;
                }
            }
        }
    }
}
