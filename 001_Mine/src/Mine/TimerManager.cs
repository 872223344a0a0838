using System;
using UnityEngine;

namespace CoreTech
{
    // Named timers that run on network time (the device clock while no network date is known); each timer's
    // end date is kept in SaveSystem, so it runs on while the game is closed.
    public class TimerManager : MonoBehaviourSingleton<TimerManager>
    {
        private const string SAVE_KEY = "TimerManager::";

        private static DateTime s_start_date;
        private static float s_start_time = -1f;

        private static DateTime Now
        {
            get
            {
                if (NetworkTime.IsLoginDateSet)
                {
                    return NetworkTime.ProjectedDate;
                }
                init();
                return s_start_date.AddSeconds(Time.realtimeSinceStartup - s_start_time);
            }
        }

        // Takes the device clock once; from then on the clock runs with the game's time.
        public static void init()
        {
            if (s_start_time >= 0f)
            {
                return;
            }
            s_start_date = DateTime.UtcNow;
            s_start_time = Time.realtimeSinceStartup;
        }

        public void add_network_timer(string name, TimeSpan duration)
        {
            SaveSystem.set_date(SAVE_KEY + name, Now + duration);
        }

        public void clear_timer(string name)
        {
            SaveSystem.delete_key(SAVE_KEY + name);
        }

        // Negative once the timer has run out; zero for no timer.
        public TimeSpan get_time_remaining(string name)
        {
            if (!SaveSystem.has_key(SAVE_KEY + name))
            {
                return TimeSpan.Zero;
            }
            return SaveSystem.get_date(SAVE_KEY + name) - Now;
        }
    }
}
