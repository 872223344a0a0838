// AcquisitionType under its short name (WorldObjectFactory). None of AcquisitionType's values is a flyoff from the
// machine's flyoff origin, so Flyoff is a value outside them: objects are acquired from where they are.
public static class AcquireType
{
    public const AcquisitionType Flyoff = (AcquisitionType)(-1);
}
