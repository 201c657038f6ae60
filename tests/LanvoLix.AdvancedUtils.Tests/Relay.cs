/*
 * Serves canned relay answers through an HttpListener on a background task. This lets the helper
 * and VersionUtils be tested against a real HTTP endpoint. Requests lets tests check how often
 * each path was asked for.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace LanvoLix.AdvancedUtils.Tests
{
    /// <summary>
    /// A relay on localhost that answers each path from the values that the test gives it, 404 for
    /// any other, and counts the requests for each path.
    /// </summary>
    internal sealed class Relay : IDisposable
    {
        private readonly HttpListener _Listener = new HttpListener();

        public ConcurrentDictionary<string, int> Requests { get; } = new ConcurrentDictionary<string, int>();

        public Relay(int port, IDictionary<string, string> values)
        {
            // The prefix must end in a slash; requests reach the loop only after Start.
            _Listener.Prefixes.Add(string.Format("http://localhost:{0}/", port));
            _Listener.Start();
            Task.Run(() =>
            {
                while (_Listener.IsListening)
                {
                    var context = _Listener.GetContext();
                    // Dropping the leading slash makes the keys match the form the tests pass,
                    // such as "parameters/VERSION".
                    var path = context.Request.Url.AbsolutePath.TrimStart('/');
                    // The count is taken before the lookup, so paths answered with 404 are counted
                    // too. The first request stores 1, and each later one adds one.
                    Requests.AddOrUpdate(path, 1, (key, count) => count + 1);
                    if (values.TryGetValue(path, out var value))
                    {
                        var body = Encoding.UTF8.GetBytes(value);
                        context.Response.OutputStream.Write(body, 0, body.Length);
                    }
                    else
                    {
                        context.Response.StatusCode = 404;
                    }
                    // Close sends the response; when no status was set, it goes out as 200.
                    context.Response.Close();
                }
            });
        }

        public void Dispose()
        {
            // Closing the listener turns IsListening false, so the loop does not go round again.
            _Listener.Close();
        }
    }
}
