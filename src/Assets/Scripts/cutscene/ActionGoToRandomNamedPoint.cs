using System;
using System.Collections.Generic;

namespace Assets.Scripts.Cutscene
{
    // Goes to one of the named points, picked at random, and looks in the direction given for that point.
    internal class ActionGoToRandomNamedPoint : ActionGoToNamedPoint
    {
        public List<string> points = new List<string>();
        public List<int> directions = new List<int>();

        public override void Start()
        {
            if (points.Count > 0)
            {
                var i = UnityEngine.Random.Range(0, points.Count);
                Target = points[i];
                if (i < directions.Count)
                {
                    DirectionToLookAfter = directions[i];
                }
            }
            base.Start();
        }

        protected override void ReadValue(string name, string value)
        {
            if (name == "point") points.Add(value);
            else if (name == "direction") directions.Add(Convert.ToInt32(value));
            else base.ReadValue(name, value);
        }
    }
}
