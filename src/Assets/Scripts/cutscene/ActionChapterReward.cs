/*
 * Cutscene action that opens the chapter reward mail popup and waits for the player to accept it.
 * GetReward builds the mail id from the parent chapter id and tags any coin reward as coming from
 * location completion. It registers the popup prefab if the UI lacks it, then opens the popup with
 * a close callback. The first particle object is hidden while this happens and shown again
 * afterwards. Only an Accepted close reports the chapter to analytics and finishes; ReadXml forces
 * the stage to wait for it.
 */
using System;
using System.Linq;
using System.Xml;
using Assets.Scripts.Quests;
using RanchoBlastAnalytics;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Scripts.Cutscene
{
    internal class ActionChapterReward : ActionBase {
        private Mail _mail;
        public bool showCharacter1;
        public bool showCharacter2;
        public string clouds;

        public override void Start() {
            base.Start();
            GetReward();
        }

        /// <summary>
        /// The base force logic runs first, and the popup is still opened afterwards.
        /// </summary>
        public override void ForceFinish() {
            base.ForceFinish();
            GetReward();
        }

        void GetReward() {
            DisableClouds(false);
            var chapterId = ParentQuest.ParentDay.ParentChapter.Id;
            // For a chapter id of "Ch1", the mail id is "Ch1Reward".
            var mailId = string.Format("{0}Reward", chapterId);
            _mail = MonoSingleton<GameController>.Instance.MailSystem.GetMailById(mailId);
            // Only the first coin reward found is tagged; other reward kinds keep their source.
            var coinsReward = _mail.Rewards.FirstOrDefault(r => r is CoinsMailReward) as CoinsMailReward;
            if (coinsReward != null) {
                coinsReward.Source = CurrencySource.LocationComplete;
            }

            // The prefab under Resources/MailWindows is added as a child popup of the game window
            // only when no window with that name exists; later runs reuse it.
            if (!UIMainController.Instance.HasWindow(_mail.PrefabName))
            {
                var mailPrefab = Resources.Load<GameObject>("MailWindows/" + _mail.PrefabName);
                var gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
                gameWindow.AddChildPopup(mailPrefab.GetComponent<UIBaseWindow>());
            }

            var rewardPrefab =
                UIMainController.Instance.GetWindow<UIChapterCompleteRewardPopup>(_mail.PrefabName);
            rewardPrefab.OpenMailPopup(_mail, OnCloseMailPopupWindow, showCharacter1, showCharacter2);
            DisableClouds(true);
        }

        void OnCloseMailPopupWindow(PopupCallbackParameters obj) {
            // Any other close type returns here and leaves the action running.
            if (obj.CallbackType != PopupCallbackType.Accepted) {
                return;
            }
            if (_mail != null)
            {
                MonoSingleton<RanchoBlastAnalyticsController>.Instance.LocationRestored(ParentQuest.ParentDay.ParentChapter.Id);
            }
            Finish();
        }

        /// <summary>
        /// Toggles the first entry of the particle controller's list; a missing controller or an
        /// empty list is logged instead of interrupting the reward flow.
        /// </summary>
        void DisableClouds(bool flag) {
            try {
                var particles = MonoSingleton<ParticleController>.Instance.particles;
                particles[0].gameObject.SetActive(flag);
            }
            catch (Exception ex) {
                Debug.LogError(ex);
            }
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
