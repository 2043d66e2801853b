/*
 * Serializable response to loading a save: the user state plus the date and ts values.
 */
using System;

[Serializable]
public class SaveLoadRespDTO
{
    public SaveUserData state;
    public long date;
    public long ts;
}
