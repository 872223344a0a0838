// Stand-in for the cross-promotion service. Nothing reaches its server: setup "downloads" a blank texture for each
// key given, answered on the next frame, and the promotion is then ready; a redirect logs the target that it would
// open (no campaign and so no URL comes from a server here).
using System.Collections.Generic;
using UnityEngine;

public static class CrossPromo
{
    private static Dictionary<string, Texture> s_downloaded_textures = new Dictionary<string, Texture>();

    public static Dictionary<string, Texture> DownloadedTextures { get { return s_downloaded_textures; } }
    public static string CampaignName { get { return string.Empty; } }
    public static bool IsCrossPromotionReady { get { return s_downloaded_textures.Count > 0; } }

    public static void setup(string[] texture_keys)
    {
        ServiceQueue.post(() =>
        {
            foreach (string key in texture_keys)
            {
                s_downloaded_textures[key] = new Texture2D { name = key };
            }
        });
    }

    public static void redirect_to_target_url(string texture_key)
    {
        Debug.Log("CrossPromo: redirect to the target URL of the campaign's " + texture_key);
    }
}
