// Stand-in for the Wwise sound engine's Unity integration: nothing is played; what the game asks of
// the sound engine is recorded so that a run can read it. Events have no length: an event posted
// with AK_EndOfEvent in its flags gets that callback at once.
using System.Collections.Generic;
using UnityEngine;

public enum AKRESULT
{
    AK_Success = 1,
}

public enum AkCallbackType
{
    AK_EndOfEvent = 0x0001,
}

/// <summary>Information passed with a callback; carries nothing here.</summary>
public class AkCallbackInfo
{
}

public static class AkCallbackManager
{
    public delegate void EventCallback(object in_cookie, AkCallbackType in_type, AkCallbackInfo in_info);
}

public static class AkSoundEngine
{
    private static uint _lastPlayingId;

    /// <summary>Banks loaded and not unloaded.</summary>
    public static HashSet<string> LoadedBanks { get; } = new HashSet<string>();

    /// <summary>Last value of each global RTPC.</summary>
    public static Dictionary<string, float> Rtpc { get; } = new Dictionary<string, float>();

    /// <summary>Current state of each state group.</summary>
    public static Dictionary<string, string> States { get; } = new Dictionary<string, string>();

    /// <summary>Names of the events posted, in order.</summary>
    public static List<string> PostedEvents { get; } = new List<string>();

    public static AKRESULT SetRTPCValue(string in_pszRtpcName, float in_value)
    {
        Rtpc[in_pszRtpcName] = in_value;
        Debug.Log($"RTPC {in_pszRtpcName} = {in_value}");
        return AKRESULT.AK_Success;
    }

    public static AKRESULT SetState(string in_pszStateGroup, string in_pszState)
    {
        States[in_pszStateGroup] = in_pszState;
        return AKRESULT.AK_Success;
    }

    /// <summary>Records the event; returns its playing id.</summary>
    public static uint PostEvent(string in_pszEventName, GameObject in_gameObjectID)
    {
        PostedEvents.Add(in_pszEventName);
        return ++_lastPlayingId;
    }

    /// <summary>Records the event; when the flags ask for AK_EndOfEvent, the event ends at once and the
    /// callback is called before this returns. Returns the playing id.</summary>
    public static uint PostEvent(string in_pszEventName, GameObject in_gameObjectID, uint in_uFlags,
        AkCallbackManager.EventCallback in_pfnCallback, object in_pCookie)
    {
        uint playingId = PostEvent(in_pszEventName, in_gameObjectID);
        if ((in_uFlags & (uint)AkCallbackType.AK_EndOfEvent) != 0 && in_pfnCallback != null)
        {
            in_pfnCallback(in_pCookie, AkCallbackType.AK_EndOfEvent, new AkCallbackInfo());
        }
        return playingId;
    }

    /// <summary>Forgets everything recorded (for tests: a fresh sound engine).</summary>
    public static void Reset()
    {
        LoadedBanks.Clear();
        Rtpc.Clear();
        States.Clear();
        PostedEvents.Clear();
        _lastPlayingId = 0;
    }
}

public class AkBankManager
{
    public static void LoadBank(string name, bool decodeBank, bool saveDecodedBank) =>
        AkSoundEngine.LoadedBanks.Add(name);

    public static void UnloadBank(string name) => AkSoundEngine.LoadedBanks.Remove(name);
}
