/*
 * Serializable pair of a sound clip path and its start time.
 */
namespace Assets.Scripts.Cutscene
{
    [System.Serializable]
    public class SoundData
    {
        public string soundClipPath;
        public float startTime;
    }
}
