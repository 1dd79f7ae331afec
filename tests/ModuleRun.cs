/*
 * Runs the update module the way the launcher joins it, inside a test. The constructor wipes the
 * shared static state: the engine loop, the messenger's event table, three singletons and the
 * config lists. It then points persistent storage at a fresh temp folder and starts an
 * HttpListener on a free loopback port. The Serve loop answers each request from files under
 * dir/server. A test writes server files with Serve, ServeVersion or ServeHotUpdate, then calls
 * Start, drives frames with Frames or RunUntil, and inspects labels, notices, recorded requests
 * and persistent files. Test parallelization is off for the assembly because all of this state is
 * static and only one run may own it at a time.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Example;
using GFramework;
using ResUpdate;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ResUpdate.Tests
{
    /// <summary>
    /// One run of the module as the launcher joins it: the example's scene, frames ticked by the test,
    /// and a static server on 127.0.0.1 serving the files a test writes.
    /// </summary>
    public sealed class ModuleRun : IDisposable
    {
        /// <summary>
        /// A unique folder for each run, from a GUID in "N" form with no dashes, so runs never see
        /// each other's files. Persistent data lives under dir/persistent and served files live
        /// under dir/server.
        /// </summary>
        public readonly string dir = Path.Combine(Path.GetTempPath(), "resupdate-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Ends with a slash so callers can append relative paths such as "data/ui.unity3d"
        /// directly; Application.persistentDataPath is set without one.
        /// </summary>
        public string Persistent => dir + "/persistent/";
        public readonly string url;
        /// <summary>
        /// The decoded path of every request, in arrival order. The listener thread enqueues each
        /// one before the hang check, so hung requests are counted too. The test thread reads it
        /// concurrently.
        /// </summary>
        public readonly ConcurrentQueue<string> requests = new ConcurrentQueue<string>();
        /// <summary>
        /// Paths the listener accepts but never answers, so the client waits until its own timeout.
        /// Both threads touch this set, so every access takes its lock.
        /// </summary>
        public readonly HashSet<string> hang = new HashSet<string>();
        public UpdateMain main;
        /// <summary>
        /// Raised by the callback given to UpdateMain.Initialization; RunToEnd waits for it to
        /// leave zero.
        /// </summary>
        public int callbacks;
        readonly HttpListener listener = new HttpListener();

        public ModuleRun()
        {
            // Every test shares these statics, so they are reset before anything else. The
            // messenger's private event table is cleared so listeners from an earlier run cannot
            // fire.
            EngineLoop.Reset();
            ((IDictionary)typeof(Global.Messenger).GetField("s_dictEvent", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            // Nulling each private static instance field makes the next Instance access build a
            // fresh object.
            foreach (Type type in new[] { typeof(UpdateDataManager), typeof(HttpManager), typeof(PlatformDownloadListData) })
                type.GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Application.hasQuit = false;
            Application.lastOpenedURL = null;
            Application.persistentDataPath = dir + "/persistent";
            // Wi-Fi is the default; tests switch to "mobile" or "none" after construction.
            Launcher.SetNetwork("wifi");
            SDKBridge.platform = null;
            GameConfig.bIsBasePackage = false;
            UpdateConfig.GameLanguage = "en";
            UpdateConfig.dictParams.Clear();
            UpdateConfig.lstInstallLanguages.Clear();
            UpdateConfig.lstInstallAudios.Clear();
            UpdateConfig.downloadPackagePath = Persistent + "download";

            // Binding port 0 lets the OS pick a free port. The probe reads the port and releases
            // it so the HttpListener can bind the same number in its prefix.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            // The version check path is the server root, which is why a run's first recorded
            // request is "version.xml".
            UpdateConfig.strGameSDKConfigUpdateCheckPath = url;
            listener.Prefixes.Add(url);
            listener.Start();
            // A background thread, so it never keeps the test process alive.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                // GetContext throws once Dispose closes the listener, and that ends this thread.
                try { context = listener.GetContext(); } catch { return; }
                string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/');
                requests.Enqueue(path);
                // Skips the response without closing it, so the request stays open until the
                // client gives up.
                lock (hang) if (hang.Contains(path)) continue;
                string file = Path.Combine(dir, "server", path);
                try
                {
                    // Any file the test has not written answers 404, which drives the error flows.
                    context.Response.StatusCode = File.Exists(file) ? 200 : 404;
                    if (File.Exists(file)) context.Response.OutputStream.Write(File.ReadAllBytes(file));
                    context.Response.Close();
                }
                catch (Exception) { }   // the client gave up or the run ended
            }
        }

        /// <summary>
        /// Creates the directories on the way. A later write replaces the content, so a test can
        /// fix a file in the middle of a run.
        /// </summary>
        public void Serve(string path, string content)
        {
            string file = Path.Combine(dir, "server", path);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, content);
        }

        public void Hang(string path, bool on)
        {
            lock (hang) { if (on) hang.Add(path); else hang.Remove(path); }
        }

        /// <summary>
        /// The url attribute points back at this server. The config argument adds attributes to the
        /// config element, and inner appends elements after it.
        /// </summary>
        public void ServeVersion(string version, string config = "", string inner = "")
        {
            Serve("version.xml", $"<app version=\"{version}\" url=\"{url}\"><config mustupdate=\"1\" ismini=\"0\" {config}/>{inner}</app>");
        }

        /// <summary>
        /// Lowercase hex MD5 of the UTF-8 bytes, in the form the resource lists carry.
        /// </summary>
        public static string Md5(string content) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(content))).ToLowerInvariant();

        /// <summary>
        /// The size is the UTF-8 byte count, so "map" is listed with size 3.
        /// </summary>
        public static string Bundle(string file, string content) => $"<Bundle file=\"{file}\" md5=\"{Md5(content)}\" size=\"{Encoding.UTF8.GetByteCount(content)}\"/>";

        /// <summary>Server version 1.0.1.0(2) with a resource list of the given files; a null content is listed but not served.</summary>
        public void ServeHotUpdate(string extra, params (string file, string content)[] files)
        {
            // Every file goes into batch 0. A null entry is listed with the md5 and size of
            // "missing" but is not served, so its download gets 404 until a test serves "missing"
            // under that path. The extra text, such as Language's element, sits between the batch
            // and an empty catchlist.
            ServeVersion("1.0.1.0(2)");
            Serve("1.0.1.0(2)/ResourceListInfo.xml", "<app><batch id=\"0\">" + string.Concat(files.Select(f => Bundle(f.file, f.content ?? "missing"))) + "</batch>" + extra + "<catchlist/></app>");
            foreach (var f in files.Where(f => f.content != null)) Serve("1.0.1.0(2)/" + f.file, f.content);
        }

        /// <summary>The en language pack of the hot update, served; returns its part of the resource list.</summary>
        public string Language(string content)
        {
            // For "english" the pack is listed with size 7.
            Serve("1.0.1.0(2)/lang/en.unity3d", content);
            return "<language><en>" + Bundle("lang/en.unity3d", content) + "</en></language>";
        }

        /// <summary>
        /// Without the logo, the logo object is destroyed before Register and Initialization, so
        /// the module starts with no logo in the scene.
        /// </summary>
        public void Start(bool logo = true)
        {
            Launcher.BuildScene();
            if (!logo) UnityEngine.Object.DestroyImmediate(GameObject.Find("UILayer/Canvas/ugui_logo"));
            UpdateInterface.Instance.Register();
            main = new UpdateMain();
            main.Initialization(arg => callbacks++);
        }

        public void Frames(float seconds)
        {
            // Ticks frames of 0.1 s of game time, about ten per second asked for, without any real
            // waiting.
            for (float t = 0; t < seconds; t += 0.1f) Launcher.Frame(main, 0.1f);
        }

        /// <summary>Ticks frames of 0.1s until the condition holds; real HTTP gets a few ms each frame.</summary>
        public void RunUntil(Func<bool> condition, float seconds = 10f)
        {
            // The deadline is wall-clock time, because HTTP answers arrive in real time; reaching
            // it fails the test through the assertion.
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "condition not reached in time");
                Launcher.Frame(main, 0.1f);
                // The short sleep gives the listener thread and pending responses time to progress
                // between frames.
                Thread.Sleep(3);
            }
        }

        /// <summary>
        /// Ends when the module has called back at least once.
        /// </summary>
        public void RunToEnd() => RunUntil(() => callbacks > 0);

        public static string Label(string path) => GameObject.Find("UILayer/Canvas/ugui_download/safetyarea/" + path).GetComponent<TextMeshProUGUI>().text;

        /// <summary>
        /// Null when no notice is open; only the notice lookup is null-guarded.
        /// </summary>
        public static string NoticeText() => Launcher.NewestNotice()?.transform.Find("content").GetComponent<TextMeshProUGUI>().text;

        public static string ButtonText(string btn) => Launcher.NewestNotice().transform.Find(btn + "/label").GetComponent<TextMeshProUGUI>().text;

        /// <summary>
        /// Null for a missing file, which lets tests assert that something was not downloaded.
        /// </summary>
        public string Local(string file) => File.Exists(Persistent + file) ? File.ReadAllText(Persistent + file) : null;

        public void Dispose()
        {
            // Closing the listener ends the Serve thread. An IOException while deleting, for
            // instance from a file still held, is ignored.
            listener.Close();
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }
    }
}
