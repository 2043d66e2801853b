/*
 * Starts hiding the game window's blackout screen and finishes once its animation time has passed,
 * measured with Time.time from Start. ReadXml reads only the donotwaitforfinish flag.
 */
using System;
using System.Xml;
using Assets.Scripts.Quests;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    internal class ActionHideBlackoutScreen : ActionBase
    {
        private float _endTime;

        public override void Start()
        {
            base.Start();
            var blackoutScreen = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").blackoutScreen;
            // The end time is fixed at Start, so a later change to animDuration does not move it.
            // Update finishes on the first frame after that time.
            _endTime = Time.time + blackoutScreen.animDuration;
            blackoutScreen.Hide();
        }

        public override void Update()
        {
            if (_endTime < Time.time)
            {
                Finish();
            }
        }

        public override bool ReadXml(XmlReader subtree, Quest parent, ActionStage stage)
        {
            base.ReadXml(subtree, parent, stage);
            return ActionXml.Read(subtree, (name, value) =>
            {
                if (name == "donotwaitforfinish") DoNotWaitForFinish = Convert.ToBoolean(value);
            });
        }
    }
}
