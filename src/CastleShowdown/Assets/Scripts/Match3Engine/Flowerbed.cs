using UnityEngine;

namespace Match3Engine
{
    public class Flowerbed : Block
    {
        public int Id;
        public int pointsCount = 3;
        public Transform[] points;

        public override void Initialize()
        {
            base.Initialize();
            FieldAssistant.main.CacheItem(this);
        }

        private void OnDestroy()
        {
            if (FieldAssistant.main != null)
            {
                FieldAssistant.main.RemoveCachedItem(this);
            }
        }

        public override void TryCrush()
        {
            if (eventCountBorn == SessionAssistant.EventCount)
            {
                return;
            }
            eventCountBorn = SessionAssistant.EventCount;
            AudioAssistant.Shot("FlowerbedActivate", 0.5f);
            var from = Spawns();
            BoostManager.ApplyChipConvert(from, slot.x, slot.y, Id, from.Length);
        }

        private Transform[] Spawns()
        {
            if (points != null && points.Length >= pointsCount)
            {
                return points;
            }
            var result = new Transform[pointsCount];
            for (int i = 0; i < pointsCount; i++)
            {
                result[i] = transform;
            }
            return result;
        }
    }
}
