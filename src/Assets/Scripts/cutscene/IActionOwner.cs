// Who runs a stage (the cutscene manager or a character's AI): it may name the character that an action leaves unnamed.
public interface IActionOwner
{
    bool TryRenameCharacterName(ref string characterName);
}
