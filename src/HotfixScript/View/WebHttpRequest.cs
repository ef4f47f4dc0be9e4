/*
 * Runs HTTP GET and POST requests through UnityWebRequest and reports results through callbacks.
 * Each request starts as soon as its RequestItem is built, and is then queued. OnUpdate polls only
 * the queue head each frame, so results come back in enqueue order even if a later request
 * finishes first. Adding a request enables updates, and an empty queue disables them again. While
 * the head is running, its callback gets the same HttpResult with current progress every frame,
 * plus one final call when it completes.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;
using HttpRequest;

namespace HotfixScript.View
{
    internal class WebHttpRequest : EntityObject, IHttpRequest
    {
        private class RequestItem
        {
            public UnityWebRequest www;
            public HttpResultEvent resultEvent;
            /// <summary>
            /// Shared with the callback and filled in place, so the progress calls and the final
            /// call all see one object.
            /// </summary>
            public HttpResult httpResult;
            public UnityWebRequestAsyncOperation unityWebRequestAsync;

            public RequestItem(UnityWebRequest request, HttpResultEvent resultEvent)
            {
                www = request;
                this.resultEvent = resultEvent;
                httpResult = new HttpResult();
                httpResult.url = request.url;
                // Sending in the constructor means every queued request runs at once; only
                // delivery is serialized.
                unityWebRequestAsync = www.SendWebRequest();
                // Read right after sending, so it holds the byte count at that moment and is not
                // updated later.
                httpResult.downloadedBytes = www.downloadedBytes;
            }
        }

        private List<RequestItem> m_requestItemList;

        protected override void OnInit()
        {
            enabled = false;
            m_requestItemList = new List<RequestItem>();
        }

        protected override void OnDestroy()
        {
            // Requests still queued go with the component.
            foreach (var item in m_requestItemList)
            {
                // No callback runs for requests disposed here.
                item.www.Dispose();
            }
            m_requestItemList.Clear();
        }

        protected override void OnUpdate(int milliDeltaTime, float deltaTime)
        {
            if (m_requestItemList != null && m_requestItemList.Count > 0)
            {
                var item = m_requestItemList[0];
                item.httpResult.isDone = item.unityWebRequestAsync.isDone;
                item.httpResult.progress = item.unityWebRequestAsync.progress;
                if (item.www.isDone)
                {
                    // The head is removed before the callback runs, so a callback that queues
                    // another request only appends it behind the rest.
                    m_requestItemList.RemoveAt(0);
                    if (item.www.result == UnityWebRequest.Result.Success && string.IsNullOrEmpty(item.www.error))
                    {
                        // On success the download buffer takes precedence; upload data is returned
                        // only when there is no download handler.
                        if (item.www.downloadHandler != null)
                        {
                            item.httpResult.bytes = item.www.downloadHandler.data;
                            item.httpResult.text = item.www.downloadHandler.text;
                        }
                        else if (item.www.uploadHandler != null)
                        {
                            item.httpResult.bytes = item.www.uploadHandler.data;
                        }
                    }
                    else
                    {
                        item.httpResult.error = item.www.error;
                    }

                    if (item.resultEvent != null)
                    {
                        item.resultEvent.Invoke(item.httpResult);
                    }

                    item.www.Dispose();
                }
                else if (item.resultEvent != null)
                {
                    item.resultEvent.Invoke(item.httpResult);
                }
            }
            else
            {
                // Updates stay off until the next Get or Post enables them.
                enabled = false;
            }
        }

        public void Get(string url, HttpResultEvent resultEvent)
        {
            m_requestItemList.Add(new RequestItem(UnityWebRequest.Get(url), resultEvent));
            enabled = true;
        }

        public void Get(string url, Dictionary<string, string> dic, HttpResultEvent resultEvent)
        {
            string paramStr = "";
            if (dic != null && dic.Count > 0)
            {
                paramStr = "?";
                foreach (var kv in dic)
                {
                    // "&" goes before every pair after the first, e.g. {a:1, b:2} gives
                    // "?a=1&b=2"; keys and values are escaped, so "a b&c" goes as "a%20b%26c".
                    if (paramStr.Length > 1)
                    {
                        paramStr += "&";
                    }

                    paramStr += System.Uri.EscapeDataString(kv.Key) + "=" + System.Uri.EscapeDataString(kv.Value);
                }
            }

            m_requestItemList.Add(new RequestItem(UnityWebRequest.Get(url + paramStr), resultEvent));
            enabled = true;
        }

        public void Post(string url, Dictionary<string, string> dic, HttpResultEvent resultEvent)
        {
            // This overload sends the dictionary as form fields through UnityWebRequest.Post.
            m_requestItemList.Add(new RequestItem(UnityWebRequest.Post(url, dic), resultEvent));
            enabled = true;
        }

        public void Post(string url, Dictionary<string, string> dic, byte[] bytes, HttpResultEvent resultEvent)
        {
            // Binary data goes under the field name data, followed by one text field per
            // dictionary entry; either part may be absent.
            WWWForm wWWForm = new WWWForm();
            if (bytes != null)
                wWWForm.AddBinaryData("data", bytes);
            if (dic != null)
            {
                foreach (var kv in dic)
                {
                    wWWForm.AddField(kv.Key, kv.Value);
                }
            }

            m_requestItemList.Add(new RequestItem(UnityWebRequest.Post(url, wWWForm), resultEvent));
            enabled = true;
        }
    }
}
