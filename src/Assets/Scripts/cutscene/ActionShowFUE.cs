/*
 * Opens the "GameFUE" window and loads a named FUE stage, unless GameController reports that the
 * stage does not need showing. When _finishAfterFUE is false, Start finishes at once. When it is
 * true, the action subscribes to the window's state changes and finishes only when the window
 * reports Closed. Every Finish records the stage through FueWatched. A positive _uiRaycasterDelay
 * switches off the UI graphic raycaster on start and switches it back on after that delay.
 */
using System;
using System.Xml;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    class ActionShowFUE: ActionBase
    {
        public string _stageName;
        public bool _finishAfterFUE;
        /// <summary>
        /// Zero or less skips the raycaster block in Start. ReadXml reads neither this field nor
        /// _finishAfterFUE.
        /// </summary>
        public float _uiRaycasterDelay;

        private UIGameFUEWindow _fueWindow;

        public override void Start()
        {
            base.Start();

            if (_uiRaycasterDelay > 0)
            {
                // The delayed callback turns the raycaster back on whether or not the action has
                // finished by then.
                UIMainController.Instance.GraphicRaycasterEnabled = false;
                InvokeHelper.Invoke(() =>
                {
                    UIMainController.Instance.GraphicRaycasterEnabled = true;
                }, _uiRaycasterDelay);
            }

            ShowFUE();

            if (!_finishAfterFUE)
            {
                Finish();
            }
        }

        public override void ForceFinish()
        {
            base.ForceFinish();

            ShowFUE();
        }

        public virtual void ShowFUE()
        {
            // Skipping still goes through Finish, so FueWatched records the stage even though
            // nothing was shown.
            if (!GameController.Instance.IsNeedShowFue(_stageName))
            {
                Finish();
                return;
            }

            ActionManager.Instance.IsFUERunning = true;
            _fueWindow = UIMainController.Instance.GetWindow<UIGameFUEWindow>("GameFUE");
            _fueWindow.OpenWindow();
            _fueWindow.LoadFUE(_stageName);

            if (_finishAfterFUE)
            {
                // Subscribed only in the waiting mode; the handler removes itself once the window
                // is Closed.
                _fueWindow.OnChangeState += FinishOnFUEWindowClosed;
            }
        }

        private void FinishOnFUEWindowClosed(UIBaseWindow.WindowState windowState)
        {
            if (windowState == UIBaseWindow.WindowState.Closed)
            {
                // Unity's object check is false for a null or destroyed window, in which case
                // there is nothing to unsubscribe from.
                if (_fueWindow)
                {
                    _fueWindow.OnChangeState -= FinishOnFUEWindowClosed;
                }

                Finish();
            }
        }

        public override void Finish()
        {
            base.Finish();

            GameController.Instance.FueWatched(_stageName);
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
