/*
 * Serializable body of a save upload: user state, language and the previous value.
 */
using System;

[Serializable]
public class SaveUploadDTO
{
    public SaveUserData state;
    public string lang;
    public long previous;
}
