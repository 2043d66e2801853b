/*
 * A field item with an id, a type, a size and start and end cells. It joins the field cache on
 * Awake and leaves it on destroy. It picks its sprite by size. On Crush it plays its animation and
 * sound, and destroys itself only when asked.
 */
using UnityEngine;

namespace Match3Engine
{
    public class Gnome : MonoBehaviour
    {
        public int id;
        public int type;
        public int size;
        public int startX;
        public int startY;
        public int endX;
        public int endY;
        public Sprite[] sprites;

        private void Awake()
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

        public void Initialize()
        {
            var sr = GetComponentInChildren<SpriteRenderer>();
            // size indexes sprites from 0; a size past the end keeps the current sprite.
            if (sr != null && size < sprites.Length)
            {
                sr.sprite = sprites[size];
            }
        }

        public void Crush(bool destroy)
        {
            var anim = GetComponentInChildren<Animation>();
            if (anim != null)
            {
                anim.Play("CrushAnim");
            }
            AudioAssistant.Shot("GnomeFound", 0.5f);
            if (destroy)
            {
                Destroy(gameObject);
            }
        }
    }
}
