/*
 * Estimates server time as the last server timestamp plus the local seconds that have passed since
 * it arrived, and rates the estimate by how far it has drifted from that timestamp.
 */
using UnityEngine;


public class GameServerTimer  {
  
    private int _serverTS = 0;
    private int _diff = 0;

    public GameServerTimer() { 
    }

    public void UpdateServerTS(long ts) {
        _serverTS = (int)(ts/1000);
        _diff = _serverTS - DateTimeUtils.GetCurrentTime();
    }

    public GameServerTimerResult GetCurrentServerTS() {
        GameServerTimerResult result = new GameServerTimerResult();
        if (_serverTS == 0) {
            result.status = GameServerTimerStatus.NotConnected;
            result.value = DateTimeUtils.GetCurrentTime();
            return result;
        }

        int time = DateTimeUtils.GetCurrentTime() + _diff;

        // time minus _serverTS is the number of seconds since the last update. For example, an
        // update at local 1000 with server 1010 and a check at local 1100 give time 1110, which is
        // 100 seconds away, so the value is clamped to 1050 and marked NotReliable.
        if (Mathf.Abs(_serverTS - time) > 40) {
            result.status = GameServerTimerStatus.NotReliable;
            result.value = Mathf.Clamp(time, _serverTS - 40, _serverTS + 40);
            return result;
        }

        result.status = GameServerTimerStatus.Reliable;
        result.value = time;
        return result;
    }


}
