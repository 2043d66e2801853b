/*
 * Node base for daily businesses, adding the per-day limit passed to items as maxCount.
 */
using Assets.Scripts.Cutscene;

namespace Business
{
    public abstract class DailyBusinessNode : BusinessNode
    {
        public int maxCount;
    }
}
