/*
 * Runs the launcher flow. Initialization stores the finish callback, reads the offline flag,
 * builds the update state machine, subscribes to the logo, cache and process-end messages, and
 * starts preparing the intro video. Update must be called every frame: it ticks the state machine,
 * the logo and update UIs, and the HTTP manager. When the logo finishes, the video plays and the
 * state machine starts once the network is usable; in offline mode the flow ends at once instead.
 * OnProcessEnd tears down the state machine, reloads the updated version list unless offline, and
 * invokes the stored callback with null.
 */
using System;
using System.IO;
using GFramework;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
namespace ResUpdate
{
    /// <summary>
    /// Implements IMsgPipe so the main state can be plugged in during Initialization and pulled out
    /// again in OnProcessEnd.
    /// </summary>
    public class UpdateMain : IMsgPipe
    {
        /// <summary>
        /// Set only by CheckOffline, when UpdateConfig.dictParams has an "Offline" key. It skips
        /// the update UI, the state machine start and the version reload.
        /// </summary>
        private bool m_bOffline = false;

        private UpdateMainState m_mainState;

        private UGUI_RootLogoCtrl m_LogoCtrl;
        private UGUI_ResUpdateCtrl m_resUpdateCtrl;

        private Action<string> m_processFinishFunc;
        /// <summary>
        /// Assigned only when preparation completes, so it stays null when no video is used and
        /// PlayLauncherVideo then does nothing.
        /// </summary>
        private VideoPlayer m_videoPlayer;

        /// <summary>
        /// Needed because the logo can finish before or after video preparation completes;
        /// whichever comes second starts playback.
        /// </summary>
        private bool bLogoFinished = false;
        public void Initialization(Action<string> func )
        {
            BuryPointManager.Instance().Step("Start_GoRun");
            m_processFinishFunc = func;
            UpdateConfig.SET_DEBUG();
            CheckOffline();

            LSLog.Log(LSLogTag.LAUNCHER, "Load_UpdateMainState");
            // The root state has no parent. Init builds its sub-states, but none is entered until
            // Start is called.
            m_mainState = new UpdateMainState((int)UpdateStateType.UST_MAIN, null);
            m_mainState.Init();
            PlugInMsgPipe(m_mainState);

            // The PROCESS_END listener is removed inside OnProcessEnd itself; Destroy removes the
            // other five.
            Global.Messenger.AddListener(DgMsgID.DgMsg_LOGO_FINISH, LogoUIFinished);
            Global.Messenger.AddListener(DgMsgID.DgMsg_COPY_SECOND_TO_FIRST, CopySecondToFrist);
            Global.Messenger.AddListener(DgMsgID.DgMsg_CLEAN_FIRST_CACHE, ClearFirstCache);
            Global.Messenger.AddListener(DgMsgID.DgMsg_CLEAN_SECOND_CACHE, CleanSecondCache);
            Global.Messenger.AddListener(DgMsgID.DgMsg_CLEAN_THIRD_CACHE, ClearThirdCache);
            Global.Messenger.AddListener(DgMsgID.DgMsg_PROCESS_END, OnProcessEnd);

            m_LogoCtrl = new UGUI_RootLogoCtrl();


            PrepareLauncherVideo();
        }

        private void CheckOffline()
        {
            if (UpdateConfig.dictParams.ContainsKey("Offline"))
            {
                m_bOffline = true;
            }
        }
        /// <summary>
        /// The HTTP manager is ticked here, so request callbacks in the update states only fire
        /// while this runs each frame.
        /// </summary>
        public void Update()
        {
            if (m_mainState != null)
                m_mainState.Update();

            if (m_LogoCtrl != null) m_LogoCtrl.Update();
            if (m_resUpdateCtrl != null) m_resUpdateCtrl.Update();


            HttpManager.Instance.Update();
        }

        public void LateUpdate()
        {
        }

        #region 流程判断
        void LogoUIFinished()
        {
            // Set before PlayLauncherVideo so that a preparation callback arriving later also
            // plays the video.
            bLogoFinished = true;
            BuryPointManager.Instance().Step("Start_LogoFinish");
            LSLog.Log(LSLogTag.LAUNCHER, "[更新]LogoUI加载完毕");
            if (m_LogoCtrl != null)
            {
                m_LogoCtrl.OnDestroy();
                m_LogoCtrl = null;
            }

            PlayLauncherVideo();
            StartResUpdate();
        }
        #endregion



