/// <summary>
/// Scope of an RTPC value query, from Default 0 to Unavailable 4.
/// </summary>
public enum AkQueryRTPCValue
{
	RTPCValue_Default = 0,
	RTPCValue_Global = 1,
	RTPCValue_GameObject = 2,
	RTPCValue_PlayingID = 3,
	RTPCValue_Unavailable = 4,
}
