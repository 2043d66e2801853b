using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    // Goes to one of the points, picked at random, and looks in the direction given for that point.
    internal class ActionGoToRandomPoint : ActionGoTo
    {
        public List<Vector3> points = new List<Vector3>();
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
    }
}
