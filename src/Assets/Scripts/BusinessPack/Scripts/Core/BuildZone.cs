/*
 * A placement slot with an id, a size type and an occupied flag, tinted green or red by
 * BuildManager in build mode and made invisible by SetDefault otherwise.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Business
{
    public class BuildZone : MonoBehaviour
    {
        public int id;
        public BusinessItem.BuildType type;

        public bool empty;

        private SpriteRenderer sprite;
        
        public static List<BuildZone> buildZones;

        public Vector3 pos;

        private void Start()
        {
            sprite = GetComponent<SpriteRenderer>();
            pos = transform.position;
            SetDefault();
        }

        public void SetGreen()
        {
            // Before Start caches the SpriteRenderer, or on a zone without one, tint calls do
            // nothing.
            if (sprite)
            {
                sprite.color = Color.green;
            }
        }

        public void SetRed()
        {
            if (sprite)
            {
                sprite.color = Color.red;
            }
        }

        public void SetDefault()
        {
            if (sprite)
            {
                sprite.color = new Color(1f, 1f, 1f, 0);
            }
        }
    }
}
