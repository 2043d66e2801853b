/*
 * Unlocks an animal area in the game journal and then opens the "AreaRewardPopup" with the area
 * id, reward amount and currency type. Start does not finish by itself. Finish runs only from the
 * popup's close callback, so the action stays running until the popup is closed. ForceFinish
 * unlocks again and reopens the popup.
 */
using Assets.Scripts.Cutscene;
using System;
using System.Xml;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    class ActionUnlockAnimalAreaJournal: ActionBase
    {
        public string areaId;
        /// <summary>
        /// These two values only go to the popup's SetData. ReadXml sets neither, so from XML alone
        /// they stay 0 and the zero currency value.
        /// </summary>
        public int rewardValue;
        public SoftCurrencyType currencyType;

        private UIAreaRewardPopup areaRewardPopup;

        public override void Start()
        {
            base.Start();

            UnlockAnimalAreaJournal();
            ShowPopup();
        }

        public override void Finish()
        {
            base.Finish();
        }

        public override void ForceFinish()
        {
            base.ForceFinish();

            UnlockAnimalAreaJournal();
            ShowPopup();
        }

        private void UnlockAnimalAreaJournal()
        {
            MonoSingleton<GameController>.Instance.Journal.UnlockAnimalArea(areaId);
        }

        /// <summary>
        /// Close callback given to OpenPopup. Its parameters are ignored, and any close finishes
        /// the action.
        /// </summary>
        private void OnCloseUnlockPopup(PopupCallbackParameters parameters)
        {
            Finish();
        }

        private void ShowPopup()
        {
            areaRewardPopup = UIMainController.Instance.GetWindow<UIAreaRewardPopup>("AreaRewardPopup");
            areaRewardPopup.SetData(areaId, rewardValue, currencyType);
            areaRewardPopup.OpenPopup(OnCloseUnlockPopup);
        }

        public override bool ReadXml(XmlReader subtree, Assets.Scripts.Quests.Quest parent, ActionStage stage)
        {
            base.ReadXml(subtree, parent, stage);

            string str = String.Empty;
            string value = String.Empty;

            try
            {
                subtree.MoveToContent();
                while (subtree.Read())
                {
                    if (subtree.NodeType != XmlNodeType.Element)
                        continue;

                    str = subtree.Name;

                    subtree.Read();
                    value = subtree.Value;

                    switch (str)
                    {
                        // The area id is taken as raw text; reward and currency have no case in
                        // this switch.
                        case "areaid":
                            areaId = value;
                            break;
                        case "donotwaitforfinish":
                            this.DoNotWaitForFinish = Convert.ToBoolean(value);
                            break;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.Message);
                Debug.LogErrorFormat("{0} {1}", str, value);
            }

            return false;
        }
    }
}
