/// <summary>
/// Direct speaker assignment is value 0; balance-fade-height panning is value 1.
/// </summary>
public enum AkSpeakerPanningType
{
	AK_DirectSpeakerAssignment = 0,
	AK_BalanceFadeHeight = 1,
}
