/*
 * Marks its slot's cell in the field's collectors grid on Initialize, and stays in the field's
 * item cache until destroyed.
 */
using UnityEngine;

namespace Match3Engine
{
    public class Collector : MonoBehaviour
    {
        public Slot slot;

        public void Initialize()
        {
            FieldAssistant.main.field.collectors[slot.x, slot.y] = 1;
            FieldAssistant.main.CacheItem(this);
        }

        private void OnDestroy()
        {
            if (FieldAssistant.main != null)
            {
                FieldAssistant.main.RemoveCachedItem(this);
            }
        }
    }
}
