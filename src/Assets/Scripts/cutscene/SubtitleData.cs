/*
 * One subtitle: a text key, start and end times, and pause and animation flags.
 */
using System;

namespace Assets.Scripts.Cutscene
{
    [Serializable]
    public class SubtitleData
    {
        public string textKey;
        public float startTime;
        public float endTime;
        public bool needPause;
        public bool animateText;
    }
}
