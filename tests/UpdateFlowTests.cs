using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Linq;
using Example;
using GFramework;
using ResUpdate;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

namespace ResUpdate.Tests
{
    /// <summary>The module's flows, each run as the launcher runs it.</summary>
    public class UpdateFlowTests
    {
        /// <summary>
        /// The colon is a full-width character and is part of the expected text.
        /// </summary>
        const string LocalLabel = "Current version：1.0.0.1";

        [Fact]
        public void OfflineLaunchEndsAfterTheLogoWithoutARequest()
        {
            using var run = new ModuleRun();
            // Only the presence of the "Offline" key is set. With it and a local version file
            // copied in, the run must end after the logo without any request, even though the
            // server offers a newer version.
            UpdateConfig.dictParams["Offline"] = "";
            run.ServeVersion("1.0.1.0(2)");
            Directory.CreateDirectory(run.Persistent + "version");
            File.Copy("Resources/version.xml", run.Persistent + "version/version.xml");
            run.Start();
            run.RunToEnd();
            Assert.Null(GameObject.Find("UILayer/Canvas/ugui_logo"));
            Assert.Empty(run.requests);
        }

        [Fact]
        public void LogoImagesFadeInTurnThenTheUpdateStarts()
        {
            using var run = new ModuleRun();
            run.ServeVersion("1.0.0.1(1)");
            run.Start();
            // logo1 fades while logo2 stays hidden. At 2.5 s logo1 is half visible (alpha 0.3 to
            // 0.7). At 3.5 s logo1 is gone and logo2 is active. By 6.5 s the logo object is
            // destroyed, and only then does the version label get its text.
            Image logo1 = GameObject.Find("UILayer/Canvas/ugui_logo/safetyarea/center/logo1").GetComponent<Image>();
            GameObject logo2 = GameObject.Find("UILayer/Canvas/ugui_logo/safetyarea/center/logo2");
            run.Frames(2.5f);
            Assert.InRange(logo1.color.a, 0.3f, 0.7f);
            Assert.False(logo2.activeSelf);
            run.Frames(1f);
            Assert.Equal(0f, logo1.color.a);
            Assert.True(logo2.activeSelf);
            Assert.Equal("", ModuleRun.Label("topleft/lbl_version"));
            run.Frames(3f);
            Assert.Null(GameObject.Find("UILayer/Canvas/ugui_logo"));
            Assert.Equal(LocalLabel, ModuleRun.Label("topleft/lbl_version"));
        }

        [Fact]
        public void WithoutALogoTheUpdateStartsAtOnce()
        {
            using var run = new ModuleRun();
            run.ServeVersion("1.0.0.1(1)");
            run.Start(logo: false);
            Assert.Equal(LocalLabel, ModuleRun.Label("topleft/lbl_version"));
        }

        [Fact]
        public void LauncherVideoIsPreparedAndPlaysAfterTheLogo()
        {
            using var run = new ModuleRun();
            run.ServeVersion("1.0.0.1(1)");
            Directory.CreateDirectory(run.Persistent + "video");
            // An empty file is enough. The test expects the player to be prepared within a second
            // but to play only once the logo is over.
            File.WriteAllText(run.Persistent + "video/mov_kaichang_01.mp4", "");
            run.Start();
            VideoPlayer player = GameObject.Find("UILayer/UICamera").GetComponent<VideoPlayer>();
            run.Frames(1f);
            Assert.True(player.isPrepared);
            Assert.False(player.isPlaying);
            run.Frames(5.5f);
            Assert.True(player.isPlaying);
            Assert.Equal(run.Persistent + "video/mov_kaichang_01.mp4", player.url);
        }

        [Fact]
        public void UpToDateShowsTheVersionDownloadsNothingAndCallsBack()
        {
            using var run = new ModuleRun();
            run.ServeVersion("1.0.0.1(1)");
            run.Start();
            run.RunToEnd();
            Assert.Equal(LocalLabel, ModuleRun.Label("topleft/lbl_version"));
            // Only version.xml was fetched, and with nothing updated no version directory is
            // written.
            Assert.Equal(new[] { "version.xml" }, run.requests);
            Assert.False(Directory.Exists(run.Persistent + "version"));
        }

