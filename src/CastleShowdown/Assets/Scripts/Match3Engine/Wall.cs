/*
 * Records a horizontal or vertical wall at its cell in the field's wall grids, then marks gravity
 * shading for recomputation.
 */
using UnityEngine;

namespace Match3Engine
{
    public class Wall : MonoBehaviour
    {
        public int x;
        public int y;
        public bool h;

        public void Initialize()
        {
            var field = FieldAssistant.main.field;
            if (h)
            {
                field.wallsH[x, y] = true;
            }
            else
            {
                field.wallsV[x, y] = true;
            }
            SlotGravity.Reshading();
        }
    }
}
