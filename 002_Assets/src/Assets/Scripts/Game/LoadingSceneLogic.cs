using UnityEngine;
using System.Collections.Generic;

public class LoadingSceneLogic : MonoBehaviour
{
    private const float PLUGIN_ARBITRARY_PROGRESS = 0.3f;
    private const string DOWNLOAD_TIME_DATA_KEY = "DownloadTime";
    private const string TIMEOUT_DATA_KEY = "TimeOut";

    [SerializeField]
    private string m_scene_name				        = "";

    [SerializeField]
    private UILabel m_label_hints                   = null;
    [SerializeField]
    private float   m_change_delay                  = 0.0f;

    [SerializeField]
    private int     m_advertiser_id_timeout         = 0;
    [SerializeField]
    private int     m_leanplum_download_timeout     = 0;
    [SerializeField]
    private int     m_leanplum_start_timeout		= 0;

    [SerializeField]
    private bool m_editor_leanplum_disabled			= false;
    [SerializeField]
    private bool m_editor_wait_for_key 				= false;

    private AsyncOperation m_async = null;
    private float m_time_until_string_change = 0.0f;
    private bool m_var_downloads_finished = false;

    /// <summary>
    /// Time since logging in to the start of the game.
    /// <para>This is partially to track how long leanplum takes</para>
    /// </summary>
    public static float LeanplumTimeStart { get; private set; }
    /// <summary>
    /// Has the loading scene been shown already? Used to prevent the leak to the
    /// Lounge scene after the cross-promo returns
    /// </summary>
    public static bool LoadingSceneShown { get; private set; }

    /// <summary>
    /// Called when downloads are finished but static loading is
    /// required beforehand
    /// </summary>
    private static void on_static_downloads_finished_listener()
    {
        ABTestManager.OnDownloadsFinished -= on_static_downloads_finished_listener;
        track_leanplum_metrics(true);
    }

    private static void track_leanplum_metrics(bool connect_success)
    {
        // Update metrics pre-emptively
        Metrics.Instance.MetricsLevel = ABVariables.MetricsLevel;
        
        string data;
        
        {
            float download_time_seconds = Time.realtimeSinceStartup - LeanplumTimeStart;
            data = download_time_seconds.ToString();
        }
        
        Dictionary<string, string> metrics_data = new Dictionary<string, string>()
        {
            { connect_success? DOWNLOAD_TIME_DATA_KEY : TIMEOUT_DATA_KEY, data }
        };
        
        GameMetrics.track_event(new MetricEventData(connect_success? "ConnectSuccess" : "ConnectFail",
                                                    "Plugins",
                                                    "Leanplum",
                                                    metrics_data),
                                MetricsLevel.AllPosted);
    }

    private void change_text()
    {
        m_label_hints.text = StringDefinitions.get_loading_screen_string();
        m_time_until_string_change = m_change_delay;
    }

    /// <summary>
    /// Activate the new scene (will activate only once)
    /// </summary>
    private void activate_scene()
    {
        // Update metrics pre-emptively
        Metrics.Instance.MetricsLevel = ABVariables.MetricsLevel;

        if (m_async != null)
        {
            m_async.allowSceneActivation = true;
        }
    }

    private System.Collections.IEnumerator advertiser_id_timeout_coroutine()
    {
        yield return new WaitForSeconds(m_advertiser_id_timeout);

        // Check that we did not get a successful response beforehand
        if (DeviceUtilities.IsAdvertiserIDObtained)
        {
            yield break;
        }

        activate_scene();
    }

    #region Leanplum functions
    private void on_advertiser_id_obtained_listener(string id)
    {
        // For testing, don't init leanplum in the editor
        if (Application.isEditor && m_editor_leanplum_disabled)
        {
            activate_scene();
            return;
        }

        CrossPromo.setup(new string[] { "toaster", "poptart" });
        
        init_leanplum(id);
    }

    private void init_leanplum(string id)
    {
        LeanplumTimeStart = Time.realtimeSinceStartup;

        // Set leanplum timeout
        ABTestManager.Instance.set_network_timeout(m_leanplum_start_timeout, m_leanplum_download_timeout);

        // Leanplum download
        ABTestManager.OnDownloadsFinished += on_downloads_finished_listener;
        // Static downloads (cross promo)
        ABTestManager.OnDownloadsFinished += on_static_downloads_finished_listener;

        // Start leanplum
        ABTestManager.Instance.initialize(id);
        
        StartCoroutine(leanplum_timeout_coroutine());
    }

    private System.Collections.IEnumerator leanplum_timeout_coroutine()
    {
        float time_out = Mathf.Max(m_leanplum_start_timeout, m_leanplum_download_timeout);

        yield return new WaitForSeconds(time_out);
        
        if (m_var_downloads_finished)
        {
            yield break;
        }

        track_leanplum_metrics(false);
        
        activate_scene();
    }

    private void on_downloads_finished_listener()
    {
        m_var_downloads_finished = true;

        ABTestManager.OnDownloadsFinished -= on_downloads_finished_listener;
        activate_scene();
    }
    #endregion

    #region Unity functions
    private void init()
    {
        // Prevent this from being called multiple times, especially after
        // the cross-promo
        if (LoadingSceneShown)
        {
            return;
        }
        else
        {
            LoadingSceneShown = true;
        }

        change_text();

        m_async = Application.LoadLevelAsync(m_scene_name);
        m_async.allowSceneActivation = false;

        // Get device advertiser id. Wait for response then start leanplum (editor test for android devices)
        try
        {
            DeviceUtilities.OnAdvertiserIDObtained += on_advertiser_id_obtained_listener;
        }
        catch(System.Exception) { }

        StartCoroutine(advertiser_id_timeout_coroutine());
    }

    private void Update()
    {
        // Debug for editor
        if (Application.isEditor && Input.anyKeyDown)
        {
            init();
        }

        // Change text if we should
        m_time_until_string_change -= Time.deltaTime;

        if (m_time_until_string_change <= 0)
        {
            change_text();
        }
    }

    private void Start()
    {
        if (Debug.isDebugBuild)
        {
            DebugManager.LogLevel = LogLevel.AllMessages;
        }

        // Wait for key input.
        if (Application.isEditor && m_editor_wait_for_key)
        {
            return;
        }
        
        GameHelper.wait_to_call(this, init, 0.0f, false);
    }

    private void OnDestroy()
    {
        ABTestManager.OnDownloadsFinished -= on_downloads_finished_listener;
        DeviceUtilities.OnAdvertiserIDObtained -= on_advertiser_id_obtained_listener;
    }
#endregion
}
