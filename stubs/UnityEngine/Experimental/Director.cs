// Stand-in for Unity's experimental Director (playable graphs): graphs, clip playables and animation outputs hold their state; nothing is animated.
namespace UnityEngine.Experimental.Director
{
    internal sealed class GraphData
    {
        public bool Playing;
    }

    public struct PlayableGraph
    {
        private GraphData _data;

        public static PlayableGraph CreateGraph()
        {
            return new PlayableGraph { _data = new GraphData() };
        }

        public bool IsValid()
        {
            return _data != null;
        }

        public void Play()
        {
            _data.Playing = true;
        }

        public void Stop()
        {
            _data.Playing = false;
        }

        public AnimationPlayableOutput CreateAnimationOutput(string name, Animator target)
        {
            target.playableGraph = this;
            return new AnimationPlayableOutput();
        }

        public PlayableHandle CreateAnimationClipPlayable(AnimationClip clip)
        {
            // The clip argument is ignored, and the handle refers to no clip; only its speed is
            // set.
            return new PlayableHandle { speed = 1.0 };
        }
    }

    public struct PlayableHandle
    {
        public double speed { get; set; }
    }

    public struct AnimationPlayableOutput
    {
        public PlayableHandle sourcePlayable { get; set; }
    }
}
