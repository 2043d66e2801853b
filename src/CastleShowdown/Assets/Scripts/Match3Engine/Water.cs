/*
 * Joins the field's item cache on Initialize and leaves it when destroyed, if the field still
 * exists.
 */
using UnityEngine;

namespace Match3Engine
{
    public class Water : MonoBehaviour
    {
        public Slot slot;

        public void Initialize()
        {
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
