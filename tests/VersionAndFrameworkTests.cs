/*
 * Unit tests below the full flow. VersionlistData instances are built straight from XML strings
 * and checked for version parsing, comparison, resource-list merging and serialization after
 * edits. A table test runs the whole module against each server version and classifies the outcome
 * by the callback or the last request. The framework tests cover a State subclass that logs init,
 * begin, end and update, typed listeners on the static Messenger, and the Downloader against a
 * ModuleRun server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using GFramework;
using ResUpdate;
using Xunit;

namespace ResUpdate.Tests
{
    public class VersionlistDataTests
    {
        /// <summary>
        /// Initialize comes before reading the XML in both helpers.
        /// </summary>
        static VersionlistData Version(string xml)
        {
            VersionlistData data = new VersionlistData();
            data.Initialize();
            data.InitVersionFile(xml);
            return data;
        }

        static VersionlistData List(string xml)
        {
            VersionlistData data = new VersionlistData();
            data.Initialize();
            data.InitResourceInfoListFile(xml);
            return data;
        }

        [Fact]
        public void DevVersionIsComparedOnlyInAReleaseDistribution()
        {
            // In a Release distribution dev_version replaces the version and every number part,
            // while localShowVersion still shows the version attribute. mustupdate="0" reads as
            // false, and forceupdate is kept as text.
            VersionlistData release = Version("<app version=\"1.2.3.4(5)\" dev_version=\"1.2.3.9(6)\" distributeType=\"Release\"><config mustupdate=\"0\" forceupdate=\"1.2.0.0\"/></app>");
            Assert.Equal("1.2.3.9(6)", release.m_strAppVersion);
            Assert.Equal(new[] { 1, 2, 3, 9, 6 }, new[] { release.nFirstVersionNum, release.nSecondVersionNum, release.nThridVersionNum, release.nFourthVersionNum, release.nCodeVersionNum });
            Assert.False(release.bMustUpdate);
            Assert.Equal("1.2.0.0", release.strForceUpdateVisVersion);
            UpdateDataManager.Instance.localUpdatedVerList = release;
            Assert.Equal("1.2.3.4(5)", UpdateDataManager.Instance.localShowVersion);

            VersionlistData debug = Version("<app version=\"1.2.3.4(5)\" dev_version=\"1.2.3.9(6)\" distributeType=\"Debug\"/>");
            Assert.Equal("1.2.3.4(5)", debug.m_strAppVersion);
            // Debug ignores dev_version, and the visible version is the version without its "(5)"
            // code.
            Assert.Equal("1.2.3.4", debug.m_strAppVisVersion);
        }

        [Fact]
        public void IsMyVersionHigherComparesPartByPartThenTheCode()
        {
            VersionlistData baseVersion = Version("<app version=\"2.3.4.5(6)\"/>");
            foreach (string higher in new[] { "3.0.0.0(0)", "2.4.0.0(0)", "2.3.5.0(0)", "2.3.4.6(0)", "2.3.4.5(7)" })
                Assert.True(Version($"<app version=\"{higher}\"/>").IsMyVersionHigher(baseVersion), higher);
            foreach (string lower in new[] { "1.9.9.9(9)", "2.2.9.9(9)", "2.3.3.9(9)", "2.3.4.4(9)", "2.3.4.5(6)" })
                Assert.False(Version($"<app version=\"{lower}\"/>").IsMyVersionHigher(baseVersion), lower);
        }

        [Fact]
        public void ResourceListReadsBatchesPacksCatchlistAndConfigItems()
        {
            // Expected merge: "a" keeps its batch 0 md5 a0 over batch 1 and the language pack. The
            // config bundle is listed, and the first of two catchlist "k" entries wins. The empty
            // "fr" pack is not valid, and sizes are found in audio packs too.
            VersionlistData data = List("<app><config><Bundle file=\"cfg\" md5=\"c\" size=\"1\"/></config>" +
                "<batch id=\"0\"><Bundle file=\"a\" md5=\"a0\" size=\"1\"/></batch>" +
                "<batch id=\"1\"><Bundle file=\"a\" md5=\"a1\" size=\"1\"/><Bundle file=\"b\" md5=\"b1\" size=\"2\"/></batch>" +
                "<language><en><Bundle file=\"l\" md5=\"l\" size=\"3\"/><Bundle file=\"a\" md5=\"la\" size=\"3\"/></en><fr/></language>" +
                "<audio><kr><Bundle file=\"v\" md5=\"v\" size=\"4\"/></kr></audio>" +
                "<catchlist><Bundle file=\"k\" md5=\"k1\"/><Bundle file=\"k\" md5=\"k2\"/></catchlist></app>");
            Assert.Equal(new[] { "a", "cfg", "b" }, data.GetResourceList().Keys);
            Assert.Equal("a0", data.GetFileMd5("a"));
            Assert.Equal("k1", data.GetCatchListDict()["k"].GetAttribute("md5"));
            Assert.True(data.IsNationLangValid("en"));
            Assert.False(data.IsNationLangValid("fr"));
            Assert.Equal("4", data.GetFileSize("v"));
            Assert.True(data.isResourceListInit);

            UpdateConfig.lstInstallLanguages.Clear();
            UpdateConfig.lstInstallAudios.Clear();
            // With no install lists only a, cfg and b count. Installing "en" and "kr" adds l and v
            // but not the pack's "a", which is already listed. The static lists are cleared
            // afterwards because other tests share them.
            Assert.Equal(3, data.GetNationResourceList().Count);
            UpdateConfig.lstInstallLanguages.Add("en");
            UpdateConfig.lstInstallAudios.Add("kr");
            Assert.Equal(new[] { "a", "cfg", "b", "l", "v" }, data.GetNationResourceList().Keys);
            UpdateConfig.lstInstallLanguages.Clear();
            UpdateConfig.lstInstallAudios.Clear();
        }

        [Fact]
        public void UpdateDeleteAndCatchElementsAreWrittenToTheFile()
        {
            VersionlistData local = List("<app><batch id=\"0\"><Bundle file=\"a\" md5=\"a0\" size=\"1\"/><Bundle file=\"b\" md5=\"b0\" size=\"1\"/></batch><catchlist><Bundle file=\"k\" md5=\"k0\"/></catchlist></app>");
            VersionlistData server = List("<app><batch id=\"0\"/><catchlist><Bundle file=\"k\" md5=\"k1\"/><Bundle file=\"n\" md5=\"n1\"/></catchlist></app>");
            // UpdateFile changes an existing entry or adds a new one to batch 0, and a second call
            // on "c" overwrites it. UpdateCatchElement replaces k with the server's k1 and adds n.
            // The expected text shows the serializer's " />" spacing.
            local.UpdateFile("a", "a1", "5");
            local.UpdateFile("c", "c0", "6");
            local.UpdateFile("c", "c1", "6");
            Assert.Equal("c1", local.GetFileMd5("c"));
            Assert.Contains("c", local.GetResourceList().Keys);
            local.DeleteFile("b");
            local.UpdateCatchElement(server.GetCatchListDict());
            Assert.Equal("<app><batch id=\"0\"><Bundle file=\"a\" md5=\"a1\" size=\"5\" /><Bundle file=\"c\" md5=\"c1\" size=\"6\" /></batch>" +
                "<catchlist><Bundle file=\"k\" md5=\"k1\" /><Bundle file=\"n\" md5=\"n1\" /></catchlist></app>", local.GetFile());
        }
    }

    public class UpdateDecisionTests
    {
        [Theory]
        [InlineData("1.0.0.2(2)", 1, "", "", "enjoymi", "resource")]
        [InlineData("1.0.1.0(2)", 1, "", "", "enjoymi", "resource")]
        [InlineData("1.1.0.0(2)", 1, "", "", "enjoymi", "resource")]
        [InlineData("2.0.0.0(2)", 1, "", "", "enjoymi", "package")]
        [InlineData("1.0.0.1(1)", 1, "", "", "enjoymi", "none")]
        [InlineData("1.0.0.0(9)", 1, "", "", "enjoymi", "none")]
        [InlineData("1.0.1.0(2)", 0, "", "", "enjoymi", "none")]
        [InlineData("1.0.0.1(1)", 1, "1.0.0.1", "", "enjoymi", "package")]
        [InlineData("1.0.0.2(2)", 1, "1.0.0.0", "", "enjoymi", "resource")]
        [InlineData("1.0.0.2(2)", 1, "0.99.0.0", "", "enjoymi", "resource")]
        [InlineData("1.0.0.1(1)", 1, "", "1.0.0.2", "enjoymi", "package")]
        [InlineData("1.0.0.1(1)", 1, "", "1.0.0.2", "other", "none")]
        [InlineData("1.0.0.2(2)", 1, "", "1.0.0.0", "enjoymi", "resource")]
        public void ServerVersionDecidesPackageResourceOrNone(string version, int mustUpdate, string force, string platform, string sdkPlatform, string expected)
        {
            using var run = new ModuleRun();
            SDKBridge.platform = sdkPlatform;
            run.Serve("version.xml", $"<app version=\"{version}\" url=\"{run.url}\"><config mustupdate=\"{mustUpdate}\"" +
                (force == "" ? "" : $" forceupdate=\"{force}\"") + "/>" +
                (platform == "" ? "" : $"<Platform><item name=\"enjoymi\" ver=\"{platform}\"/></Platform>") + "</app>");
            run.Start();
            // Stops at the callback or at a second request. A last request for
            // PlatformDownloadList.xml means a package update; any other second request means a
            // resource update.
            run.RunUntil(() => run.callbacks > 0 || run.requests.Count > 1);
            string outcome = run.callbacks > 0 ? "none" : run.requests.Last() == "PlatformDownloadList.xml" ? "package" : "resource";
            Assert.Equal(expected, outcome);
        }
    }

    public class FrameworkTests
    {
        /// <summary>
        /// A logging State. Children register with their parent on construction and are added as
        /// sub-states during init.
        /// </summary>
        class Node : State
        {
            public readonly List<string> log;
            public readonly List<Node> children = new List<Node>();
            public Action<Node> onBegin;
            public Node(int id, Node parent, List<string> log) : base(id, parent)
            {
                this.log = log;
                if (parent != null) parent.children.Add(this);
            }
            protected override void OnStateInit()
            {
                base.OnStateInit();
                foreach (Node child in children) AddSubState(child);
                base.OnStateInit();
                log.Add("init" + StateID);
            }
            /// <summary>
            /// onBegin lets a test switch states from inside OnStateBegin.
            /// </summary>
            protected override void OnStateBegin(params object[] parameter) { log.Add("begin" + StateID); if (onBegin != null) onBegin(this); }
            protected override void OnStateEnd() { log.Add("end" + StateID); }
            protected override void OnUpdate() { log.Add("update" + StateID); }
        }

        [Fact]
        public void StateMachineInitsOnceAndSwitchesFromInsideBeginAcrossNestedStates()
        {
            List<string> log = new List<string>();
            Node root = new Node(0, null, log);
            Node a = new Node(1, root, log) { onBegin = s => s.SetSubState(11) };
            new Node(11, a, log);
            new Node(2, root, log) { onBegin = s => s.GotoBrotherState(3) };
            new Node(3, root, log);
            // Init runs twice, yet the log shows each state initialized once, children before
            // their parent.
            root.Init();
            root.Init();
            Assert.Equal(new[] { "init11", "init1", "init2", "init3", "init0" }, log);
            log.Clear();
            // Begin of 1 enters 11, and GotoSubState(2) ends 11 then 1 before beginning 2. The
            // begin of 2 jumps to brother 3, ending 2. Update logs the parent before its active
            // child, and Destory ends the active child before the root.
            root.SetSubState(1);
            root.GotoSubState(2);
            root.Update();
            Assert.Equal(new[] { "begin1", "begin11", "end11", "end1", "begin2", "end2", "begin3", "update0", "update3" }, log);
            log.Clear();
            root.Destory();
            Assert.Equal(new[] { "end3", "end0" }, log);
        }

        enum Msg { A, B }

        [Fact]
        public void MessengerCallsTypedListenersInOrderUntilRemoved()
        {
            List<string> log = new List<string>();
            Callback<string, float> first = (s, f) => log.Add("first " + s + f);
            Callback<string, float> second = (s, f) => log.Add("second " + s + f);
            // A broadcast with no listener does nothing. Listeners run in the order added, and
            // each one stops once removed.
            Global.Messenger.Broadcast(Msg.A, "none", 0f);
            Global.Messenger.AddListener(Msg.A, first);
            Global.Messenger.AddListener(Msg.A, second);
            Global.Messenger.AddListener<int>(Msg.B, n => log.Add("int " + n));
            Global.Messenger.Broadcast(Msg.A, "x", 1.5f);
            Global.Messenger.Broadcast(Msg.B, 7);
            Global.Messenger.RemoveListener(Msg.A, first);
            Global.Messenger.Broadcast(Msg.A, "y", 2f);
            Assert.Equal(new[] { "first x1.5", "second x1.5", "int 7", "second y2" }, log);
            // A listener registered for int cannot take a string payload and throws
            // InvalidCastException. The last listener is removed because the Messenger is static.
            Assert.Throws<InvalidCastException>(() => Global.Messenger.Broadcast(Msg.B, "text"));
            Global.Messenger.RemoveListener(Msg.A, second);
        }

        [Fact]
        public void DownloaderWaitsAfterAnErrorUntilRestartFetchesTheFileAgain()
        {
            using var run = new ModuleRun();
            run.Serve("a", "aaaa");
            List<string> log = new List<string>();
            Downloader downloader = new Downloader();
            downloader.Initialization();
            downloader.OnDownloadEnd = f => log.Add("end " + f);
            downloader.OnDownloadError = f => log.Add("error " + f);
            // Queuing fetches nothing: the count is 0 of 2 and no request is made until
            // UpdateDownload runs.
            downloader.StartDownLoad(run.url + "b", run.Persistent + "b", run.Persistent + "cache/b", "b", 3);
            downloader.StartDownLoad(run.url + "a", run.Persistent + "a", run.Persistent + "cache/a", "a", 4);
            Assert.Equal(new[] { 0, 2 }, new[] { downloader.GetCurCount(), downloader.GetTotalCount() });
            Assert.Empty(run.requests);
            // Pump keeps calling UpdateDownload, about 5 ms apart, until the log holds count
            // entries or count × 100 calls have passed.
            void Pump(int count) { for (int i = 0; i < count * 100 && log.Count < count; i++) { downloader.UpdateDownload(); System.Threading.Thread.Sleep(5); } }
            Pump(1);
            // After the 404 for b the queue stops: a second entry never comes and a is not
            // fetched.
            Pump(2);
            Assert.Equal(new[] { "error b" }, log);
            run.Serve("b", "bbb");
            // Once b is served, RestartCurUrl fetches b again and then a. The files are written to
            // the cache paths, and 7 bytes = 3 + 4 are counted.
            downloader.RestartCurUrl();
            Pump(3);
            Assert.Equal(new[] { "error b", "end b", "end a" }, log);
            Assert.Equal("bbb", File.ReadAllText(run.Persistent + "cache/b"));
            Assert.Equal(7, downloader.downloadedBytes);
            Assert.Equal(7 / 1024f, downloader.GetTotalKB());
        }
    }
}