        #region Video
        private void PrepareLauncherVideo()
        {
            // Requires an object at UILayer/Canvas whose Canvas has a worldCamera. A VideoPlayer
            // and AudioSource already on that camera are reused, not duplicated.
            Canvas canvas = GameObject.Find("UILayer/Canvas").GetComponent<Canvas>();
            Camera camera = canvas.worldCamera;
            VideoPlayer player = camera.gameObject.GetComponent<VideoPlayer>();
            if (player == null) player = camera.gameObject.AddComponent<VideoPlayer>();
            AudioSource audioSource = camera.gameObject.GetComponent<AudioSource>();
            if (audioSource == null) audioSource = camera.gameObject.AddComponent<AudioSource>();
            string resVideolocalpath = GameUtils.GetResourcePath("video/mov_kaichang_01.mp4");
            // On mobile platforms the URL is used without checking the file; elsewhere the video
            // is set up only when the file exists.
            if (Application.isMobilePlatform || File.Exists(resVideolocalpath))
            {
                player.source = VideoSource.Url;
                player.url = resVideolocalpath;
                player.isLooping = true;
                player.renderMode = VideoRenderMode.CameraFarPlane;
                player.audioOutputMode = VideoAudioOutputMode.AudioSource;
                player.playOnAwake = false;
                player.aspectRatio = VideoAspectRatio.FitVertically;
                // playOnAwake is false, so nothing plays until Play is called here on preparation
                // or from PlayLauncherVideo.
                player.prepareCompleted += OnVideoPreoared;
                player.Prepare();
            }
            else
            {
                LSLog.Log(LSLogTag.DEFAULT, "unity :  Start Play Loop  false");
            }
           
        }
        /// <summary>
        /// If the logo is already done, playback starts here; otherwise LogoUIFinished starts it
        /// later through PlayLauncherVideo.
        /// </summary>
        void OnVideoPreoared(VideoPlayer source)
        {
            m_videoPlayer = source;
            if (bLogoFinished)
            {
                m_videoPlayer.Play();
            }
        }
        private void PlayLauncherVideo()
        {            
            if(m_videoPlayer != null)
            {
                m_videoPlayer.Play();
            }
        }
        #endregion
        private void StartResUpdate()
        {
            if (!m_bOffline)
            {
                m_resUpdateCtrl = new UGUI_ResUpdateCtrl();
                m_resUpdateCtrl.Show(null);
                // 等待第一帧网络状态后开始
                if (GameUtils.curNetworkType != NetworkType.Unable)
                {
                    m_mainState.Start();
                }
                else
                {
                    // timer is declared before it is assigned so the lambda can capture it and
                    // destroy itself. Each tick checks the network and starts the state machine on
                    // the first tick where it is usable.
                    Timer timer = null;
                    timer = new Timer(5, -1, (counter) => {
                        if (GameUtils.curNetworkType != NetworkType.Unable)
                        {
                            if (timer != null)
                            {
                                timer.Destroy();
                                timer = null;
                            }
                            m_mainState.Start();
                        }

                    });
                }
            }
            else
            {
                // Offline, no update UI or state machine runs, and the finish callback fires
                // during LogoUIFinished.
                OnProcessEnd();
            }
        }

        private void OnProcessEnd()
        {
            LSLog.Log(LSLogTag.LAUNCHER, "[更新]更新模块流程结束");
            BuryPointManager.Instance().Step("Update_Launcher_End");
            if (m_mainState != null)
            {
                // Pulled out of the pipe before Destory so no further messages reach the destroyed
                // state.
                PullOutMsgPipe(m_mainState);
                m_mainState.Destory();
                m_mainState = null;
            }

            Global.Messenger.RemoveListener(DgMsgID.DgMsg_PROCESS_END, OnProcessEnd);
            // Refreshes localUpdatedVerList from the version.xml the update may have written.
            if (!m_bOffline) UpdateUpdateVersion();

            // 更新调用结束回调
            if (m_processFinishFunc != null)
            {
                m_processFinishFunc(null);
            }
        }

