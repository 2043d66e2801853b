/*
 * Scene-wide store for transporter lines: six ids with step counters and colours, plus objects for
 * straight, start and final line pieces.
 */
using UnityEngine;

namespace Match3Engine.Creator
{
    public class TransporterLinesCore : MonoBehaviour
    {
        public static TransporterLinesCore Init;

        public int[] LineIds = { 1, 2, 3, 4, 5, 6 };
        public int[] LineIdSteps = new int[6];
        public Color[] LineColors = { Color.red, Color.green, new Color(0f, 0f, 1f), new Color(1f, 1f, 0f), new Color(0f, 1f, 1f), new Color(1f, 0f, 1f) };

        public GameObject horLine;
        public GameObject vertLine;
        public GameObject horStartLRLine;
        public GameObject horStartRLLine;
        public GameObject vertStartTBLine;
        public GameObject vertStartBTLine;
        public GameObject horFinalLRLine;
        public GameObject horFinalRLLine;
        public GameObject vertFinalTBLine;
        public GameObject vertFinalBTLine;

        private void Awake()
        {
            // Each Awake overwrites Init, so the last instance to wake wins, and Init is still
            // null for code that reads it before this Awake runs.
            Init = this;
        }
    }
}
