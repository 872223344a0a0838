// A Facebook user as the GCFacebookManager keeps it: the signed-in user or one of the user's friends.
public class GCFacebookFriend
{
    public string Name { get; private set; }

    public GCFacebookFriend(string name)
    {
        Name = name;
    }
}
