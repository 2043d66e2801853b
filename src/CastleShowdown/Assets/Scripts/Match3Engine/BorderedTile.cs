/*
 * Shows each border object whose neighbour flag in Env is set; extra entries in either array are
 * ignored.
 */
using UnityEngine;

namespace Match3Engine
{
    public class BorderedTile : MonoBehaviour
    {
        public GameObject[] borders = new GameObject[0];

        public bool[] Env = new bool[8];

        public void UpdateState()
        {
            for (int i = 0; i < borders.Length && i < Env.Length; i++)
            {
                if (borders[i] != null)
                {
                    borders[i].SetActive(Env[i]);
                }
            }
        }
    }
}
