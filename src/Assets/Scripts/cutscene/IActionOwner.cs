namespace Assets.Scripts.Cutscene
{
    public interface IActionOwner
    {
        bool TryRenameCharacterName(ref string characterName);
    }
}
