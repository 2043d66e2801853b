/*
 * Shows the FUE only if GameController exists and has not scheduled the stage; otherwise ShowFUE
 * neither shows nor finishes.
 */
namespace Assets.Scripts.Cutscene
{
    class ActionShowFUEWithSchedule : ActionShowFUE
    {
        public override void ShowFUE()
        {
            if (GameController.HasInstance && 
                GameController.Instance.FUE.IsFUEScheduled(_stageName) == false)
            {
                base.ShowFUE();
            }
        }
    }
}
