using UnityEngine;
using System;

/**
 * A class to keep track to
 * 
 * 1: Total amount of App time the game has been played Unity side
 * 2: The total amount of times a game has been played this session ( game pause and resume )
 * 3: The total amount of separate game player instances the player has had ( including restarting when pause menu is down and quitting )
 * 
 * In order to use this, please make sure that you are using the new OnApplicationPause callback.
 */
public class SessionManager : MonoBehaviour 
{
    #region Member Data

	private static bool s_start_new_session_on_next_resume = true;

	private static bool s_is_elasped_time_loaded = false;
	private static float s_total_seconds_in_game = 0f;

	private event Action<bool> on_application_pause_event;
	private event Action<bool> on_application_resume_event;
	private event Action on_application_quit_event;
	
	private const string SESSION_OBJECT_NAME = "SessionManager";
	private const string SESSION_NUMBER_SAVE_KEY = "Sessions:num_played";
	private const string TOTAL_ELAPSED_GAME_TIME_SAVE_KEY = "SessionManager.GameTime.Elapsed";



	private static SessionManager s_instance = null;

	private int m_num_sessions; 
    
    #endregion

    #region Static Properties

	public static event Action<bool> OnApplicationPauseEvent
	{
		add
		{
			SessionManager.Instance.on_application_pause_event += value;
		}
		remove
		{
			SessionManager.Instance.on_application_pause_event -= value;
		}
	}

	public static event Action<bool> OnApplicationResumeEvent
	{
		add
		{
			SessionManager.Instance.on_application_resume_event += value;
		}
		remove
		{
			SessionManager.Instance.on_application_resume_event -= value;
		}
	}

	public static event Action OnApplicationQuitEvent
	{
		add
		{
			SessionManager.Instance.on_application_quit_event += value;
		}
		remove
		{
			SessionManager.Instance.on_application_quit_event -= value;
		}
	}

	public static float TotalSecondsInGame
	{
		get
		{
			if(!s_is_elasped_time_loaded)
			{
				SessionManager.Instance.load();
			}
			return s_total_seconds_in_game;
		}
		private set
		{
			s_total_seconds_in_game = value;
		}
	}
	
	#endregion

	
	#region Unity

	private void Start () 
	 {
		if(s_instance != null && s_instance != this)
		{
			Destroy( this );
			return;
		}
	}
	
	private void OnApplicationPause(bool paused)
	{
		this.save();

		if(paused)
		{
			if (this.on_application_pause_event != null)
			{
				this.on_application_pause_event(s_start_new_session_on_next_resume);
			}
		}
		else 
		{
			bool start_new_session = s_start_new_session_on_next_resume;

			s_start_new_session_on_next_resume = true;

			if(start_new_session)
			{
				SessionManager.increment_session_played();
			}

			if (this.on_application_resume_event != null)
			{
				this.on_application_resume_event(start_new_session);
			}
		}	
	}

	private void OnApplicationQuit()
	{
		this.save();
		
		if (this.on_application_quit_event != null)
		{
			this.on_application_quit_event();
		}
	}

	private void Update()
	{
		if(!s_is_elasped_time_loaded)
		{
			load();
		}
		TotalSecondsInGame += Time.unscaledDeltaTime;
	}

	#endregion

    #region Static Interface
	
	// load our states from player prefs
	private void load()
	{
		if(s_is_elasped_time_loaded)
			return;
		TotalSecondsInGame = PlayerPrefs.GetFloat(SessionManager.TOTAL_ELAPSED_GAME_TIME_SAVE_KEY, 0f);
		s_is_elasped_time_loaded = true;
	}

	// save our states to player prefs
	private void save () 
	{
		PlayerPrefs.SetFloat(SessionManager.TOTAL_ELAPSED_GAME_TIME_SAVE_KEY, SessionManager.TotalSecondsInGame);
	}
    
    #endregion

    #region Singleton instance 

	private static SessionManager Instance
	{
		get
		{
			if(s_instance == null )
			{
				GameObject session_object = GameObject.Find( SESSION_OBJECT_NAME );

				if(session_object == null)
				{
					session_object = new GameObject( SESSION_OBJECT_NAME );
				}

				s_instance = session_object.GetComponent< SessionManager >();

				if( s_instance == null)
				{
					s_instance = session_object.AddComponent< SessionManager >();
				}
	
				// load our states
				s_instance.load();
				SessionManager.increment_session_played();

				DontDestroyOnLoad( session_object );
			}

			return s_instance;  
		}
	}

	public static void set_start_new_session_on_resume( bool new_session_on_resume )
	{
		s_start_new_session_on_next_resume = new_session_on_resume;
	}

	public static int get_num_sessions_played()
	{
		// if num sessions not yet initialized
		if (SessionManager.Instance.m_num_sessions <= 0)
		{
			SessionManager.increment_session_played();
		}

		return SessionManager.Instance.m_num_sessions;
	}

	private static void increment_session_played()
	{
		SessionManager.Instance.m_num_sessions = PlayerPrefs.GetInt(SessionManager.SESSION_NUMBER_SAVE_KEY, 0) + 1;
		PlayerPrefs.SetInt(SessionManager.SESSION_NUMBER_SAVE_KEY, SessionManager.Instance.m_num_sessions);
	}

	#endregion
}
