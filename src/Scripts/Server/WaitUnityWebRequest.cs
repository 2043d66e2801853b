/*
 * A coroutine yields this object to wait on a UnityWebRequest. When waiting ends, error holds
 * either the request's error or ConstantsNetwork.TIMEOUT_ERROR.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Assets.Scripts.Server
{
    // Waits for a web request, looking at it every few frames, and gives up after the timeout.
    public class WaitUnityWebRequest : CustomYieldInstruction
    {
        private readonly UnityWebRequest _request;
        private readonly float _timeout;
        private readonly int _frameStep;
        private readonly float _startTime;
        private int _frames;
        private bool _done;

        public WaitUnityWebRequest(UnityWebRequest request, float timeout, int frameStep)
        {
            _request = request;
            _timeout = timeout;
            _frameStep = frameStep;
            // Uses real time since startup, so the timeout is not affected by Time.timeScale.
            _startTime = Time.realtimeSinceStartup;
        }

        public string error { get; private set; }

        public override bool keepWaiting
        {
            get
            {
                // Checks run only on every frameStep-th call, so step 5 checks on calls 5, 10 and
                // 15. Other calls just report the current state, and frameStep must be positive
                // for the modulo.
                if (_done || ++_frames % _frameStep != 0)
                    return !_done;

                if (_request.isDone)
                {
                    error = _request.error;
                    _done = true;
                }
                else if (Time.realtimeSinceStartup - _startTime > _timeout)
                {
                    error = ConstantsNetwork.TIMEOUT_ERROR;
                    _done = true;
                }
                return !_done;
            }
        }
    }
}