        /// <summary>
        /// Copies each file under the cache folder to the same relative path under the persistent
        /// root, overwriting existing files. For example, &lt;persistent&gt;/cache/ui/a.unity3d
        /// goes to &lt;persistent&gt;/ui/a.unity3d. An exception stops the loop and is only logged.
        /// </summary>
        void CopySecondToFrist()        //cache 拷贝到document
        {
            try
            {
                string path = GameUtils.strPersistentDir;
                path += "cache";

                if (Directory.Exists(path))
                {
                    string[] dirfiles = Directory.GetFiles(path, "*.*", SearchOption.AllDirectories);
                    if (dirfiles != null)
                    {
                        foreach (string file in dirfiles)
                        {
                            if (file == null) continue;

                            // Removing "cache/" gives the destination path, and LastIndexOf('/')
                            // yields its folder, which is created first. Both steps rely on '/'
                            // separators.
                            string bootfile = file.Replace("cache/", "");

                            string d = bootfile.Substring(0, bootfile.LastIndexOf('/'));
                            Directory.CreateDirectory(d);
                            File.Copy(file, bootfile, true);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Deletes every .unity3d file at any depth under the persistent directory, then the .xml
        /// files directly in version/ and all files directly in catchfile/. Any exception ends the
        /// whole cleanup and is logged.
        /// </summary>
        public void ClearFirstCache()
        {
            try
            {
                string path = GameUtils.strPersistentDir;

                if (Directory.Exists(path))
                {
                    // 清理unity3d资源
                    string[] dirunity3dfiles = Directory.GetFiles(path, "*.unity3d", SearchOption.AllDirectories);
                    if (dirunity3dfiles != null)
                    {
                        foreach (string file in dirunity3dfiles)
                        {
                            if (file == null) continue;
                            FileUtils.DeleteFile(file);
                        }
                    }

                    // 清理version.xml
                    path += "version/";
                    if (Directory.Exists(path))
                    {
                        string[] dirversionfiles = Directory.GetFiles(path, "*.xml");
                        if (dirversionfiles != null)
                        {
                            foreach (string file in dirversionfiles)
                            {
                                if (file == null) continue;
                                FileUtils.DeleteFile(file);
                            }
                        }
                    }

                    // 清理非版本文件
                    path = GameUtils.strPersistentDir + "catchfile/";
                    if (Directory.Exists(path))
                    {
                        string[] dirnovfiles = Directory.GetFiles(path, "*.*");
                        if (dirnovfiles != null)
                        {
                            foreach (string file in dirnovfiles)
                            {
                                if (file == null) continue;
                                FileUtils.DeleteFile(file);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Removes the cache folder recursively. The package update state broadcasts this after a
        /// full package download succeeds.
        /// </summary>
        void CleanSecondCache()
        {
            try
            {
                string path = GameUtils.strPersistentDir;
                path += "cache";

                if (Directory.Exists(path))
                {
                    Directory.Delete(path, true);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Deletes only the files directly in the persistent root; subfolders and their contents
        /// are kept.
        /// </summary>
        private void ClearThirdCache ()
        {
            try
            {
                string temppath = GameUtils.strPersistentDir;
                if (Directory.Exists(temppath))
                {
                    string[] dirfiles = Directory.GetFiles(temppath);
                    if (dirfiles != null)
                    {
                        foreach (string file in dirfiles)
                        {
                            if (file == null) continue;
                            FileUtils.DeleteFile(file);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        #region RepairMemoryUpdate
        /// <summary>
        /// On resume, if the package update state has marked a package as installing, broadcasts
        /// the package download failure message.
        /// </summary>
        public void OnApplicationPause(bool bPause)
        {
            if (!bPause)
            {
                if (UpdateDataManager.Instance.IsInstallingPackage)
                    Global.Messenger.Broadcast(DgMsgID.DgMsg_PACKUPDATE_DOWNLOAD_FAIL);
            }
        }
        #endregion

        /// <summary>
        /// Also destroys the update UI if StartResUpdate created it.
        /// </summary>
        public void Destroy()
        {
            Global.Messenger.RemoveListener(DgMsgID.DgMsg_LOGO_FINISH, LogoUIFinished);
            Global.Messenger.RemoveListener(DgMsgID.DgMsg_COPY_SECOND_TO_FIRST, CopySecondToFrist);
            Global.Messenger.RemoveListener(DgMsgID.DgMsg_CLEAN_FIRST_CACHE, ClearFirstCache);
            Global.Messenger.RemoveListener(DgMsgID.DgMsg_CLEAN_SECOND_CACHE, CleanSecondCache);
            Global.Messenger.RemoveListener(DgMsgID.DgMsg_CLEAN_THIRD_CACHE, ClearThirdCache);
            if (m_resUpdateCtrl != null) m_resUpdateCtrl.Destroy();
        }

        /// <summary>
        /// When version.xml is missing, an error is logged and the list is left as it was.
        /// </summary>
        public void UpdateUpdateVersion()
        {
            string path = GameUtils.strPersistentDir + "version/version.xml";
            if (File.Exists(path))
            {
                string strText = GameUtils.ReadStreamFile(path);
                UpdateDataManager.Instance.localUpdatedVerList.InitVersionFile(strText);
            }
            else
            {
                Debug.LogError("version.xml is null, path:" + path);
            }
        }

        /// <summary>
        /// Finds a GameObject named after the type's short name, creating it if absent, and adds
        /// the component if missing, so repeated calls share one instance. UpdateInterface reaches
        /// LanguageDownLoadComponent this way.
        /// </summary>
        public static T GetComponent<T>() where T : Component
        {
            Type type = typeof(T);
            GameObject go = GameObject.Find(type.Name);
            if (go == null)
            {
                go = new GameObject(type.Name);
            }
            T com = go.GetComponent<T>();
            if (com == null)
            {
                com = go.AddComponent<T>();
            }
            return com;
        }
    }
}
