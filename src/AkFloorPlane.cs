/// <summary>
/// Three floor planes; Default shares value 0 with XZ, so they compare equal.
/// </summary>
public enum AkFloorPlane
{
	AkFloorPlane_XZ = 0,
	AkFloorPlane_XY = 1,
	AkFloorPlane_YZ = 2,
	AkFloorPlane_Default = 0,
}
