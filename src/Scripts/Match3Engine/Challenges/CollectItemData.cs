/*
 * Data for one collected item: its transform, optional start position and scale, tween settings,
 * prefab name and source chip.
 */
using UnityEngine;

namespace Match3Engine
{
    public class CollectItemData
    {
        public int id;
        public Transform item;
        public Vector3? bornPos;
        public float upScale;
        public string prefabName;
        public Chip chip;
        public bool copyItemLocalScale = true;
        public TweenSet customTweenSet;
        public Vector3? startScale;
        public bool simple;
    }
}
