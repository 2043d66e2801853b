/*
 * Cutscene action that opens the daily reward mail popup for the parent quest's day and finishes
 * when the popup closes. GetReward builds the mail id from the chapter and day ids and registers
 * the popup prefab from Resources/MailWindows if the UI lacks it. It then opens the popup with a
 * close callback. Any close type claims the mail and finishes the action, and ReadXml forces the
 * stage to wait for it.
 */
using System;
using System.Xml;
using Assets.Scripts.Quests;
using RanchoBlastAnalytics;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Scripts.Cutscene
{
    internal class ActionDailyReward : ActionBase {
        private Mail _mail;
        
        public override void Start() {
            base.Start();
            GetReward();
        }

        public override void ForceFinish() {
            base.ForceFinish();
            GetReward();
        }

        void GetReward() {
            var chapterId = ParentQuest.ParentDay.ParentChapter.Id;
            var day = ParentQuest.ParentDay.Id;
            // Chapter id "Ch1" and day id 2 give the mail id "Ch1Day2Reward".
            var mailId = string.Format("{0}Day{1}Reward", chapterId, day);
            _mail = MonoSingleton<GameController>.Instance.MailSystem.GetMailById(mailId);
            
            if (!UIMainController.Instance.HasWindow(_mail.PrefabName))
            {
                var mailPrefab = Resources.Load<GameObject>("MailWindows/" + _mail.PrefabName);
                var gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
                gameWindow.AddChildPopup(mailPrefab.GetComponent<UIBaseWindow>());
            }

            var rewardPrefab =
                UIMainController.Instance.GetWindow<UIBaseMailPopup>(_mail.PrefabName);
            rewardPrefab.OpenMailPopup(_mail, OnCloseMailPopupWindow);
        }

        void OnCloseMailPopupWindow(PopupCallbackParameters obj) {
            // The close type is not checked here, so every close claims the mail, with true passed
            // to ClaimMail.
            if (_mail != null) {
                MonoSingleton<GameController>.Instance.ClaimMail(_mail, true);
            }
            Finish();
        }

        public override bool ReadXml(XmlReader subtree, Quest parent, ActionStage stage)
        {
            base.ReadXml(subtree, parent, stage);
            // Forced to false whatever the XML says, so the stage waits for the popup callback.
            DoNotWaitForFinish = false;
            return true;
        }
    }
}
