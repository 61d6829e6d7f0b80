/*
 * Sends a WebClient GET or an HttpWebRequest form POST and reports the outcome to the
 * BaseInterFace given to the constructor. Every completed path ends in baseI.CallBackResult with
 * the flag passed to HttpGet or HttpPost, so one caller can tell its requests apart. Network
 * failures arrive as a null result passed through Ph7Util.GetResponseBean, or as a null bean if
 * the request stream cannot be written. The POST path chains HttpPost, RequestReady and
 * ResponseReady through asynchronous callbacks, which do not run on the UI thread. For that
 * reason, callers such as Page3 marshal their UI work through Dispatcher.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using Microsoft.Phone.Net.NetworkInformation;
using Microsoft.Phone.Tasks;
using System.Windows.Threading;
using evdevan.lib.common.interfaces;

namespace evdevan.lib.common.Util
{
    public class HttpUtil
    {

        /**
         *基础接口
         */

        private BaseInterFace baseI;
        /// <summary>
        /// b receives every result this instance produces.
        /// </summary>
        public HttpUtil(BaseInterFace b)
        {
            baseI = b;
        }

        private String Get_result = String.Empty;
        private String Post_result = String.Empty;
        private string postDatas = string.Empty;
        /// <summary>
        /// One shared flag: a second request on the same instance replaces it, so each instance
        /// serves one request at a time.
        /// </summary>
        private int flag = -1;

        public void HttpGet(string url, int f)
        {
            flag = f;
            Logger.info("Get请求URL:" + url);
            WebClient webClient = new WebClient();
            // The completion handler reports through the same callback as the POST path.
            webClient.OpenReadAsync(new Uri(url));
            webClient.OpenReadCompleted += new OpenReadCompletedEventHandler(webClient_OpenReadCompleted);
        }

        void webClient_OpenReadCompleted(object sender, OpenReadCompletedEventArgs e)
        {
            try
            {
                using (var reader = new StreamReader(e.Result))
                {
                    string res = reader.ReadToEnd();
                    Encoding caz_enc = Encoding.GetEncoding("UTF-8");
                    byte[] bayDataBuffer = caz_enc.GetBytes(res);
                    Get_result = caz_enc.GetString(bayDataBuffer, 0, bayDataBuffer.Length);
                }
            }
            catch (WebException ex)
            {
                Logger.info("网络出错:" + ex.Message);
                // Any of the three caught failures leaves Get_result null, and GetResponseBean
                // receives it as it is.
                Get_result = null;

            }
            catch (ArgumentException ex)
            {
                Logger.info("网络出错:" + ex.Message);
                Get_result = null;
            }
            catch (TargetInvocationException ex)
            {
                // e.Result wraps a failed request's error in this exception.
                Logger.info("网络出错:" + ex.Message);
                Get_result = null;
            }
            Logger.info("返回结果:" + Get_result);
            
            baseI.CallBackResult(Ph7Util.GetResponseBean(Get_result), flag);
        }

        /**
         * Poset请求code
         */
        public void HttpPost(string url, IDictionary<string, Object> parameters, int f)
        {
            // The flag is stored first so that both RequestReady and ResponseReady report it.
            flag = f;
            Logger.info("Post请求URL:" + url);
            foreach (var item in parameters)
            {
                // Values are URL-encoded, and each pair ends with '&', e.g. "content=%7B...%7D&".
                postDatas = postDatas + item.Key + "=" + Uri.EscapeDataString(Convert.ToString(item.Value)) + "&";
            }
            // The body is not written here. BeginGetRequestStream hands the stream to
            // RequestReady, which then starts ResponseReady.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.AllowReadStreamBuffering = true;//自动缓冲读写
            request.ContentType = "application/x-www-form-urlencoded";
            request.BeginGetRequestStream(new AsyncCallback(RequestReady), request);
        }
        private void RequestReady(IAsyncResult asyncResult)
        {
            HttpWebRequest webRequest = asyncResult.AsyncState as HttpWebRequest;
            try
            {
            using (Stream stream = webRequest.EndGetRequestStream(asyncResult))
            {
                using (StreamWriter sw = new StreamWriter(stream))
                {
                    sw.Write(postDatas);
                    sw.Flush();
                    sw.Close();
                    sw.Dispose();
                }
            }
            }
            catch (WebException ex)
            {
                // A server that can't be reached may fail here already; it is reported as a failed
                // reply, as in ResponseReady.
                Logger.info("网络出错:" + ex.Message);
                baseI.CallBackResult(null, flag);
                return;
            }
            // The response is requested only after the body has been written and the stream
            // closed.
            webRequest.BeginGetResponse(new AsyncCallback(ResponseReady), webRequest);
        }
        private void ResponseReady(IAsyncResult asyncResult)
        {
            HttpWebRequest webRequest = asyncResult.AsyncState as HttpWebRequest;
            HttpWebResponse webResponse = null;
            try
            {
                webResponse = webRequest.EndGetResponse(asyncResult) as HttpWebResponse;
                using (Stream stream = webResponse.GetResponseStream())
                {
                    using (StreamReader streamReader = new StreamReader(stream))
                    {
                        // Only the first line of the response body is read, so the reply has to
                        // fit on one line.
                        Post_result = streamReader.ReadLine();
                        streamReader.Close();
                    }
                    stream.Close();
                }
            }
            catch (WebException ex)
            {
                Logger.info("网络出错:" + ex.Message);
                Post_result = null;
            }

            Logger.info("结果是====" + Post_result);
            // A WebException leaves Post_result null, which goes to GetResponseBean just as on the
            // GET path.
            baseI.CallBackResult(Ph7Util.GetResponseBean(Post_result), flag);
            
        }
    }
}
