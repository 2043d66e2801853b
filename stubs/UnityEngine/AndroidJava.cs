// Stand-in for Unity's Android JNI bridge: as in a Unity player on another platform, any use fails with an exception.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args)
        {
            throw Unavailable();
        }

        internal static UnityException Unavailable()
        {
            return new UnityException("AndroidJavaObject is only supported on Android, not on " + Application.platform);
        }

        public void Call(string methodName, params object[] args)
        {
            throw Unavailable();
        }

        public T Call<T>(string methodName, params object[] args)
        {
            throw Unavailable();
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            throw Unavailable();
        }

        public T GetStatic<T>(string fieldName)
        {
            throw Unavailable();
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
