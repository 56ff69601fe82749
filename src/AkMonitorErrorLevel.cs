/// <summary>
/// Monitor error levels where All, value 3, equals Message bitwise-or Error.
/// </summary>
public enum AkMonitorErrorLevel
{
	ErrorLevel_Message = 1,
	ErrorLevel_Error = 2,
	ErrorLevel_All = 3,
}
