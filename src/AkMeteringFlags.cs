/// <summary>
/// Bus metering options as powers of two, combinable bitwise; NoMetering is zero.
/// </summary>
public enum AkMeteringFlags
{
	AK_NoMetering = 0,
	AK_EnableBusMeter_Peak = 1,
	AK_EnableBusMeter_TruePeak = 2,
	AK_EnableBusMeter_RMS = 4,
	AK_EnableBusMeter_KPower = 16,
	AK_EnableBusMeter_3DMeter = 32,
}
