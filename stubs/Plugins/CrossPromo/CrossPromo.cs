// Stand-in for the cross-promotion service: it downloads no campaign, so none is ready and no texture is held.
using System.Collections.Generic;
using UnityEngine;

public static class CrossPromo
{
    private static Dictionary<string, Texture> s_downloaded_textures = new Dictionary<string, Texture>();

    public static Dictionary<string, Texture> DownloadedTextures { get { return s_downloaded_textures; } }
    public static string CampaignName { get { return string.Empty; } }
    public static bool IsCrossPromotionReady { get { return false; } }

    public static void setup(string[] texture_keys)
    {
    }

    public static void redirect_to_target_url(string texture_key)
    {
    }
}
