// Stand-in for the Unity engine's web request (UnityEngine.WWW): a real HTTP GET, or POST with the given data and
// headers. So that runs repeat, the answer is awaited (10 s at most) from the frame after the request on: isDone is
// false in the frame that made it and true after. A server that does not answer gives its error text.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient();

        readonly int frame;
        readonly CancellationTokenSource cancel = new CancellationTokenSource(TimeSpan.FromSeconds(10));
        readonly Task request;
        byte[] m_Bytes = new byte[0];
        string m_Error;
        Texture2D m_Texture;

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            frame = Engine.frameCount;
            HttpRequestMessage message = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (postData != null) message.Content = new ByteArrayContent(postData);
            if (headers != null)
                foreach (KeyValuePair<string, string> h in headers)
                    if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value) && message.Content != null)
                        message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
            request = Send(message);
        }

        async Task Send(HttpRequestMessage message)
        {
            try
            {
                using (HttpResponseMessage response = await client.SendAsync(message, cancel.Token))
                {
                    m_Bytes = await response.Content.ReadAsByteArrayAsync(cancel.Token);
                    if (!response.IsSuccessStatusCode)
                        m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (OperationCanceledException)
            {
                m_Error = "Request timeout";
            }
            catch (Exception ex)
            {
                m_Error = ex.Message;
            }
        }

        void Wait()
        {
            request.Wait();
        }

        public bool isDone
        {
            get
            {
                if (Engine.frameCount == frame) return false;
                Wait();
                return true;
            }
        }

        public string error { get { Wait(); return m_Error; } }

        public string text { get { Wait(); return Encoding.UTF8.GetString(m_Bytes); } }

        public byte[] bytes { get { Wait(); return m_Bytes; } }

        // images are not decoded here: a blank texture
        public Texture2D texture
        {
            get
            {
                if (m_Texture == null) m_Texture = new Texture2D();
                return m_Texture;
            }
        }

        public void Dispose()
        {
            cancel.Cancel();
        }
    }
}
