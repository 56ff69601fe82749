/// <summary>
/// Labels Simple, Large and MultiPosition modes, numbered 0 to 2.
/// </summary>
public enum MultiPositionTypeLabel
{
	Simple_Mode = 0,
	Large_Mode = 1,
	MultiPosition_Mode = 2,
}