        [Fact]
        public void HotUpdateDownloadsChangedFilesAndWritesTheVersionFiles()
        {
            using var run = new ModuleRun();
            // Installing "en" puts the language pack into the download together with the batch
            // files.
            UpdateConfig.lstInstallLanguages.Add("en");
            run.ServeHotUpdate(run.Language("english"),
                ("data/ui.unity3d", "ui bundle, version 1.0.1.0"), ("data/map.unity3d", "map"));
            run.Start();
            run.RunToEnd();
            Assert.Equal("ui bundle, version 1.0.1.0", run.Local("data/ui.unity3d"));
            Assert.Equal("map", run.Local("data/map.unity3d"));
            Assert.Equal("english", run.Local("lang/en.unity3d"));
            Assert.False(Directory.Exists(run.Persistent + "cache"));
            Assert.Contains("version=\"1.0.1.0(2)\"", run.Local("version/version.xml"));
            string list = run.Local("version/ResourceListInfo.xml");
            Assert.Contains(ModuleRun.Md5("ui bundle, version 1.0.1.0"), list);
            Assert.Contains("lang/en.unity3d", list);
            Assert.DoesNotContain("data/old.unity3d", list);
            Assert.Equal("Updating 0.04KB data（1.0.1.0）", ModuleRun.Label("center/processBar/lab1"));
            Assert.Equal("100%", ModuleRun.Label("center/processBar/loading/lab4"));
            Assert.Equal("Current version：1.0.1.0", ModuleRun.Label("topleft/lbl_version"));
        }

        [Fact]
        public void UpdatedPluginAsksForARestartAndOkQuits()
        {
            using var run = new ModuleRun();
            // A plugin file in the update leads to a restart notice instead of a callback; its Ok
            // button quits.
            run.ServeHotUpdate("", ("plugins/resupdate.dll.unity3d", "dll"));
            run.Start();
            run.RunUntil(() => ModuleRun.NoticeText() != null);
            Assert.Equal("Dear player, to update you need to re-enter the game. Tap to re-enter automatically!", ModuleRun.NoticeText());
            Assert.Equal("dll", run.Local("plugins/resupdate.dll.unity3d"));
            Assert.True(Launcher.Click("btn_1"));
            Assert.True(Application.hasQuit);
            Assert.Equal(0, run.callbacks);
        }

        [Fact]
        public void MobileNetworkAsksWithTheSizeBeforeDownloading()
        {
            using var run = new ModuleRun();
            // On mobile data the download waits for consent. "new ui" is 6 bytes, and 6 / 1024 =
            // 0.006, shown as "0.01KB". A second of frames with no click leaves the file absent.
            Launcher.SetNetwork("mobile");
            run.ServeHotUpdate("", ("data/ui.unity3d", "new ui"));
            run.Start();
            run.RunUntil(() => ModuleRun.NoticeText() != null);
            Assert.Equal("Dear player, you are using mobile data. The update package is 0.01KB. Continue to download?", ModuleRun.NoticeText());
            run.Frames(1f);
            Assert.Null(run.Local("data/ui.unity3d"));
            Launcher.Click("btn_1");
            run.RunToEnd();
            Assert.Equal("new ui", run.Local("data/ui.unity3d"));
        }

        [Fact]
        public void NoNetworkShowsTheNoticeAndTheUpdateWaitsForTheNetwork()
        {
            using var run = new ModuleRun();
            // With no network, 16 s of frames produce the notice and no request. Once Wi-Fi
            // returns, the module goes on by itself with a single version request.
            Launcher.SetNetwork("none");
            run.ServeVersion("1.0.0.1(1)");
            run.Start();
            run.Frames(16f);
            Assert.Equal("Dear player, network is not available. Please make sure the network is smooth and log in again", ModuleRun.NoticeText());
            Assert.Equal("Quit", ModuleRun.ButtonText("btn_1"));
            Assert.Empty(run.requests);
            Launcher.SetNetwork("wifi");
            run.RunToEnd();
            Assert.Equal(new[] { "version.xml" }, run.requests);
        }

