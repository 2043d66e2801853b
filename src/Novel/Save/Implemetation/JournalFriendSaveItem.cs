/*
 * Serializable journal record for a friend, declaring no fields.
 */
using System;

[Serializable]
public class JournalFriendSaveItem
{
}
