/*
 * Base for businesses that become ready once a per-level wait has passed since startTime.
 */
namespace Business
{
    public abstract class TimedBusinessItem : BusinessItem
    {
        public int startTime;
        public int[] time;
        public bool full;

        public override bool Ready()
        {
            if (state == State.Built)
            {
                // Measured in DateTimeUtils.GetCurrentTime units: with time {60, 120} and level 1,
                // the item is ready once at least 120 has passed. Items that are not Built return
                // false.
                if (DateTimeUtils.GetCurrentTime(true) - startTime >= time[level])
                {
                    return true;
                }

                return false;
            }

            return false;
            
            
        }
        
        public override void OnBuildAction()
        {
            base.OnBuildAction();
            startTime = DateTimeUtils.GetCurrentTime(true);
        }

        public override void Action()
        {
            base.Action();
        }

        public override void CloudAction()
        {
            base.CloudAction();
        }

    }
}
