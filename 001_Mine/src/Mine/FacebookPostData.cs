// The content of a Facebook feed post.
public class FacebookPostData
{
    public string Name { get; private set; }
    public string Caption { get; private set; }
    public string Description { get; private set; }
    public string Link { get; private set; }
    public string Picture { get; private set; }

    /// <summary>
    /// Every setter is private and set only here, so a post's content is fixed once it is built.
    /// FeedShare takes the link first.
    /// </summary>
    public FacebookPostData(string name, string caption, string description, string link, string picture)
    {
        Name = name;
        Caption = caption;
        Description = description;
        Link = link;
        Picture = picture;
    }
}
