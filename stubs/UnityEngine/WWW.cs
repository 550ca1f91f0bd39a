// Stand-in for the Unity engine: WWW, a real HTTP request that a coroutine waits on.
// The setting WWW_HOST_MAP ("name=127.0.0.1:port;...") points a host name at this machine, over plain HTTP.
// Time here is simulated, so a coroutine waiting on it gets the answer (or the error) the next frame.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task<string> request;

        public WWW(string url)
        {
            request = Fetch(Map(url));
        }

        static string Map(string url)
        {
            var uri = new Uri(url);
            string map = Environment.GetEnvironmentVariable("WWW_HOST_MAP") ?? "";
            foreach (string entry in map.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] pair = entry.Split('=');
                if (pair.Length == 2 && pair[0].Trim() == uri.Host)
                    return "http://" + pair[1].Trim() + uri.PathAndQuery;
            }
            return url;
        }

        static async Task<string> Fetch(string url)
        {
            using (HttpResponseMessage response = await client.GetAsync(url))
            {
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsStringAsync();
            }
        }

        public bool isDone
        {
            get { return request.IsCompleted; }
        }

        public override bool keepWaiting
        {
            get { return !((IAsyncResult)request).AsyncWaitHandle.WaitOne(); }
        }

        public string error
        {
            get { return request.IsCompleted && !request.IsCompletedSuccessfully ? request.Exception.GetBaseException().Message : null; }
        }

        public string text
        {
            get { return request.IsCompletedSuccessfully ? request.Result : ""; }
        }
    }
}
