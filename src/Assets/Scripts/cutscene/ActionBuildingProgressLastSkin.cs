/*
 * Cutscene action that sets the building named by the inherited BuildingName to its last progress
 * skin, finishing within Start and applying the step again on ForceFinish after the base call.
 */
using Assets.Scripts.Quests;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    class ActionBuildingProgressLastSkin : ActionBuildingBase
    {
        public override void Start()
        {
            base.Start();
            StepProgress();
            Finish();
        }


        public override void Finish()
        {
            base.Finish();
        }

        public override void Update()
        {

        }

        public override void ForceFinish()
        {
            base.ForceFinish();

            StepProgress();
        }

        void StepProgress()
        {
            MonoSingleton<GameController>.Instance.Locations.ProgressLastSkinBuilding(BuildingName);
        }
    }
}
