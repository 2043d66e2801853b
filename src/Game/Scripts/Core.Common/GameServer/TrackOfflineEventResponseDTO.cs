/*
 * Serializable reply to tracking an offline event, carrying a session string.
 */
using System;

[Serializable]
public class TrackOfflineEventResponseDTO
{
    public string session;
}
