/*
 * Serializable settings holder whose only field, the timer bomb move count, defaults to 10.
 */
using System;

namespace Match3Engine.Creator
{
    [Serializable]
    public class SChipAddingArgs
    {
        public int TimerBombMovesCount = 10;
    }
}