        [Fact]
        public void VersionTimeoutShowsTheFailedNoticeAndRetryAsksAgain()
        {
            using var run = new ModuleRun();
            run.ServeVersion("1.0.0.1(1)");
            // The version request is held open and the timeout is cut to 2 s, so the failure
            // notice comes quickly. After the hang is lifted, Retry (btn_2) asks again, giving two
            // version requests.
            run.Hang("version.xml", true);
            HttpManager.Instance.fTimeOut = 2f;
            run.Start();
            run.RunUntil(() => ModuleRun.NoticeText() != null);
            Assert.Equal("Dear player, the update has failed. Please try again or log in again after checking the network.", ModuleRun.NoticeText());
            run.Hang("version.xml", false);
            Launcher.Click("btn_2");
            run.RunToEnd();
            Assert.Equal(2, run.requests.Count(r => r == "version.xml"));
        }

        [Fact]
        public void VersionHttpErrorEndsTheModuleWithoutUpdate()
        {
            using var run = new ModuleRun();
            // Nothing is served, so version.xml answers 404; the module then ends with a callback
            // and shows no notice.
            run.Start();
            run.RunToEnd();
            Assert.Equal(new[] { "version.xml" }, run.requests);
            Assert.Null(Launcher.NewestNotice());
        }

        [Fact]
        public void BasePackageEndsTheModuleWithoutARequest()
        {
            using var run = new ModuleRun();
            // In a base package the module ends without asking the server anything.
            GameConfig.bIsBasePackage = true;
            run.ServeVersion("1.0.1.0(2)");
            run.Start();
            run.RunToEnd();
            Assert.Empty(run.requests);
        }

        [Fact]
        public void ResourceListErrorShowsTheFailedNoticeAndRetryFetchesItAgain()
        {
            using var run = new ModuleRun();
            // Only the version is served, so the resource list answers 404. Its notice text has no
            // final period, unlike the version-timeout notice. Serving the update and pressing
            // Retry completes it.
            run.ServeVersion("1.0.1.0(2)");
            run.Start();
            run.RunUntil(() => ModuleRun.NoticeText() != null);
            Assert.Equal("Dear player, the update has failed. Please try again or log in again after checking the network", ModuleRun.NoticeText());
            run.ServeHotUpdate("", ("data/ui.unity3d", "new ui"));
            Launcher.Click("btn_2");
            run.RunToEnd();
            Assert.Equal("new ui", run.Local("data/ui.unity3d"));
        }

        [Fact]
        public void FailedFileShowsTheFailedNoticeAndRetryDownloadsIt()
        {
            using var run = new ModuleRun();
            // b is listed with the md5 of "missing" but not served, so its download fails. Serving
            // exactly "missing" lets the retry succeed, with b requested twice.
            run.ServeHotUpdate("", ("data/a.unity3d", "a"), ("data/b.unity3d", null));
            run.Start();
            run.RunUntil(() => ModuleRun.NoticeText() != null);
            Assert.Equal("Dear player, the update has failed. Please try again after checking the network.", ModuleRun.NoticeText());
            Assert.Equal("Retry", ModuleRun.ButtonText("btn_2"));
            run.Serve("1.0.1.0(2)/data/b.unity3d", "missing");
            Launcher.Click("btn_2");
            run.RunToEnd();
            Assert.Equal("missing", run.Local("data/b.unity3d"));
            Assert.Equal(2, run.requests.Count(r => r.EndsWith("b.unity3d")));
        }

        [Fact]
        public void StaleUpdatesAreClearedWhenTheBundledVersionIsHigher()
        {
            using var run = new ModuleRun();
            run.ServeVersion("1.0.0.1(1)");
            foreach (string file in new[] { "version/version.xml", "version/ResourceListInfo.xml", "cache/data/x.unity3d", "data/x.unity3d", "top.dat" })
            {
                Directory.CreateDirectory(Path.GetDirectoryName(run.Persistent + file));
                File.WriteAllText(run.Persistent + file, file == "version/version.xml" ? "<app version=\"1.0.0.0(0)\" url=\"\"/>" : "x");
            }
            run.Start();
            run.RunToEnd();
            Assert.Empty(Directory.GetFiles(run.Persistent, "*", SearchOption.AllDirectories));
            Assert.Equal("1.0.0.1(1)", UpdateInterface.Instance.GetLocalVersion());
            Assert.Equal(LocalLabel, ModuleRun.Label("topleft/lbl_version"));
        }

