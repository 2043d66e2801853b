// The log-in found another server account for this player: its saves are compared with the local ones.
public class AccountsConflictCase : ConflictCase
{
    public GameServerAccount conflictAccount;
    public string reason;

    public override GameServerAccount GetSyncAccount()
    {
        return conflictAccount;
    }
}
