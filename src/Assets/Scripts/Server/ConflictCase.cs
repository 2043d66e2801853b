using System;

// A difference between the local saves and the server's, and how and for whom it is being resolved.
public class ConflictCase
{
    public GameServerAccount account;
    public Action<ResolveResult> callback;
    public BaseResolverBehaviour behaviour;
    public bool IsInitialConflictCase;
    public SaveUserData localState;
    public SaveLoadResult serverSave;

    // The account whose server saves are compared with the local ones.
    public virtual GameServerAccount GetSyncAccount()
    {
        return account;
    }
}
