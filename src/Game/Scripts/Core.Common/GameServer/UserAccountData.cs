using Facebook.Unity;
using UnityEngine;

// The sign-in services the player is logged in to now; a change means the game server account must be linked again.
public class UserAccountData
{
    public UserAccountData()
    {
        FBToken = FB.IsLoggedIn ? AccessToken.CurrentAccessToken.TokenString : null;
        var platform = SocialServices.SocialServicesPlatform;
        if (Application.platform != RuntimePlatform.IPhonePlayer && platform.IsAuthenticated())
        {
            GooglePlayId = platform.GetLocalUserId();
        }
        GameCenterId = SimpleGC.Instance.PlayerId;
    }

    public string FBToken { get; private set; }

    public string GooglePlayId { get; private set; }

    public string GameCenterId { get; private set; }

    public bool IsChanged(UserAccountData other)
    {
        return FBToken != other.FBToken || GooglePlayId != other.GooglePlayId || GameCenterId != other.GameCenterId;
    }
}
