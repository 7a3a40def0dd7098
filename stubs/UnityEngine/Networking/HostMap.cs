// Part of the stand-in for Unity's networking (UnityWebRequest, WWW): the setting that maps a host the
// code names to an address on this machine. Only mapped hosts are contacted; all others fail at once as
// a network error. Filled from the environment variable GAME_HOST_MAP ("host=127.0.0.1:port,...",
// a host may carry its port) or set by the host program / tests.
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public static class HostMap
    {
        public static readonly Dictionary<string, string> Map = Parse(Environment.GetEnvironmentVariable("GAME_HOST_MAP"));

        static Dictionary<string, string> Parse(string text)
        {
            var map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string pair in (text ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] kv = pair.Split('=');
                if (kv.Length == 2)
                {
                    map[kv[0].Trim()] = kv[1].Trim();
                }
            }
            return map;
        }

        /// <summary>The url pointed at this machine (plain http), or null when its host is not mapped.</summary>
        public static string Resolve(string url)
        {
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                return null;
            }
            string to;
            if (!Map.TryGetValue(uri.Authority, out to) && !Map.TryGetValue(uri.Host, out to))
            {
                return null;
            }
            string local = "http://" + to + uri.PathAndQuery;
            return local.StartsWith("http://127.") || local.StartsWith("http://localhost") ? local : null;
        }
    }
}
