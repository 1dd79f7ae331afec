// The launcher's part for a console run: the launcher scene, the frame loop, the player's input and
// the device state. It loads the update module the way the game launcher does.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using GFramework;
using ResUpdate;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static class Launcher
    {
        public static int Main(string[] args)
        {
            // The update URL is the only required argument.
            if (args.Length < 1)
            {
                Console.WriteLine("usage: Example <update url> [language] [Key=Value ...]");
                return 1;
            }

            // Persistent data goes to a "persistent" folder under the working directory, so
            // GameUtils.strPersistentDir points there.
            Application.persistentDataPath = Path.Combine(Directory.GetCurrentDirectory(), "persistent");
            // A trailing slash is added so file names can be appended directly.
            UpdateConfig.strGameSDKConfigUpdateCheckPath = args[0].EndsWith("/") ? args[0] : args[0] + "/";
            for (int i = 1; i < args.Length; i++)
            {
                // Splits at the first '=' only, so values may contain '='. E.g. "Languages=en,fr"
                // stores key Languages with value "en,fr", a bare second argument such as "zh"
                // sets the language, and a bare later argument becomes a key with an empty value.
                string[] pair = args[i].Split('=', 2);
                if (pair.Length == 2) UpdateConfig.dictParams[pair[0]] = pair[1];
                else if (i == 1) UpdateConfig.GameLanguage = args[i];
                else UpdateConfig.dictParams[args[i]] = "";
            }
            string network;
            UpdateConfig.dictParams.TryGetValue("Network", out network);
            // Without a Network parameter the device starts as if on wifi.
            SetNetwork(network ?? "wifi");
            // e.g. "Languages=en,,fr" yields en and fr; empty entries and a missing key both add
            // nothing.
            UpdateConfig.lstInstallLanguages.AddRange(UpdateConfig.dictParams.GetValueOrDefault("Languages", "").Split(',', StringSplitOptions.RemoveEmptyEntries));
            UpdateConfig.lstInstallAudios.AddRange(UpdateConfig.dictParams.GetValueOrDefault("Audios", "").Split(',', StringSplitOptions.RemoveEmptyEntries));
            SDKBridge.platform = UpdateConfig.dictParams.GetValueOrDefault("Platform");
            // Only the exact value "1" marks a base package.
            GameConfig.bIsBasePackage = UpdateConfig.dictParams.GetValueOrDefault("BasePackage") == "1";
            UpdateConfig.CONFIG_TEST();

            // The scene is built before the module registers and initializes, since the module
            // looks these objects up.
            BuildScene();
            UpdateInterface.Instance.Register();
            bool bFinished = false;
            UpdateMain main = new UpdateMain();
            // The callback sets the flag that ends the frame loop below.
            main.Initialization(arg =>
            {
                Console.WriteLine("[launcher] update module finished, the game starts");
                bFinished = true;
            });

            ConcurrentQueue<string> input = new ConcurrentQueue<string>();
            // Console reads block, so they run on their own thread and hand lines to the main loop
            // through a concurrent queue.
            Thread reader = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) input.Enqueue(line.Trim());
            });
            // A background thread does not keep the process alive after Main returns.
            reader.IsBackground = true;
            reader.Start();

            Stopwatch watch = Stopwatch.StartNew();
            float last = 0f;
            while (!bFinished && !Application.hasQuit)
            {
                // Delta time comes from the real clock, so a slow frame passes a larger step to
                // the engine and the module.
                float now = (float)watch.Elapsed.TotalSeconds;
                Frame(main, now - last);
                last = now;
                string command;
                while (input.TryDequeue(out command)) Command(main, command);
                // Each iteration takes roughly 30 ms plus the frame's own time.
                Thread.Sleep(30);
            }
            // Runs whether the loop ended through the finish callback or through
            // Application.hasQuit.
            main.Destroy();
            return 0;
        }

        // 一帧: 引擎更新组件, 启动器更新模块
        public static void Frame(UpdateMain main, float deltaTime)
        {
            EngineLoop.Frame(deltaTime);
            main.Update();
            main.LateUpdate();
        }

        static void Command(UpdateMain main, string command)
        {
            // e.g. "network  mobile" splits into network and mobile; blank lines are ignored.
            string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return;
            switch (words[0])
            {
                case "btn_1":
                case "btn_2":
                    if (!Click(words[0])) Console.WriteLine("no open notice with " + words[0]);
                    break;
                case "pause":
                case "resume":
                    // "pause" passes true and "resume" passes false.
                    main.OnApplicationPause(words[0] == "pause");
                    break;
                case "network":
                    // With no argument, the empty string falls through to wifi in SetNetwork.
                    SetNetwork(words.Length > 1 ? words[1] : "");
                    break;
                default:
                    Console.WriteLine("commands: btn_1 | btn_2 | pause | resume | network wifi|mobile|none");
                    break;
            }
        }

        public static void SetNetwork(string network)
        {
            // Any value other than mobile or none, including null or empty, means local network.
            if (network == "mobile") Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
            else if (network == "none") Application.internetReachability = NetworkReachability.NotReachable;
            else Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }

        // 启动场景里更新模块查找的对象
        public static void BuildScene()
        {
            GameObject layer = new GameObject("UILayer");
            GameObject canvas = Child(layer, "Canvas");
            // The canvas's camera is a sibling object named UICamera under UILayer.
            canvas.AddComponent<Canvas>().worldCamera = Child(layer, "UICamera").AddComponent<Camera>();

            GameObject download = Child(canvas, "ugui_download");
            // The download panel starts inactive while its children are still built.
            download.SetActive(false);
            Child(download, "safetyarea/center/processBar/loading").AddComponent<Slider>();
            // Child reuses existing path segments, so these labels attach under the objects made
            // above instead of duplicating them, e.g. processBar/loading/lab4 goes under the
            // Slider's object.
            foreach (string label in new[] { "processBar/loading/lab4", "processBar/lab1", "processBar/wangsu", "banbengengxin/loading/lab4", "banbengengxin/tishi" })
                Child(download, "safetyarea/center/" + label).AddComponent<TextMeshProUGUI>();
            Child(download, "safetyarea/center/banbengengxin/loading").AddComponent<Slider>();
            Child(download, "safetyarea/topleft/lbl_version").AddComponent<TextMeshProUGUI>();

            GameObject logo = Child(canvas, "ugui_logo");
            logo.SetActive(false);
            Child(logo, "safetyarea/center/logo1").AddComponent<Image>();
            // logo2 starts inactive while its two images still exist beneath it.
            Child(logo, "safetyarea/center/logo2").SetActive(false);
            Child(logo, "safetyarea/center/logo2/logo2_1").AddComponent<Image>();
            Child(logo, "safetyarea/center/logo2/logo2_2").AddComponent<Image>();
            // The logo panel is switched on only after all its children exist.
            logo.SetActive(true);
        }

        static GameObject Child(GameObject parent, string path)
        {
            Transform trans = parent.transform;
            // Walks the path one name at a time, finding each direct child or creating it, and
            // returns the last one. An existing path returns its object unchanged.
            foreach (string name in path.Split('/'))
            {
                Transform child = trans.Find(name);
                if (child == null)
                {
                    child = new GameObject(name).transform;
                    child.SetParent(trans);
                }
                trans = child;
            }
            return trans.gameObject;
        }

        // 最新打开的提示框
        public static GameObject NewestNotice()
        {
            GameObject newest = null;
            // Breadth-first walk starting from UILayer, which BuildScene must have created; the
            // list grows as children are appended.
            List<Transform> open = new List<Transform> { GameObject.Find("UILayer").transform };
            for (int i = 0; i < open.Count; i++)
            {
                Transform trans = open[i];
                // Inactive objects are skipped together with everything under them, so hidden
                // notices are never chosen.
                if (!trans.gameObject.activeSelf) continue;
                // A notice is any active object with a direct child named btn_1; among several,
                // the one with the largest instance ID wins.
                if (trans.Find("btn_1") != null && (newest == null || trans.gameObject.GetInstanceID() > newest.GetInstanceID()))
                    newest = trans.gameObject;
                for (int c = 0; c < trans.childCount; c++) open.Add(trans.GetChild(c));
            }
            return newest;
        }

        public static bool Click(string btn)
        {
            GameObject notice = NewestNotice();
            Transform button = notice == null ? null : notice.transform.Find(btn);
            // Returns false when no notice is open, the notice lacks that button, or the button is
            // inactive.
            if (button == null || !button.gameObject.activeSelf) return false;
            Console.WriteLine("[click] " + notice.name + "/" + btn);
            // Invokes the button's listeners directly; the found object needs a Button component.
            button.GetComponent<Button>().onClick.Invoke();
            return true;
        }
    }
}
