// Stand-in for the video player component MediaPlayerCtrl: a loaded video "plays" for its length in simulated (unscaled) time.
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
    // Video files do not ship with the project, so every video lasts this long (seconds).
    private const float DefaultLength = 10f;

    public delegate void VideoReady();

    public delegate void VideoEnd();

    public VideoReady OnReady;

    public VideoEnd OnEnd;

    private bool _loading;
    private bool _playing;
    private float _position;

    public void Load(string strFileName)
    {
        _loading = true;
        _playing = false;
        _position = 0f;
    }

    public void Play()
    {
        _playing = _position < DefaultLength;
    }

    public void Pause()
    {
        _playing = false;
    }

    public int GetDuration()
    {
        return (int)(DefaultLength * 1000f);
    }

    public int GetSeekPosition()
    {
        return (int)(_position * 1000f);
    }

    private void Update()
    {
        if (_loading)
        {
            _loading = false;
            if (OnReady != null)
            {
                OnReady();
            }
        }
        else if (_playing)
        {
            _position = Mathf.Min(_position + Time.unscaledDeltaTime, DefaultLength);
            if (_position >= DefaultLength)
            {
                _playing = false;
                if (OnEnd != null)
                {
                    OnEnd();
                }
            }
        }
    }
}
