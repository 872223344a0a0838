using System.Collections;

/// <summary>
/// An ad network that shows banners.
/// </summary>
public interface IBanner
{
    bool enable(float refresh_frequency, AdSystemBannerPosition position, Hashtable parameters);
    void disable();
    void show();
    void hide();
    void next();
}
