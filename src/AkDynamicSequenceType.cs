/// <summary>
/// Sequence transition modes: sample accurate as 0, normal as 1.
/// </summary>
public enum AkDynamicSequenceType
{
	DynamicSequenceType_SampleAccurate = 0,
	DynamicSequenceType_NormalTransition = 1,
}
