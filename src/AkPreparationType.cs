/// <summary>
/// Preparation actions: load is 0, unload is 1, load and decode is 2.
/// </summary>
public enum AkPreparationType
{
	Preparation_Load = 0,
	Preparation_Unload = 1,
	Preparation_LoadAndDecode = 2,
}
