namespace Assets.Scripts.Cutscene
{
    // Walks the character to the target, then takes it off the scene.
    internal class ActionGoToAndDelete : ActionGoTo
    {
        public override void Finish()
        {
            base.Finish();
            MonoSingleton<GameController>.Instance.RemoveCharacterFromScene(CharacterName);
        }

        public override void ForceFinish()
        {
            base.ForceFinish();
            MonoSingleton<GameController>.Instance.RemoveCharacterFromScene(CharacterName);
        }
    }
}
