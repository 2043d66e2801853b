using UnityEngine;

namespace Match3Engine
{
    // A block that, once crushed in a move, turns chips of the field into its colour (Flowerbed, Well).
    public abstract class ChipConvertBlock : Block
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
            Convert();
        }

        protected abstract void Convert();
    }
}
