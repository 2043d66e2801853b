/*
 * Base for businesses that can be used up to maxCount times per calendar day.
 */
using System;

namespace Business
{
    public abstract class DailyBusinessItem : BusinessItem
    {
        public int day;
        public int counter;
        public int maxCount;


        public override bool Ready()
        {
            // Ready also resets state: when the day of the month differs from the stored day, it
            // stores the new day and zeroes counter. The item is then ready while counter is below
            // maxCount.
            var now = DateTime.Now;
            if (now.Day != day)
            {
                day = DateTime.Now.Day;
                counter = 0;
            }

            if (counter < maxCount)
                return true;
            return false;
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