        /// <summary>
        /// Major version 2 leads to a package update. The platform entry's url points at the
        /// package on this server. Its size, 3145728 = 3 × 1024 × 1024, is what the download notice
        /// shows as "3MB".
        /// </summary>
        internal static void ReachPackageUpdate(ModuleRun run, string package)
        {
            run.ServeVersion("2.0.0.0(3)");
            run.Serve("PlatformDownloadList.xml", $"<app><Platform name=\"enjoymi\" url=\"{run.url}{package}\" size=\"3145728\"/></app>");
            run.Start();
            run.RunUntil(() => ModuleRun.NoticeText() != null);
        }

        [Fact]
        public void PackageUpdateShowsTheStoreNoticeAndOkOpensThePlatformUrl()
        {
            // The first run hangs the platform list with a 2 s timeout and still reaches the store
            // notice. The second run checks that Ok opens the package url and that no resource
            // list is fetched.
            using (var slow = new ModuleRun())
            {
                slow.Hang("PlatformDownloadList.xml", true);
                HttpManager.Instance.fTimeOut = 2f;
                ReachPackageUpdate(slow, "game.apk");
                Assert.StartsWith("Dear player, new version of", ModuleRun.NoticeText());
            }
            using var run = new ModuleRun();
            ReachPackageUpdate(run, "game.apk");
            Assert.StartsWith("Dear player, new version of", ModuleRun.NoticeText());
            Launcher.Click("btn_1");
            Assert.Equal(run.url + "game.apk", Application.lastOpenedURL);
            Assert.DoesNotContain(run.requests, r => r.EndsWith("ResourceListInfo.xml"));
        }

        internal static void DownloadPackage(ModuleRun run)
        {
            run.Serve("game.apk", "package bytes");
            ReachPackageUpdate(run, "game.apk");
            // Opens the download offer directly on a new panel. btn_2 starts the download and
            // shows the Wi-Fi advice label, and the helper waits until the package is being
            // installed.
            new UGUI_ResUpdatePanel().ShowPackageUpdateNotice();
            Assert.Equal("New version detected 2.0.0.0（3MB），Download the updated installation package now？", ModuleRun.NoticeText());
            Launcher.Click("btn_2");
            Assert.Equal("It’s advised to download installation package with Wi-Fi", ModuleRun.Label("center/banbengengxin/tishi"));
            run.RunUntil(() => UpdateDataManager.Instance.IsInstallingPackage);
        }

        [Fact]
        public void PackageDownloadSavesThePackageAndCleansTheCaches()
        {
            using var run = new ModuleRun();
            // A planted cache folder and a stray bundle must both be gone after the package
            // download. The package lands at "download", the downloadPackagePath set by ModuleRun.
            Directory.CreateDirectory(run.Persistent + "cache");
            File.WriteAllText(run.Persistent + "old.unity3d", "x");
            DownloadPackage(run);
            Assert.Equal("package bytes", run.Local("download"));
            Assert.False(Directory.Exists(run.Persistent + "cache"));
            Assert.Null(run.Local("old.unity3d"));
            // A couple of frames let the progress label reach 100%. The reopened offer then shows
            // "Not now" on btn_1, and pressing it quits.
            run.Frames(0.2f);
            Assert.Equal("100%", ModuleRun.Label("center/banbengengxin/loading/lab4"));
            new UGUI_ResUpdatePanel().ShowPackageUpdateNotice();
            Assert.Equal("Not now", ModuleRun.ButtonText("btn_1"));
            Launcher.Click("btn_1");
            Assert.True(Application.hasQuit);
        }

        [Fact]
        public void FailedPackageDownloadShowsTheFailedNoticeAndRetryDownloadsAgain()
        {
            using var run = new ModuleRun();
            // game.apk is not served yet, so the package download fails with the failed notice;
            // after serving it, Retry installs.
            ReachPackageUpdate(run, "game.apk");
            new UGUI_ResUpdatePanel().ShowPackageUpdateNotice();
            Launcher.Click("btn_2");
            run.RunUntil(() => ModuleRun.NoticeText().StartsWith("Dear player, the update has failed"));
            run.Serve("game.apk", "package bytes");
            Launcher.Click("btn_2");
            run.RunUntil(() => UpdateDataManager.Instance.IsInstallingPackage);
            Assert.Equal("package bytes", run.Local("download"));
        }

