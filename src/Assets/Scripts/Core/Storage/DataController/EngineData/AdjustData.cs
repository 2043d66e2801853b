/*
 * Holds install, session and depositor counters in one serializable struct; Update and Apply are
 * empty, so the values are saved and loaded as other code leaves them.
 */
using System;

[Serializable]
public class AdjustData : BaseData
{
    public SAdjust adjustStats = new SAdjust();

    [Serializable]
    public struct SAdjust
    {
        public int adsWatched;
        public int invitedFriendsCount;
        public int firstEntryTime;
        public int level;
        public bool isTutorialEnded;
        public int sessionsCountOnInstallDay;
        public bool isBecomeDepositor;
        public bool isActiveDepositor;
        public int days;
    }

    public override void Update()
    {
    }

    public override void Apply()
    {
    }
}
