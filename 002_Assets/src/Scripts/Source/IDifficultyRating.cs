/// <summary>
/// Exposes a read-only float difficulty rating; the interface sets no range for it.
/// </summary>
public interface IDifficultyRating
{
    float DifficultyRating { get; }
}
