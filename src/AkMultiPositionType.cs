/// <summary>
/// Single source, multiple sources or multiple directions, numbered 0 to 2.
/// </summary>
public enum AkMultiPositionType
{
	MultiPositionType_SingleSource = 0,
	MultiPositionType_MultiSources = 1,
	MultiPositionType_MultiDirections = 2,
}
