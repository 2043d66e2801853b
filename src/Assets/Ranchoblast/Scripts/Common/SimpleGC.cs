using UnityEngine;

// Game Center sign-in: only an iOS device has it; elsewhere the player stays signed out.
public class SimpleGC
{
    private static SimpleGC _instance;

    public static SimpleGC Instance
    {
        get { return _instance ?? (_instance = new SimpleGC()); }
    }

    // The signed-in Game Center player, or null.
    public string PlayerId { get; private set; }

    public void AuthenticateUser()
    {
        if (Application.platform != RuntimePlatform.IPhonePlayer || PlayerId != null)
            return;

        Social.Active.localUser.Authenticate(success =>
        {
            if (success)
            {
                PlayerId = Social.Active.localUser.id;
            }
        });
    }
}
