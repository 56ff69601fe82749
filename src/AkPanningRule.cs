/// <summary>
/// Speaker panning is value 0 and headphone panning is value 1.
/// </summary>
public enum AkPanningRule
{
	AkPanningRule_Speakers = 0,
	AkPanningRule_Headphones = 1,
}
