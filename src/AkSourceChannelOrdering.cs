/// <summary>
/// Source channel ordering conventions: Standard 0, Film 1, FuMa 2.
/// </summary>
public enum AkSourceChannelOrdering
{
	SourceChannelOrdering_Standard = 0,
	SourceChannelOrdering_Film = 1,
	SourceChannelOrdering_FuMa = 2,
}
