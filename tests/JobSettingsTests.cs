/*
 * The first test switches music, sound effects and notifications off in one run, then checks the
 * next run's log and the saved flags. The second test builds a SoundManager with its audio sources
 * and sound items under an inactive scene object, then activates it. It steps the player loop in
 * 0.1-second ticks to walk the music through fading in, playing, ducked, lifted and stopped, and
 * checks the mute flags.
 */
using UnityEngine;
using Xunit;

// The settings (music, sound effects, notifications), kept between runs, and the SoundManager that plays by them.
public class JobSettingsTests
{
    [Fact]
    public void Settings_switched_off_stay_off_in_the_next_run()
    {
        string dir = SavedGame.player();
        // The three toggles are each clicked once after the popup opens, which switches all three
        // off.
        string first = HostRun.Play("wait 8;click HUDTop on_settings_click;wait 1;dump;click PopupSettings on_music_click;click PopupSettings on_sfx_click;" +
            "click PopupSettings on_notifications_click;wait 1", dir);
        string second = HostRun.Play("wait 8;click WidgetMachine on_play_click;wait 8;dump", dir);

        Assert.Contains("PopupSettings/m_label_version_number \"Version: 2.0.0\"", first);
        Assert.Contains("Local notifications disabled", first);
        Assert.Contains("Local notifications disabled", second);
        // The second run must never re-enable notifications while loading the saved settings.
        Assert.DoesNotContain("Local notifications enabled", second);
        Assert.Contains("audio Music \"MusicNewnessSticker\" muted", second);
        // Reads the persisted flags straight from the save in the data directory.
        Assert.True(SavedGame.get_bool(dir, "SoundManager::MuteMusic"));
        Assert.True(SavedGame.get_bool(dir, "SoundManager::MuteSFX"));
    }

    // Music fades in, ducks under a screen and lifts again, and stops; muted music and effects play silently.
    [Fact]
    public void Music_moves_through_its_states_and_mutes_follow_the_settings()
    {
        TestWorld.reset();
        GameObject scene = new GameObject("Scene");
        // The scene stays inactive while components and fields are configured, and is only
        // activated once everything is set.
        scene.SetActive(false);
        // With this curve the volume follows elapsed time directly: a 1-second fade is halfway at
        // 0.5 s.
        AnimationCurve linear = new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f));
        SoundManager sounds = TestWorld.add<SoundManager>(scene, "SoundManager", "m_music_source", TestWorld.add<AudioSource>(scene, "Music"),
            "m_node_audio_sources_looping", TestWorld.add<AudioSource>(scene, "Looping").gameObject, "m_node_audio_sources_standard",
            TestWorld.add<AudioSource>(scene, "Standard").gameObject, "m_music_fade_in_curve", linear, "m_music_fade_in_duration", 1f,
            "m_music_fade_out_curve", linear, "m_music_fade_out_duration", 1f, "m_music_ducked_modifier", 0.3f, "m_music_ducking_curve", linear,
            "m_music_ducking_duration", 0.5f, "m_music_lifting_curve", linear, "m_music_lifting_duration", 0.5f);
        // A 60-second clip ensures the music cannot end on its own during the test.
        TestWorld.add<SoundItemNormal>(sounds.gameObject, "Music", "m_sound", SoundType.MusicNewnessSticker, "m_audio_clip", new AudioClip { length = 60f });
        TestWorld.add<SoundItemNormal>(sounds.gameObject, "Acquired", "m_sound", SoundType.BinItemAcquired, "m_audio_clip", new AudioClip { length = 60f });
        scene.SetActive(true);
        AudioSource music = scene.transform.Find("Music").GetComponent<AudioSource>();
        AudioSource standard = scene.transform.Find("Standard").GetComponent<AudioSource>();

        sounds.play_music(SoundType.MusicNewnessSticker, true);
        // A single 0.1-second tick is well inside the 1-second fade-in.
        PlayerLoop.Step(0.1f);
        Assert.Equal(MusicState.FadingIn, sounds.MusicState);
        // Two seconds is more than the fade-in, so the music has reached full volume.
        step(2f);
        Assert.Equal(MusicState.Playing, sounds.MusicState);
        Assert.True(music.isPlaying);
        Assert.Equal(1f, music.volume);

        sounds.duck_music();
        step(1f);
        Assert.Equal(MusicState.Ducked, sounds.MusicState);
        // The ducked volume equals m_music_ducked_modifier, compared to 3 decimal places.
        Assert.Equal(0.3f, music.volume, 3);
        sounds.lift_music();
        step(1f);
        Assert.Equal(MusicState.Playing, sounds.MusicState);

        sounds.MuteMusic = true;
        sounds.MuteSFX = true;
        sounds.play_sound(SoundType.BinItemAcquired);
        PlayerLoop.Step(0.1f);
        Assert.True(music.mute);
        // Muted effects still play: the source is playing but muted.
        Assert.True(standard.isPlaying);
        Assert.True(standard.mute);

        sounds.stop_music(true);
        // Longer than the 1-second fade-out, so the music has stopped.
        step(2f);
        Assert.Equal(MusicState.Stopped, sounds.MusicState);
        Assert.False(music.isPlaying);
    }

    static void step(float seconds)
    {
        // The float sum of 0.1 steps can round so that one extra tick runs, which gives at least
        // seconds / 0.1 ticks.
        for (float t = 0f; t < seconds; t += 0.1f)
        {
            PlayerLoop.Step(0.1f);
        }
    }
}
