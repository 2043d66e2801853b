/*
 * Serializable journal section holding lists of story, friend and historical photo records.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class JournalBlock
{
    public List<JournalStorySaveItem> stories;
    public List<JournalFriendSaveItem> Friends;
    public List<HistoricalPhotoSaveItem> Historical;
}
