using UnityEngine;

namespace Match3Engine
{
    public class Well : Block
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
            AudioAssistant.Shot("WellActivate", 0.5f);
            var from = points != null && points.Length > 0 ? points : new[] { transform };
            BoostManager.ApplyChipConvertWell(from, slot.x, slot.y, Id, pointsCount);
        }
    }
}
