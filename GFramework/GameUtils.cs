/*
 * Small helpers shared by the update code. They resolve paths that prefer updated copies under the
 * persistent folder, read text from files or bundled resources, map the platform's reachability to
 * a network type and supply a millisecond timestamp. Bridger is a name-to-callback table that lets
 * one side call handlers registered by the other by string name, and LSLog prefixes log lines with
 * a tag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace GFramework
{
    public enum NetworkType
    {
        Unable,     //无网络
        MOBILE,     //移动网络
        WIFI,       //wifi
    }

    public static class GameUtils
    {
        public static string strPersistentDir
        {
            get { return Application.persistentDataPath + "/"; }
        }

        public static NetworkType curNetworkType
        {
            get
            {
                // Any reachability other than carrier data or local network, including not
                // reachable, maps to Unable.
                switch (Application.internetReachability)
                {
                    case NetworkReachability.ReachableViaCarrierDataNetwork: return NetworkType.MOBILE;
                    case NetworkReachability.ReachableViaLocalAreaNetwork: return NetworkType.WIFI;
                    default: return NetworkType.Unable;
                }
            }
        }

        public static long ClientTimeStamp
        {
            // Milliseconds since the Unix epoch in UTC; a new value per call, usable to make
            // request URLs differ.
            get { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); }
        }

        // 读取Resources下的文本
        public static string ReadResourceText(string name)
        {
            TextAsset asset = Resources.Load<TextAsset>(name);
            // Returns null rather than throwing when no resource of that name exists.
            return asset == null ? null : asset.text;
        }

        public static string ReadStreamFile(string path)
        {
            // Throws if the file is missing, so callers check File.Exists first.
            return File.ReadAllText(path);
        }

        // 更新过的资源在persistent目录, 否则用包内的
        public static string GetResourcePath(string relative)
        {
            // e.g. "version/a.xml" resolves to the persistent copy when it exists. Otherwise it
            // resolves to the same relative path under the streaming assets folder, which is not
            // checked.
            string path = strPersistentDir + relative;
            if (File.Exists(path)) return path;
            return Application.streamingAssetsPath + "/" + relative;
        }
    }

    public static class FileUtils
    {
        public static void DeleteFile(string path)
        {
            if (File.Exists(path)) File.Delete(path);
        }
    }

    public static class GameConfig
    {
        // 基础包不检查更新
        public static bool bIsBasePackage = false;
    }

    /// <summary>
    /// 游戏通过名字调用更新模块注册的接口
    /// </summary>
    public static class Bridger
    {
        private static Dictionary<string, Action<object>> s_dictCall = new Dictionary<string, Action<object>>();

        public static void RegisterCall(string name, Action<object> call)
        {
            // Registering the same name again replaces the previous handler.
            s_dictCall[name] = call;
        }

        public static void Call(string name, object arg)
        {
            Action<object> call;
            // Unknown names only log an error, so a missing registration does not throw.
            if (s_dictCall.TryGetValue(name, out call)) call(arg);
            else Debug.LogError("Bridger: no call " + name);
        }
    }
}

public enum LSLogTag
{
    DEFAULT,
    LAUNCHER,
    Update,
}

public static class LSLog
{
    public static void Log(LSLogTag tag, string msg)
    {
        // e.g. Log(LSLogTag.Update, "x") prints "[Update] x".
        UnityEngine.Debug.Log(string.Format("[{0}] {1}", tag, msg));
    }
}
