// Stand-ins for the game's analytics service (BuryPointManager) and device SDK bridge (SDKBridge). Not the real services.
using System;
using System.Collections.Generic;

public class BuryPointManager
{
    private static BuryPointManager s_instance;

    public string strUpdateVersion;
    public string strUpdateVersionCode;
    // Every step name reported, in order.
    public readonly List<string> steps = new List<string>();

    public static BuryPointManager Instance() => s_instance ?? (s_instance = new BuryPointManager());

    public void Step(string name)
    {
        steps.Add(name);
        Console.WriteLine("[bury] " + name);
    }

    public void Step(string name, object value)
    {
        steps.Add(name);
        Console.WriteLine(value == null ? "[bury] " + name : "[bury] " + name + " " + value);
    }
}

public static class SDKBridge
{
    // The platform name the device SDK reports; set by the host, null by default.
    public static string platform;

    public static string GetGameSDKConfigPlatForm(string defaultName) => string.IsNullOrEmpty(platform) ? defaultName : platform;
}
