#if !(UNITY_DASHBOARD_WIDGET || UNITY_WEBPLAYER || UNITY_WII || UNITY_WIIU || UNITY_NACL || UNITY_FLASH || UNITY_BLACKBERRY)
#define AK_SUPPORTED_PLATFORM
#endif

public enum AkMemPoolAttributes
{ 
	AkNoAlloc = 0,
	AkMalloc = 1,
	AkVirtualAlloc = 2,
	AkAllocMask = 3,
	AkFixedSizeBlocksMode = 8,
	AkBlockMgmtMask = 8,
}
