
/*
 * Reports the parent quest's Id as completed to AnalyticsController, when one exists, and then
 * finishes at once; ForceFinish reports it as well. ParentQuest must be set, because it is read
 * without a check.
 */
namespace Assets.Scripts.Cutscene
{
    class ActionTrackQuestCompleted: ActionBase
    {
        public override void Start()
        {
            base.Start();

            TrackQuestCompleted();

            Finish();
        }

        public override void Finish()
        {
            base.Finish();
        }

        public override void ForceFinish()
        {
            base.ForceFinish();

            TrackQuestCompleted();
        }

        private void TrackQuestCompleted()
        {
            if (AnalyticsController.HasInstance)
            {
                AnalyticsController.Instance.TrackQuestCompleted(ParentQuest.Id);
            }
        }
    }
}
