// Stand-in for Unity's web requests: the request goes out for real through HttpClient; error is null on
// success, else the failure or the HTTP status.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class CertificateHandler
    {
        protected virtual bool ValidateCertificate(byte[] certificateData)
        {
            return false;
        }

        internal bool Validate(byte[] certificateData)
        {
            return ValidateCertificate(certificateData);
        }
    }

    public class UploadHandler
    {
        internal byte[] data;
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            this.data = data;
        }
    }

    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public class UnityWebRequest : IDisposable
    {
        private readonly HttpRequestMessage request;
        private readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
        public int timeout;
        public UploadHandler uploadHandler;
        public DownloadHandler downloadHandler;
        public CertificateHandler certificateHandler;

        public string error { get; private set; }

        private UnityWebRequest(HttpMethod method, string uri)
        {
            request = new HttpRequestMessage(method, uri);
        }

        /// <summary>
        /// No download handler is attached, so downloadHandler stays null and the response body is
        /// dropped unless the caller sets one. This is unlike Unity, whose Get and Post attach a
        /// DownloadHandlerBuffer.
        /// </summary>
        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(HttpMethod.Get, uri);
        }

        public static UnityWebRequest Post(string uri, string postData)
        {
            return new UnityWebRequest(HttpMethod.Post, uri) { uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(Uri.EscapeDataString(postData))) };
        }

        public void SetRequestHeader(string name, string value)
        {
            headers.Add(new KeyValuePair<string, string>(name, value));
        }

        public AsyncOperation SendWebRequest()
        {
            return new AsyncOperation { task = Send() };
        }

        private async Task Send()
        {
            var handler = new HttpClientHandler();
            if (certificateHandler != null)
            {
                handler.ServerCertificateCustomValidationCallback = (message, certificate, chain, errors) => certificateHandler.Validate(certificate.GetRawCertData());
            }
            using var client = new HttpClient(handler);
            // A timeout of 0 leaves HttpClient's default of 100 seconds, unlike Unity, where 0
            // means no timeout.
            if (timeout > 0)
            {
                client.Timeout = TimeSpan.FromSeconds(timeout);
            }
            if (uploadHandler != null)
            {
                request.Content = new ByteArrayContent(uploadHandler.data);
            }
            foreach (var header in headers)
            {
                if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value))
                {
                    request.Content?.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }
            try
            {
                using var response = await client.SendAsync(request);
                string text = await response.Content.ReadAsStringAsync();
                if (downloadHandler != null)
                {
                    downloadHandler.text = text;
                }
                if (!response.IsSuccessStatusCode)
                {
                    error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public void Dispose()
        {
            request.Dispose();
        }
    }
}