        [Fact]
        public void InstallFailedOnResumeOffersToDownloadAgainOrQuit()
        {
            using var run = new ModuleRun();
            DownloadPackage(run);
            // A resume while installing means installation failed. btn_2 hides the notice and
            // downloads the package again, which makes the second game.apk request; on the next
            // resume btn_1 quits.
            run.main.OnApplicationPause(false);
            GameObject notice = Launcher.NewestNotice();
            Assert.Equal("Installation failed.Do you want to reinstall？", ModuleRun.NoticeText());
            Launcher.Click("btn_2");
            Assert.False(notice.activeSelf);
            run.RunUntil(() => run.requests.Count(r => r == "game.apk") == 2);
            run.main.OnApplicationPause(false);
            Launcher.Click("btn_1");
            Assert.True(Application.hasQuit);
        }

        [Fact]
        public void ModuleEndRereadsTheVersionCallsBackOnceAndDestroyRemovesListeners()
        {
            using var run = new ModuleRun();
            run.ServeHotUpdate("", ("data/ui.unity3d", "new ui"));
            run.Start();
            run.RunToEnd();
            // After the update the version is read again, so its third part is 1, from 1.0.1.0. A
            // later UPDATE_FINISH broadcast does not call back a second time. After Destroy,
            // CLEAN_SECOND_CACHE no longer deletes the cache, and no listener targets a
            // UGUI_ResUpdateCtrl.
            Assert.Equal(1, UpdateDataManager.Instance.localUpdatedVerList.nThridVersionNum);
            Global.Messenger.Broadcast(DgMsgID.DgMsg_UPDATE_FINISH);
            Assert.Equal(1, run.callbacks);
            run.main.Destroy();
            Directory.CreateDirectory(run.Persistent + "cache");
            Global.Messenger.Broadcast(DgMsgID.DgMsg_CLEAN_SECOND_CACHE);
            Assert.True(Directory.Exists(run.Persistent + "cache"));
            IDictionary events = (IDictionary)typeof(Global.Messenger).GetField("s_dictEvent", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            Assert.DoesNotContain(events.Values.Cast<Delegate>().SelectMany(d => d.GetInvocationList()), d => d.Target is UGUI_ResUpdateCtrl);
        }

        [Fact]
        public void GameSideCallsAnswerVersionsStoreAndLanguagePacks()
        {
            using var run = new ModuleRun();
            run.ServeHotUpdate(run.Language("english"), ("data/ui.unity3d", "new ui"));
            run.Start();
            run.RunToEnd();
            UpdateInterface game = UpdateInterface.Instance;
            // After the update the local versions are the server's and the pack versions are the
            // bundled ones; the remote visible version drops the "(2)" code.
            Assert.Equal(new[] { "1.0.1.0(2)", "1.0.1.0(2)", "1.0.0.1(1)", "1.0.0.1(1)", "1.0.1.0" },
                new[] { game.GetLocalShowVersion(), game.GetLocalVersion(), game.GetPackShowVersion(), game.GetPackVersion(), game.GetRemoteVisVersion() });
            // With no platform url, GoAppStore opens nothing; once strPlatformDownloadUrl is set,
            // that url is opened.
            game.GoAppStore(null);
            Assert.Null(Application.lastOpenedURL);
            UpdateDataManager.Instance.strPlatformDownloadUrl = run.url + "store";
            game.GoAppStore(null);
            Assert.Equal(run.url + "store", Application.lastOpenedURL);

            // Bridger.Call answers through static fields of ResUpdateBridge. The total size 7 is
            // the byte count of "english", and progress is polled each frame until it reaches 1.
            Bridger.Call("IsNationLangValid", "en");
            Assert.True(ResUpdateBridge.bIsNationLangValid);
            Bridger.Call("GetLanguageDownloadTotalSize", "en");
            Assert.Equal(7, ResUpdateBridge.lLanguageDownloadTotalSize);
            run.RunUntil(() => { Bridger.Call("GetLanguageDownloadProgress", "en"); return ResUpdateBridge.fLanguageDownloadProgress == 1f; });
            Bridger.Call("GetLanguageDownloadRemainder", "en");
            Assert.Equal(0, ResUpdateBridge.lLanguageDownloadRemainder);
            Assert.Equal("english", run.Local("lang/en.unity3d"));
        }

        [Fact]
        public void LanguagePackFetchesTheResourceListWhenThisRunDidNot()
        {
            using var run = new ModuleRun();
            run.ServeVersion("1.0.1.0(2)");
            // The local version already equals the server's, so the run never fetches the resource
            // list. The first language query returns false and triggers that fetch. Polling then
            // sees "en" valid, while "kr" is absent from the list.
            run.Serve("1.0.1.0(2)/ResourceListInfo.xml", "<app><batch id=\"0\"/>" + run.Language("english") + "</app>");
            Directory.CreateDirectory(run.Persistent + "version");
            File.WriteAllText(run.Persistent + "version/version.xml", $"<app version=\"1.0.1.0(2)\" url=\"{run.url}\"/>");
            run.Start();
            run.RunToEnd();
            Bridger.Call("IsNationLangValid", "en");
            Assert.False(ResUpdateBridge.bIsNationLangValid);
            run.RunUntil(() => { Bridger.Call("IsNationLangValid", "en"); return ResUpdateBridge.bIsNationLangValid; });
            Bridger.Call("IsNationLangValid", "kr");
            Assert.False(ResUpdateBridge.bIsNationLangValid);
            Assert.Equal(new[] { "version.xml", "1.0.1.0(2)/ResourceListInfo.xml" }, run.requests);
            // The progress query starts the pack download, the third and last request.
            Bridger.Call("GetLanguageDownloadProgress", "en");
            run.RunUntil(() => run.Local("lang/en.unity3d") != null);
            Assert.Equal(new[] { "version.xml", "1.0.1.0(2)/ResourceListInfo.xml", "1.0.1.0(2)/lang/en.unity3d" }, run.requests);
        }

        [Fact]
        public void ConfigTestPrintsTheLauncherConfiguration()
        {
            using var run = new ModuleRun();
            UpdateConfig.dictParams["Channel"] = "store";
            UpdateConfig.lstInstallAudios.Add("kr");
            StringWriter output = new StringWriter();
            TextWriter console = Console.Out;
            // The console is restored in finally even if CONFIG_TEST throws.
            Console.SetOut(output);
            try { UpdateConfig.CONFIG_TEST(); }
            finally { Console.SetOut(console); }
            Assert.Contains("[UpdateConfig]GameLanguage:en", output.ToString());
            Assert.Contains("[UpdateConfig]dictParams->Channel:store", output.ToString());
            Assert.Contains("[UpdateConfig]lstInstallAudios[0]:kr", output.ToString());
            Assert.Contains("[UpdateConfig]strGameSDKConfigUpdateCheckPath:" + run.url, output.ToString());
        }

        [Fact]
        public void TextsFollowTheGameLanguage()
        {
            using var run = new ModuleRun();
            // The game language is read when each text is shown. The Traditional Chinese notice
            // comes after the logo's 6.5 s, and switching to Korean afterwards changes the label,
            // buttons and notices shown next.
            UpdateConfig.GameLanguage = "zh-Hant";
            Launcher.SetNetwork("none");
            run.Start();
            run.Frames(6.5f);
            Assert.Equal("親愛的玩家，您現在無法連接到網絡，麻煩您保持網絡通暢後重新登陸", ModuleRun.NoticeText());
            Assert.Equal("退出", ModuleRun.ButtonText("btn_1"));
            UpdateConfig.GameLanguage = "kr";
            Global.Messenger.Broadcast(DgMsgID.DgMsg_SET_UI_VERNUM, "1.0.0.1");
            Assert.Equal("현재버전:1.0.0.1", ModuleRun.Label("topleft/lbl_version"));
            new UGUI_ResUpdatePanel().Show();
            Assert.Equal("종료", ModuleRun.ButtonText("btn_1"));
            Global.Messenger.Broadcast(DgMsgID.DgMsg_UPDATE_DOWNLOAD_ERROR, eDownLoadError.ResFile);
            Assert.Equal("재시도", ModuleRun.ButtonText("btn_2"));
            // Each of these broadcasts opens a notice whose btn_1 carries the Korean confirm text.
            foreach (DgMsgID msg in new[] { DgMsgID.DgMsg_HOTUPDATE_RELOAD, DgMsgID.DgMsg_NOTICE_NOWIFI, DgMsgID.DgMsg_NOTICE_PACKAGEUPDATE })
            {
                Global.Messenger.Broadcast(msg);
                Assert.Equal("확인", ModuleRun.ButtonText("btn_1"));
            }
            new UGUI_ResUpdatePanel().ShowPackageUpdateNotice();
            Assert.Equal("업데이트", ModuleRun.ButtonText("btn_2"));
        }
    }
}
