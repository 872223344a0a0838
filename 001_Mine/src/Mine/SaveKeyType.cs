// The kind of value a save key holds; the game asks only for Other (a key of any kind).
public enum SaveKeyType
{
    Other,
}
