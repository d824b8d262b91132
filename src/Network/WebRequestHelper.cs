/*
 * Runs one HTTP exchange as a Unity coroutine. SendRequest builds a UnityWebRequest from a Data
 * object and polls it each frame until it finishes or the timeout passes. It then writes status,
 * headers and body back into the same Data. The caller must drive the enumerator, for example with
 * StartCoroutine, and read the result fields only after it ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine;

namespace Minerel.Network
{
    public static class WebRequestHelper
    {
        public const string DefaultContentType = "application/json";

        /// <summary>
        /// These verbs are sent as they are. Any other verb, such as PATCH, is sent as POST by
        /// CreateRequest.
        /// </summary>
        private static readonly string[] supportedMethods = new string[]
        {
            UnityWebRequest.kHttpVerbCREATE,
            UnityWebRequest.kHttpVerbDELETE,
            UnityWebRequest.kHttpVerbGET,
            UnityWebRequest.kHttpVerbHEAD,
            UnityWebRequest.kHttpVerbPOST,
            UnityWebRequest.kHttpVerbPUT,
        };

        public static IEnumerator SendRequest(Data data)
        {
            // A null Data ends the coroutine at once, since there is nothing to report into.
            if (data == null)
            {
                yield break;
            }

            // The using block disposes the request after the results are copied, so every read of
            // it must stay inside.
            using (UnityWebRequest request = CreateRequest(data))
            {
                var operation = request.Send();
                // Measured on realtimeSinceStartup, which Time.timeScale does not affect. A
                // request sent at 100 s with timeout 10 is aborted at the first check after 110 s.
                var timeoutTime = Time.realtimeSinceStartup + data.timeout;

                for (;;)
                {
                    if (operation.isDone)
                    {
                        break;
                    }

                    if (Time.realtimeSinceStartup > timeoutTime)
                    {
                        request.Abort();
                        break;
                    }

                    yield return null;
                }

                // Copied after either exit from the loop, so a timed-out request still reports its
                // state through these fields.
                data.isDone = request.isDone;
                data.isError = request.responseCode < 200;
                data.errorMessage = request.error;
                data.responseCode = request.responseCode;
                data.responseHeaders = request.GetResponseHeaders();
                data.responseText = request.downloadHandler.text;
            }
        }

        private static UnityWebRequest CreateRequest(Data requestData)
        {
            var request = new UnityWebRequest(requestData.url, requestData.method);
            request.downloadHandler = new DownloadHandlerBuffer();

            var overrideMethod = false;

            // A verb missing from supportedMethods forces the override, so PATCH goes out as POST
            // with X-HTTP-Method-Override set to PATCH.
            overrideMethod |= !Array.Exists(supportedMethods, (m) => m == request.method);

            if (requestData.body != null)
            {
                request.uploadHandler = new UploadHandlerRaw(requestData.body);
                request.uploadHandler.contentType = DefaultContentType;
                request.SetRequestHeader("Content-Type", DefaultContentType);
                // A GET that carries a body is also sent as POST, with GET in the override header.
                overrideMethod |= request.method == UnityWebRequest.kHttpVerbGET;
            }

            if (overrideMethod)
            {
                // The header is set before method changes, so it records the verb the caller asked
                // for.
                request.SetRequestHeader("X-HTTP-Method-Override", request.method);
                request.method = UnityWebRequest.kHttpVerbPOST;
            }

            // Caller headers are applied last. requestHeaders must not be null, since the loop
            // enumerates it unconditionally.
            foreach (var header in requestData.requestHeaders)
            {
                request.SetRequestHeader(header.Key, header.Value);
            }

            return request;
        }

        public class Data
        {
            public string url;
            public string method;
            public Dictionary<string, string> requestHeaders;
            /// <summary>
            /// Null means no upload handler and no Content-Type header; otherwise the bytes are
            /// uploaded raw as application/json.
            /// </summary>
            public byte[] body;
            /// <summary>
            /// In seconds. A value of 0 or less aborts the request at the first check where it is
            /// not yet done.
            /// </summary>
            public float timeout;
            /// <summary>
            /// The fields from here down are outputs that SendRequest fills; the ones above are
            /// inputs.
            /// </summary>
            public bool isDone;
            public bool isError;
            public string errorMessage;
            public long responseCode;
            public Dictionary<string, string> responseHeaders;
            public string responseText;
        }
    }
}
