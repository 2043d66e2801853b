/*
 * Serializable reply to a save upload, holding only the date value.
 */
using System;

[Serializable]
public class SaveUploadRespDTO
{
    public long date;
}
