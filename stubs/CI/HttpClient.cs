// Stand-in for the CI.HttpClient plug-in: real HTTP form posts through the http_proxy setting; the
// response callback runs on the main thread in a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CI.HttpClient
{
    public interface IHttpContent { }

    public class FormUrlEncodedContent : IHttpContent
    {
        internal readonly Dictionary<string, string> fields;
        public FormUrlEncodedContent(IEnumerable<KeyValuePair<string, string>> nameValueCollection)
        {
            fields = new Dictionary<string, string>();
            foreach (var kv in nameValueCollection) fields[kv.Key] = kv.Value;
        }
    }

    public class HttpResponseMessage
    {
        public bool IsSuccessStatusCode { get; internal set; }
        public int StatusCode { get; internal set; }
        public string Data { get; internal set; }
    }

    public class UploadStatusMessage { }

    public class HttpClient
    {
        /// <summary>
        /// This stub ignores uploadStatusCallback, so no upload progress is reported, while
        /// CI.HttpClient does report it.
        /// </summary>
        public void Post(Uri uri, IHttpContent content, Action<HttpResponseMessage> responseCallback, Action<UploadStatusMessage> uploadStatusCallback = null)
        {
            StandInHttp.Send(uri.ToString(), ((FormUrlEncodedContent)content).fields, (status, body, error) =>
                responseCallback?.Invoke(new HttpResponseMessage { StatusCode = status, IsSuccessStatusCode = status >= 200 && status < 300, Data = body }));
        }
    }
}
