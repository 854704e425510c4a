/*
 * Builds a GET URL from the server base URL, the api and escaped query pairs, and sends it with
 * one shared HttpClient. Replies come back on another thread, so each one is queued, and Update
 * runs the queued callbacks on the main thread.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using UnityEngine;

/// <summary>
/// 网络请求: GET runs off the main thread; its callback runs in Update with the body, or null on
/// failure.
/// </summary>
public class HttpTool : SingletonMonoBehaviour<HttpTool>
{
    private static readonly HttpClient client = new HttpClient();
    private readonly ConcurrentQueue<Action> replies = new ConcurrentQueue<Action>();

    public void Get(string api, Dictionary<string, object> param, Action<string> callback)
    {
        string url = BuildSetting.Instance.serverUrl + api + "?" + string.Join("&",
            param.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value.ToString())));
        // A failed request still queues a callback, which logs the error and passes null.
        client.GetStringAsync(url).ContinueWith(task => replies.Enqueue(() =>
        {
            if (!task.IsCompletedSuccessfully)
            {
                Debug.LogError("GET " + url + " failed: " + (task.Exception?.GetBaseException().Message ?? "timed out"));
            }

            callback(task.IsCompletedSuccessfully ? task.Result : null);
        }));
    }

    private void Update()
    {
        // All replies queued since the last frame are handled in the same frame.
        while (replies.TryDequeue(out Action reply))
        {
            reply();
        }
    }
}
