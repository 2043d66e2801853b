/*
 * Turns the game controller's current winning streak into a true or false condition state. The
 * condition passes when the streak is at least a threshold read from a stage's XML definition.
 */
using System;
using System.Xml;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    internal class ActionConditionWinningStreak : ActionConditionBase
    {
        #region Properties (1) 

        /// <summary>
        /// The threshold is compared inclusively. It stays 0 unless a minvalue element is read, so
        /// a streak of 0 already passes.
        /// </summary>
        public int minValue;

        #endregion Properties 

        #region Constructors (1) 

        public ActionConditionWinningStreak()
        {

        }

        #endregion Constructors 

        #region Methods (2) 

        // Public Methods (2) 

        public override void Update()
        {
            _state = MonoSingleton<GameController>.Instance.GetWinningStreakValue() >= minValue;
        }

        public override bool ReadXml(XmlReader subtree, ActionStage parent)
        {
            base.ReadXml(subtree, parent);
            string name = string.Empty;
            string value = string.Empty;

            try
            {
                subtree.MoveToContent();
                while (subtree.Read())
                {
                    if (subtree.NodeType != XmlNodeType.Element) continue;
                    name = subtree.Name;
                    // Steps from the element onto its content node so the element's text becomes
                    // the value. A parse error from Convert lands in the catch and makes the
                    // method return false.
                    subtree.Read();
                    value = subtree.Value;

                    switch (name)
                    {
                        case "minvalue":
                            minValue = Convert.ToInt32(value);
                            break;
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }
            return false;
        }
        #endregion Methods 
    }
}
