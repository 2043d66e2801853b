/*
 * Cutscene action that moves a named building to a given progress skin through the location
 * manager and completes in the same frame. Start and ForceFinish both apply the step; ForceFinish
 * applies it after the base call. Update does nothing because there is nothing to wait for.
 * ReadXml fills BuildingName, ProgressSkin and the wait flag from the child elements of the
 * action's XML node.
 */
using System;
using System.Xml;
using Assets.Scripts.Quests;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    class ActionBuildingProgress : ActionBuildingBase
    {
        
        /// <summary>
        /// Skin identifier handed to the location manager, taken from the "step" element rather
        /// than an element of the same name.
        /// </summary>
        public string ProgressSkin;
       
        public override void Start()
        {
            base.Start();
            // The step is applied before Finish, so the building has already changed when the
            // action reports completion.
            StepProgress();
            Finish();
        }


        public override void Finish()
        {
            base.Finish();
        }

        public override void Update()
        {
          
        }

        public override void ForceFinish()
        {
            base.ForceFinish();

            StepProgress();
        }

        void StepProgress()
        {
            MonoSingleton<GameController>.Instance.Locations.ProgressBuilding(BuildingName, ProgressSkin);
        }

        #region Xml

        /// <summary>
        /// The base reader runs first, then each child element's text is stored by element name. A
        /// conversion error is logged with the element name and value, and the method returns
        /// false.
        /// </summary>
        public override bool ReadXml(XmlReader subtree, Quest parent, ActionStage stage)
        {
            base.ReadXml(subtree, parent, stage);
            var localName = string.Empty;
            var value = string.Empty;

            try
            {
                subtree.MoveToContent();
                while (subtree.Read())
                {
                    if (subtree.NodeType != XmlNodeType.Element)
                    {
                        continue;
                    }
                    localName = subtree.Name;
                    // One more Read moves from the element onto its text node, whose Value is the
                    // setting.
                    subtree.Read();
                    value = subtree.Value;
                    switch (localName)
                    {
                        case "building":
                            BuildingName = value;
                            break;
                        case "step":
                            ProgressSkin = value;
                            break;
                        case "donotwaitforfinish":
                            // Convert.ToBoolean accepts "true" or "false" in any letter case;
                            // other text throws and ends up in the catch below.
                            DoNotWaitForFinish = Convert.ToBoolean(value);
                            break;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.Message);
                Debug.LogErrorFormat("{0} {1}", localName, value);
            }
            return false;
        }

        #endregion
    }
}
