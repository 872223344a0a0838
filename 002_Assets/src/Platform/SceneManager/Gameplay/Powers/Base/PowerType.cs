/// <summary>
/// The kinds of power, with Invalid as the default 0; GameHelperPC2 looks up Tornado and
/// AcquisitionRandom.
/// </summary>
public enum PowerType
{
    Invalid,
    Tornado,
    SpawnUncommonLoot,
    ExplosiveGrabs,
    AcquisitionRandom,
    LightningStorm,
}
