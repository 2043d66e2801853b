/*
 * Node base for timed businesses, adding one wait time per level.
 */
using Assets.Scripts.Cutscene;

namespace Business
{
    public abstract class TimedBusinessNode : BusinessNode
    {
        public int[] time;
    }
}
