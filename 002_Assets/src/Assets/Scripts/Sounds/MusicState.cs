/// <summary>
/// Playback states of the music, including the fading and ducking transitions between them.
/// </summary>
public enum MusicState
{
    Stopped,
    Playing,
    Paused,
    FadingIn,
    FadingOut,
    Ducking,
    Ducked,
    Lifting,
}
