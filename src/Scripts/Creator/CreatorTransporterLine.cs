/*
 * Stores a transporter line piece's id, slot, step and lock flag, tints its sprites with the line
 * colour and prints the step on its label.
 */
using UnityEngine;

namespace Match3Engine.Creator
{
    public class CreatorTransporterLine : MonoBehaviour
    {
        public int id;
        public int step;
        public bool locked;
        public Slot slot;

        public void SetParams(int lineId, Slot lineSlot, Color color, int lineStep, bool isLocked)
        {
            id = lineId;
            slot = lineSlot;
            step = lineStep;
            locked = isLocked;
            // GetComponentsInChildren includes this object's own SpriteRenderer but, by default,
            // skips inactive children.
            foreach (var sr in GetComponentsInChildren<SpriteRenderer>())
            {
                sr.color = color;
            }
            var label = GetComponentInChildren<TMPro.TextMeshPro>();
            if (label != null)
            {
                label.text = step.ToString();
            }
        }
    }
}
