/*
 * AnimationNode variant that builds an ActionAnimWithDirection from the same character, direction,
 * animation, play count, reverse and time fields. It does not copy PlayWithoutAudio, and its
 * inherited Type stays "animation".
 */
namespace Assets.Scripts.Cutscene
{
    public class AnimWithDirectionNode : AnimationNode
    {
        public AnimWithDirectionNode()
        {
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            var action = new ActionAnimWithDirection();
            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.CharacterName = CharacterName;
            action.DirectionToLook = DirectionToLook;
            action.Animation = Animation;
            action.PlayCount = PlayCount;
            action.PlayInReverse = PlayInReverse;
            action.Time = Time;
            return action;
        }
    }
}
