/*
 * Serializable journal record for a story, declaring no fields.
 */
using System;

[Serializable]
public class JournalStorySaveItem
{
}
