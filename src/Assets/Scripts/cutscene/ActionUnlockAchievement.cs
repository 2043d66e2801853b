/*
 * Tries to complete one one-shot achievement through the Achievements singleton, when it exists,
 * and finishes at once. The achievement comes from the "achievementid" XML element, parsed by enum
 * name without regard to letter case. ForceFinish unlocks before calling base.ForceFinish, whereas
 * Start calls base.Start first.
 */
using System;
using System.Xml;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    class ActionUnlockAchievement: ActionBase
    {
        /// <summary>
        /// Holds the zero value of AchievementId until ReadXml sets it.
        /// </summary>
        public AchievementId achievementId;

        public override void Start()
        {
            base.Start();

            UnlockAchievement();

            Finish();
        }

        public override void Finish()
        {
            base.Finish();
        }

        public override void ForceFinish()
        {
            UnlockAchievement();

            base.ForceFinish();
        }

        private void UnlockAchievement()
        {
            if (Achievements.HasInstance)
            {
                Achievements.Instance.TryCompleteOneShotAchievement(achievementId);
            }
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
                        case "achievementid":
                            // Names match in any letter case. An unknown name or empty text
                            // throws, so ReadXml logs the error and returns false.
                            achievementId = (AchievementId)Enum.Parse(typeof(AchievementId), value, true);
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
                // Logs the last element name and value read, which points at the entry that
                // failed.
                Debug.LogError(ex.Message);
                Debug.LogErrorFormat("{0} {1}", str, value);
            }

            return false;
        }
    }
}
