/*
 * Turns the last server timestamp into a local-clock offset and returns estimated server time,
 * tagged by how far the estimate has drifted.
 */
using UnityEngine;

public class GameServerTimer
{
    private int _serverTS;
    private int _diff;

    public void UpdateServerTS(long ts)
    {
        _serverTS = (int) (ts / 1000);
        _diff = _serverTS - DateTimeUtils.GetCurrentTime(true);
    }

    public GameServerTimerResult GetCurrentServerTS()
    {
        var result = new GameServerTimerResult();
        // Zero means UpdateServerTS has not run yet, so plain local time is returned.
        if (_serverTS == 0)
        {
            result.status = GameServerTimerStatus.NotConnected;
            result.value = DateTimeUtils.GetCurrentTime(true);
            return result;
        }

        var ts = DateTimeUtils.GetCurrentTime(true) + _diff;
        // Example: server 1000 and local 990 give diff 10; at local 1050 the estimate is 1060,
        // which is 60 away, so it is NotReliable and clamped to 1040.
        if (Mathf.Abs(_serverTS - ts) > 40)
        {
            result.status = GameServerTimerStatus.NotReliable;
            result.value = Mathf.Clamp(ts, _serverTS - 40, _serverTS + 40);
            return result;
        }

        result.status = GameServerTimerStatus.Reliable;
        result.value = ts;
        return result;
    }
}
