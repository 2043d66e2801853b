/*
 * Base for the cutscene conditions. Update recomputes _state and GetState returns the last result.
 * ReadXml here only records the parent stage and returns false.
 */
using System;
using System.Xml;

namespace Assets.Scripts.Cutscene
{
    [Serializable]
    public class ActionConditionBase
    {
        public ActionStage ParentStage;

        protected bool _state;

        public bool GetState()
        {
            return _state;
        }

        public virtual void Update()
        {
        }

        public virtual bool ReadXml(XmlReader subtree, ActionStage parent)
        {
            ParentStage = parent;
            return false;
        }
    }
}
