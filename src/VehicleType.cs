/// <summary>
/// Four vehicle weights valued 0 to 3; DEFAULT is 0, the default.
/// </summary>
public enum VehicleType
{
    DEFAULT,
    LIGHT,
    MEDIUM,
    HEAVY
}
