/*
 * Colors every sprite of one building skin, fully opaque for Visible and at half alpha for
 * Transperent.
 */
using UnityEngine;

namespace Business
{
    public class BusinessBuildingSkin : MonoBehaviour
    {
        public SpriteRenderer[] sprites;

        private void Start()
        {
        }

        public void ChangeState(Business.BusinessBuilding.State state)
        {
            switch (state)
            {
                case BusinessBuilding.State.Visible:
                    SetColor(new Color(1f, 1f, 1f, 1f));
                    break;
                case BusinessBuilding.State.Transperent:
                    SetColor(new Color(1f, 1f, 1f, 0.5f));
                    break;
                // Disable and any other state leave the colors unchanged and only log in debug
                // mode.
                default:
                    if (ResourceManager.GetGeneralSettings().DebugMode)
                        Debug.Log("Wrong Business Building State!");
                    break;
            }
        }

        private void SetColor(Color color)
        {
            foreach (var sp in sprites)
            {
                sp.color = color;
            }
        }
    }
}
