// Stand-in for Unity's Application, Screen and SystemInfo: paths in a folder a run or test sets, platform facts.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        WebGLPlayer = 17
    }

    public static class Application
    {
        private static string _persistentDataPath;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static string persistentDataPath
        {
            get
            {
                if (_persistentDataPath == null)
                {
                    SetPersistentDataPath(Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")
                        ?? Path.Combine(AppContext.BaseDirectory, "persistent"));
                }
                return _persistentDataPath;
            }
        }

        internal static void SetPersistentDataPath(string value)
        {
            _persistentDataPath = value;
            Directory.CreateDirectory(value);
            PlayerPrefs.Reload();
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
        }

        /// <summary>
        /// Settable in this stub with a fixed default, while Unity's platform is read-only and
        /// reports the real device.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;

        public static string version { get; set; } = "1.0.0";

        public static bool isPlaying
        {
            // Always true in this stub; Unity returns false in the editor outside play mode.
            get { return true; }
        }

        public static bool isEditor
        {
            // Always false in this stub, where Unity returns true inside the editor.
            get { return false; }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static bool runInBackground { get; set; }

        public static bool IsQuitting { get; internal set; }

        // No browser or mail client here: the link is printed.
        public static void OpenURL(string url)
        {
            Debug.Write(LogType.Log, "Application.OpenURL " + url);
        }

        public static void Quit()
        {
            if (!IsQuitting)
            {
                IsQuitting = true;
                UnityHost.SendApplicationQuit();
            }
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            if (logMessageReceived != null)
            {
                logMessageReceived(condition, stackTrace, type);
            }
        }
    }

    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed defaults that a run can overwrite; Unity's screen size is read-only and comes from
        /// the real display.
        /// </summary>
        public static int width { get; set; } = 1080;

        public static int height { get; set; } = 1920;

        public static int sleepTimeout { get; set; }

        public static Resolution currentResolution
        {
            get { return new Resolution { width = width, height = height, refreshRate = 60 }; }
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public enum DeviceType
    {
        Unknown,
        Handheld,
        Console,
        Desktop
    }

    public static class SystemInfo
    {
        public static int systemMemorySize
        {
            get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
        }

        public static string deviceUniqueIdentifier
        {
            get
            {
                var file = Path.Combine(Application.persistentDataPath, "device-id");
                if (!File.Exists(file))
                {
                    File.WriteAllText(file, Guid.NewGuid().ToString("N"));
                }
                return File.ReadAllText(file);
            }
        }

        public static DeviceType deviceType
        {
            // Always Desktop in this stub, whatever the host machine is.
            get { return DeviceType.Desktop; }
        }

        public static string deviceName
        {
            get { return Environment.MachineName; }
        }

        public static string deviceModel
        {
            // Gives the operating system version string, not a hardware model as Unity does.
            get { return Environment.OSVersion.ToString(); }
        }
    }
}
