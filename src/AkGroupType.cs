/// <summary>
/// Separates switch groups, value 0, from state groups, value 1.
/// </summary>
public enum AkGroupType
{
	AkGroupType_Switch = 0,
	AkGroupType_State = 1,
}
