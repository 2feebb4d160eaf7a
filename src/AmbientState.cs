/// <summary>
/// The music the AmbientManager plays; none asks it to leave a special state for normal.
/// </summary>
public enum AmbientState {
    none,
    normal,
    darkUnderground,
    blowout,
    fight
}
