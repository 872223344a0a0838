/// <summary>
/// The machines; NONE and Main are aliases of Invalid, the default 0, so all three compare equal.
/// </summary>
public enum MachineType
{
    Invalid,
    Tutorial,
    Arcade,
    Boardwalk,
    DeepSea,
    LostRuins,
    FantasyLand,
    StarryNile,
    Gallery,

    NONE = Invalid,
    Main = Invalid,
}
