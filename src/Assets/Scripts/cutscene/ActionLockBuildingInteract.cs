namespace Assets.Scripts.Cutscene
{
    // While locked, building clicks do not hand the character their interaction stages (they skip busy characters).
    internal class ActionLockBuildingInteract : ActionBase
    {
        public string Character;
        public bool locked;

        public override void Start()
        {
            base.Start();
            if (ParentStage != null && ParentStage.ActionOwner != null && string.IsNullOrEmpty(Character))
            {
                ParentStage.ActionOwner.TryRenameCharacterName(ref Character);
            }
            var character = MonoSingleton<GameController>.Instance.GetCharacterByName(Character);
            if (character != null && character.CharacterAI != null)
            {
                character.CharacterAI.IsBusy = locked;
            }
            Finish();
        }
    }
}
