// Stand-in plumbing shared by UnityWebRequest and WWW: real HTTP through HttpClient, file:// reads, and the asset bundle download cache.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    internal sealed class WebResult
    {
        public long Status;
        public byte[] Body = new byte[0];
        public string Error;
    }

    internal static class WebFetch
    {
        private static readonly HttpClient Client = new HttpClient();
        private static readonly List<Task> InFlight = new List<Task>();

        // Simulated frames run faster than the network: a frame waits for the requests started before it.
        internal static void WaitInFlight()
        {
            Task[] pending;
            lock (InFlight)
            {
                InFlight.RemoveAll(t => t.IsCompleted);
                pending = InFlight.ToArray();
            }
            // Unity never holds a frame for a request, but here the frame blocks for up to 30
            // seconds; a request still running after that delivers its result on a later frame.
            Task.WaitAll(pending, 30000);
        }

        internal static Task<WebResult> Start(string method, string url, byte[] body, Dictionary<string, string> headers, string cacheFile)
        {
            var task = Task.Run(async () =>
            {
                var result = new WebResult();
                try
                {
                    if (cacheFile != null && File.Exists(cacheFile))
                    {
                        result.Body = File.ReadAllBytes(cacheFile);
                        result.Status = 200;
                        return result;
                    }
                    var uri = new Uri(url);
                    if (uri.IsFile)
                    {
                        result.Body = File.ReadAllBytes(uri.LocalPath);
                        result.Status = 200;
                        return result;
                    }
                    await Send(method, uri, body, headers, result);
                    if (result.Status >= 400)
                    {
                        result.Error = "HTTP/1.1 " + result.Status + " " + ReasonPhrase(result.Status);
                    }
                    if (result.Status == 200 && cacheFile != null)
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(cacheFile));
                        File.WriteAllBytes(cacheFile, result.Body);
                    }
                }
                catch (TaskCanceledException)
                {
                    result.Error = "Request timeout";
                }
                catch (Exception)
                {
                    result.Error = "Cannot connect to destination host";
                }
                return result;
            });
            lock (InFlight)
            {
                InFlight.Add(task);
            }
            return task;
        }

        private static async Task Send(string method, Uri uri, byte[] body, Dictionary<string, string> headers, WebResult result)
        {
            var request = new HttpRequestMessage(new HttpMethod(method), uri);
            if (body != null)
            {
                request.Content = new ByteArrayContent(body);
            }
            foreach (var header in headers)
            {
                if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null)
                {
                    request.Content.Headers.Remove(header.Key);
                    request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }
            using (var response = await Client.SendAsync(request))
            {
                result.Status = (long)response.StatusCode;
                result.Body = await response.Content.ReadAsByteArrayAsync();
            }
        }

        internal static string ReasonPhrase(long status)
        {
            using (var message = new HttpResponseMessage((System.Net.HttpStatusCode)status))
            {
                return message.ReasonPhrase;
            }
        }

        internal static string CacheFile(string url, long version)
        {
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || uri.IsFile)
            {
                return null;
            }
            var key = BitConverter.ToString(SHA1.HashData(Encoding.UTF8.GetBytes(url))).Replace("-", "");
            return Path.Combine(Caching.Root, key, version.ToString());
        }
    }
}
