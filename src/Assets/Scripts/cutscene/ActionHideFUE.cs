/*
 * Unloads one named FUE stage from the UI window registered as "GameFUE" when a cutscene reaches
 * this action. Start unloads and then finishes at once, so the sequence never waits on it, and
 * ForceFinish unloads after the base handling. ReadXml has to run first, because it is what fills
 * in the stage name.
 */
using System;
using System.Xml;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    class ActionHideFUE: ActionBase
    {
        public string _stageName;

        private UIGameFUEWindow _fueWindow;

        public override void Start()
        {
            base.Start();

            HideFUE();

            Finish();
        }

        public override void ForceFinish()
        {
            base.ForceFinish();

            HideFUE();
        }

        public void HideFUE()
        {
            _fueWindow = UIMainController.Instance.GetWindow<UIGameFUEWindow>("GameFUE");
            _fueWindow.UnloadFUE(_stageName);
        }

        public override bool ReadXml(XmlReader subtree, Assets.Scripts.Quests.Quest parent, ActionStage stage)
        {
            base.ReadXml(subtree, parent, stage);

            // Both start empty so the catch block can log them even when the failure comes before
            // any element has been read.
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

                    // Steps onto the element's content so that Value is its text. Any element name
                    // not matched below is ignored.
                    subtree.Read();
                    value = subtree.Value;

                    switch (str)
                    {
                        case "stagename":
                            _stageName = value;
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
