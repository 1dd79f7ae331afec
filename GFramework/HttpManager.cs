/*
 * Runs HTTP GET requests on background tasks and hands each finished result to its callbacks when
 * the owner calls HttpManager.Update, so callbacks run on the thread that pumps Update. GetBytes
 * is the shared transfer routine: it streams the body into memory with an optional overall timeout
 * and reports each chunk. HttpObject wraps one transfer and sorts the outcome into success,
 * timeout or error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace GFramework
{
    /// <summary>
    /// HTTP请求管理：请求在后台执行，结果在主线程的Update里回调
    /// </summary>
    public class HttpManager
    {
        private static HttpManager instance;
        public static HttpManager Instance
        {
            get
            {
                if (instance == null)
                    instance = new HttpManager();
                return instance;
            }
        }

        /// <summary>
        /// One client serves all requests. Its own timeout is disabled, so only the per-request
        /// cancellation in GetBytes limits a transfer.
        /// </summary>
        private static readonly HttpClient s_client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        // 请求超时(秒)
        public float fTimeOut = 10f;

        /// <summary>
        /// Requests not yet delivered; only Update removes entries.
        /// </summary>
        private List<HttpObject> m_listRequest = new List<HttpObject>();

        public HttpObject CreateHttpRequest(string url)
        {
            HttpObject request = new HttpObject(url, fTimeOut);
            m_listRequest.Add(request);
            return request;
        }

        public void Update()
        {
            // Finished requests are copied out first, so callbacks that create new requests do not
            // modify the list being searched.
            List<HttpObject> listDone = m_listRequest.FindAll(request => request.IsDone);
            foreach (HttpObject request in listDone)
            {
                m_listRequest.Remove(request);
                // Removal precedes delivery, so a request is delivered once.
                request.Deliver();
            }
        }

        // 下载整个内容; fTimeOut <= 0 不限时, 超时时抛出OperationCanceledException
        internal static async Task<byte[]> GetBytes(string url, float fTimeOut, Action<long, long> onReceived)
        {
            using (CancellationTokenSource cts = new CancellationTokenSource())
            {
                // The token covers the headers and every body read, so the limit applies to the
                // whole transfer, not just to connecting.
                if (fTimeOut > 0) cts.CancelAfter(TimeSpan.FromSeconds(fTimeOut));
                // ResponseHeadersRead returns once the headers arrive, which lets the body be read
                // in chunks and reported as it comes.
                using (HttpResponseMessage response = await s_client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, cts.Token))
                {
                    // Non-success status codes throw HttpRequestException, which callers see as a
                    // faulted task.
                    response.EnsureSuccessStatusCode();
                    // -1 when the server sends no Content-Length; HttpDownloader treats a
                    // non-positive total as unknown.
                    long total = response.Content.Headers.ContentLength ?? -1;
                    MemoryStream ms = new MemoryStream();
                    using (Stream stream = await response.Content.ReadAsStreamAsync(cts.Token))
                    {
                        byte[] buffer = new byte[65536];
                        int count;
                        while ((count = await stream.ReadAsync(buffer, 0, buffer.Length, cts.Token)) > 0)
                        {
                            ms.Write(buffer, 0, count);
                            // Called once per chunk of up to 64 KB with that chunk's size and the
                            // declared total.
                            if (onReceived != null) onReceived(count, total);
                        }
                    }
                    return ms.ToArray();
                }
            }
        }
    }

    /// <summary>
    /// 一个HTTP GET请求, 回调在CreateHttpRequest返回后设置
    /// </summary>
    public class HttpObject
    {
        public Action<string> OnHttpSucceed;
        public Action<string> OnHttpError;
        public Action<object> OnHttpTimeOut;

        private Task<byte[]> m_task;

        public HttpObject(string strUrl, float fTimeOut)
        {
            // The transfer starts as soon as the object is built. Results wait until
            // HttpManager.Update delivers them, so callbacks assigned after CreateHttpRequest
            // returns are not missed.
            m_task = Task.Run(() => HttpManager.GetBytes(strUrl, fTimeOut, null));
        }

        public bool IsDone { get { return m_task.IsCompleted; } }

        // 成功、超时、错误三者只回调一个
        public void Deliver()
        {
            if (m_task.Status == TaskStatus.RanToCompletion)
            {
                // The bytes are decoded by StreamReader, which defaults to UTF-8 and honours a
                // byte order mark.
                if (OnHttpSucceed != null) OnHttpSucceed(new StreamReader(new MemoryStream(m_task.Result)).ReadToEnd());
            }
            else if (m_task.IsCanceled)
            {
                // Timeouts surface as a canceled task because GetBytes throws
                // OperationCanceledException when the token fires.
                if (OnHttpTimeOut != null) OnHttpTimeOut(this);
            }
            else
            {
                // The innermost exception's message, e.g. from the HttpRequestException raised for
                // a non-success status.
                if (OnHttpError != null) OnHttpError(m_task.Exception.GetBaseException().Message);
            }
        }
    }
}
