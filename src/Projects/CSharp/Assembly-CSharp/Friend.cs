// A Facebook friend shown in the friends list.
public class Friend
{
    public FacebookActions.FriendInfo UserInfo;
    public string Key;
}
