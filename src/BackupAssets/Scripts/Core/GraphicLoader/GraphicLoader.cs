/*
 * Resources-based loader for UI images: on enable each Image gets the named sprite from the sprite
 * sheet at its AssetPath, and on disable the sprite is removed and unloaded. Entries are grouped
 * by path so LoadAll runs once per distinct sheet.
 */
using System.Linq;
using Assets.Scripts.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.GraphicLoader
{
    [ExecuteInEditMode]
    public class GraphicLoader : MonoBehaviour
    {
        [System.Serializable]
        public class GraphicList : KVPList<Image, SpriteAsset>
        {
        }

        [System.Serializable]
        public class SpriteAsset
        {
            public string AssetPath;
            public string SpriteName;
            public bool Ignore;
        }

        public bool IncludeInactive;
        public bool Disabled;
        public GraphicList Graphics;
       
        public void LoadGraphic()
        {
            if (Graphics == null)
                return;
				
            var atlasArr = Graphics.Select(x => x.Value.AssetPath).Distinct().ToArray();
            foreach (var atlas in atlasArr)
            {
                var tempAtlas = atlas;
                var elements = Graphics.Where(x => x.Value.AssetPath == tempAtlas);

                // LoadAll returns every sprite stored in the asset at this path, such as all
                // slices of one sheet; an empty result skips the images on that path.
                var sprites = Resources.LoadAll<Sprite>(atlas);
                if(sprites.Length == 0)
                    continue;
                
                foreach (var element in elements)
                {
                    // First throws when the sheet has no sprite with this name, which aborts the
                    // rest of LoadGraphic.
                    var sprite = sprites.First(x => x.name == element.Value.SpriteName);
                    element.Key.sprite = sprite;
                }
            }
        }

        private void OnEnable()
        {
            if (Disabled)
                return;
            
            LoadGraphic();
        }

        private void OnDisable()
        {
            if (Disabled)
                return;

            foreach (var element in Graphics)
            {
                var sprite = element.Key.sprite;
                // The sprite reference is kept before nulling so it can still be unloaded.
                element.Key.sprite = null;
                Resources.UnloadAsset(sprite);
            }
        }
    }
}
