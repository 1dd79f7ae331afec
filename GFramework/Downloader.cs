/*
 * Queues file downloads and fetches them one at a time, driven by a caller that invokes
 * UpdateDownload each frame. The HTTP transfer runs on a background task, while progress,
 * completion and errors are reported from UpdateDownload on the calling thread. A failed file
 * halts the queue at the same index until RestartCurUrl clears the error flag; the next
 * UpdateDownload then retries that file. HttpDownloader instead fetches one file in a single
 * background task and reports through a callback on that task's thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace GFramework
{
    /// <summary>
    /// 资源下载器：StartDownLoad只排队, UpdateDownload每帧驱动, 一次下载一个文件到cache路径
    /// </summary>
    public class Downloader
    {
        /// <summary>
        /// One queued file: where it is fetched from, where it is written, and the name passed to
        /// the begin, end and error callbacks.
        /// </summary>
        private class DownloadItem
        {
            public string url;
            public string cachePath;
            public string file;
        }

        public Action<string> OnDownloadBegain;
        public Action<long> OnDownloading;     // 最近一秒收到的字节数
        public Action<string> OnDownloadEnd;
        public Action<string> OnDownloadError;

        /// <summary>
        /// Sum of the byte lengths actually written, which can differ from the sizes passed to
        /// StartDownLoad.
        /// </summary>
        public long downloadedBytes = 0;

        private List<DownloadItem> m_listItem = new List<DownloadItem>();
        private int m_nCurIndex = 0;
        /// <summary>
        /// Sum of the sizes given to StartDownLoad; it is read only by GetTotalKB.
        /// </summary>
        private long m_lTotalSize = 0;
        private Task<byte[]> m_task = null;
        private bool m_bError = false;
        /// <summary>
        /// Bytes received since the last OnDownloading report. The download thread adds to it and
        /// the update thread swaps it to zero, hence Interlocked on both sides.
        /// </summary>
        private long m_lReceived = 0;
        /// <summary>
        /// Time of the last speed report. It is reset when each file starts, so the first report
        /// for a file covers about one second of that file.
        /// </summary>
        private float m_fSpeedTime = 0f;

        public void Initialization()
        {
            // Resets the queue so files are added again from index 0; assigned callbacks are kept.
            m_listItem.Clear();
            m_nCurIndex = 0;
            m_lTotalSize = 0;
            downloadedBytes = 0;
            m_task = null;
            m_bError = false;
        }

        public void StartDownLoad(string url, string localPath, string cachePath, string file, int size)
        {
            m_listItem.Add(new DownloadItem { url = url, cachePath = cachePath, file = file });
            // size is the caller-declared byte count, e.g. two files of 1024 and 2048 give
            // GetTotalKB() == 3.
            m_lTotalSize += size;
        }

        public void UpdateDownload()
        {
            // Does nothing after a failure or once every queued file is done; files added later
            // are picked up on the next call.
            if (m_bError || m_nCurIndex >= m_listItem.Count) return;

            DownloadItem item = m_listItem[m_nCurIndex];
            if (m_task == null)
            {
                m_fSpeedTime = Time.time;
                // The progress callback fires on the background thread for each chunk read. The
                // timeout is the shared HttpManager setting, so a stalled file ends as a canceled
                // task and takes the error branch.
                m_task = Task.Run(() => HttpManager.GetBytes(item.url, HttpManager.Instance.fTimeOut, (count, total) => Interlocked.Add(ref m_lReceived, count)));
                if (OnDownloadBegain != null) OnDownloadBegain(item.file);
            }

            // Reports at most once per elapsed second of game time, so OnDownloading receives
            // bytes per roughly one second, not per frame.
            if (Time.time - m_fSpeedTime >= 1f)
            {
                m_fSpeedTime = Time.time;
                long bytes = Interlocked.Exchange(ref m_lReceived, 0);
                if (OnDownloading != null) OnDownloading(bytes);
            }

            if (!m_task.IsCompleted) return;

            Task<byte[]> task = m_task;
            // Cleared before branching so the next call starts a new task: either the next file
            // or, after RestartCurUrl, a retry of the same one.
            m_task = null;
            if (task.Status == TaskStatus.RanToCompletion)
            {
                // The file is written on this thread before the index advances, so OnDownloadEnd
                // fires only once the data is on disk.
                CreateFile(item.cachePath, task.Result);
                downloadedBytes += task.Result.Length;
                m_nCurIndex++;
                if (OnDownloadEnd != null) OnDownloadEnd(item.file);
            }
            else
            {
                // 等待RestartCurUrl重新下载
                m_bError = true;
                Debug.LogError("download failed: " + item.url);
                if (OnDownloadError != null) OnDownloadError(item.file);
            }
        }

        /// <summary>
        /// Only clears the flag. The index still points at the failed file, so the next
        /// UpdateDownload downloads it again from the start.
        /// </summary>
        public void RestartCurUrl()
        {
            m_bError = false;
        }

        public float GetTotalKB()
        {
            return m_lTotalSize / 1024f;
        }

        public int GetCurCount()
        {
            return m_nCurIndex;
        }

        public int GetTotalCount()
        {
            return m_listItem.Count;
        }

        /// <summary>
        /// Creates missing parent folders first, then overwrites any existing file.
        /// </summary>
        public void CreateFile(string path, byte[] data)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, data);
        }
    }

    /// <summary>
    /// 整包下载：在后台下载整个文件, 结束时(在后台线程)回调finish: 1成功, 0失败
    /// </summary>
    public class HttpDownloader
    {
        /// <summary>
        /// Written from the download task, e.g. 512 of 2048 bytes gives 25. It stays at 0 when the
        /// server sends no length, then jumps to 100 once the file is written.
        /// </summary>
        public double progress = 0;    // 0..100

        public void Download(string url, string path, Action<int> finish)
        {
            progress = 0;
            long received = 0;
            Task.Run(async () =>
            {
                int result = 1;
                try
                {
                    // A timeout of 0 means no time limit for this whole-package download.
                    byte[] data = await HttpManager.GetBytes(url, 0, (count, total) =>
                    {
                        received += count;
                        if (total > 0) progress = received * 100.0 / total;
                    });
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    File.WriteAllBytes(path, data);
                    progress = 100;
                }
                catch (Exception e)
                {
                    Debug.LogError("package download failed: " + url + " " + e.Message);
                    // Any failure, including HTTP status errors and write errors, ends here, and
                    // finish is then called with 0.
                    result = 0;
                }
                finish(result);
            });
        }
    }
}
