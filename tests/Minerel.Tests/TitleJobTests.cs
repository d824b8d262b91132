using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Text.RegularExpressions;
using Minerel.GUI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Minerel.Tests
{
    /// <summary>
    /// Job 1: the title, sign-up and log-in, run from the player's own start against the server stand-in
    /// (in this process, on a free port), tapping as a person does. Objects are found by their paths, as the
    /// player's commands name them.
    /// </summary>
    public class TitleJobTests
    {
        [Fact]
        public void NewDeviceRegistersAndLogsInThenLogsInAgainOnTheNextStart()
        {
            string server = StartServer();
            string data = Path.Combine(Path.GetTempPath(), "minerel-title-" + Guid.NewGuid().ToString("N"));
            var log = new List<string>();
            Application.LogCallback hook = (condition, stackTrace, type) => { lock (log) log.Add(condition); };
            Application.logMessageReceived += hook;
            try
            {
                var first = Start(server, data, log);
                Assert.Equal("ID:     -", first.shownId);
                Assert.Contains("RegisterTask", first.sent);
                Assert.Contains("LoginTask", first.sent);

                // The identifier kept in the data folder logs the same player in again.
                var second = Start(server, data, log);
                Assert.Matches(new Regex("^ID: [0-9,]+$"), second.shownId);
                Assert.DoesNotContain("RegisterTask", second.sent);
                Assert.Contains("LoginTask", second.sent);
            }
            finally
            {
                Application.logMessageReceived -= hook;
                EngineLoop.Reset();
                try { Directory.Delete(data, true); } catch (IOException) { }
            }
        }

        /// <summary>
        /// One start of the program: the title shows, the logo and notice are tapped away, start is tapped (once to
        /// skip the title animation, once to start) and the new player's screen, the tutorial, opens its terms.
        /// Answers the user id the title showed and the API tasks sent.
        /// </summary>
        internal static (string shownId, List<string> sent) Start(string server, string data, List<string> log)
        {
            EngineLoop.Reset();
            // A new process holds no access token: it logs in again.
            OAuth2MacRails.OAuth2MacToken.Instance.ExpireAt = 0;
            lock (log) log.Clear();
            EnvironmentSetting.SetLocalServer(server);
            EngineLoop.DataFolder = data;
            Directory.CreateDirectory(data);
            Minerel.Player.Program.Start(typeof(SceneManifest).Assembly);

            Run(0.5f);
            Assert.True(EngineLoop.SceneTypes.ContainsKey("Title"), "the Title scene is not in the build");
            var title = Root("Title", "TitleScene");
            Assert.Equal("Ver: " + Application.version, Find(title, "versionText").GetComponent<Text>().text);
            string shownId = Find(title, "userIdText").GetComponent<Text>().text;

            Run(3.5f);
            TapIfShown(title, "logoView/screenButton");
            Run(5.5f);
            TapIfShown(title, "attentionView/screenButton");
            Run(2.5f);
            Assert.True(Tap.Click(Find(title, "startButton")));
            Run(1f);
            Assert.True(Tap.Click(Find(title, "startButton")));
            RunUntil(() => SceneManager.GetSceneByName("Tutorial").isLoaded
                && Root("Tutorial", "TermsOfServiceDialog(Clone)") != null, log);

            lock (log)
            {
                return (shownId, log.Where(l => l.EndsWith("Task")).ToList());
            }
        }

        static GameObject Root(string scene, string name)
        {
            return SceneManager.GetSceneByName(scene).GetRootGameObjects().FirstOrDefault(r => r.name == name && r.activeInHierarchy);
        }

        static GameObject Find(GameObject root, string path)
        {
            Assert.True(root != null, path);
            var found = root.transform.Find(path);
            Assert.True(found != null, path);
            return found.gameObject;
        }

        internal static void TapIfShown(GameObject scene, string path)
        {
            var target = Find(scene, path);
            if (target.activeInHierarchy)
            {
                Assert.True(Tap.Click(target));
            }
        }

        static void Run(float seconds)
        {
            for (int i = 0; i < Mathf.RoundToInt(seconds / EngineLoop.FrameSeconds); i++)
            {
                EngineLoop.Step();
            }
        }

        /// <summary>Steps frames until the condition holds; the server answers in real time, so frames wait a little.</summary>
        static void RunUntil(Func<bool> condition, List<string> log)
        {
            var clock = Stopwatch.StartNew();
            while (!condition())
            {
                if (clock.Elapsed > TimeSpan.FromSeconds(30))
                {
                    lock (log) Assert.Fail("the tutorial's terms did not open; the log:\n" + string.Join("\n", log));
                }
                EngineLoop.Step();
                Thread.Sleep(2);
            }
        }

        static string server;

        /// <summary>The server stand-in's own start, on a thread of this process, on a free port of 127.0.0.1.</summary>
        internal static string StartServer()
        {
            if (server != null)
            {
                return server;
            }
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var entry = System.Reflection.Assembly.Load("GameServer").EntryPoint;
            new Thread(() => entry.Invoke(null, new object[] { new[] { "--port", port.ToString() } })) { IsBackground = true }.Start();
            string url = "http://127.0.0.1:" + port;
            using (var client = new HttpClient())
            {
                var clock = Stopwatch.StartNew();
                while (true)
                {
                    try
                    {
                        if (client.GetAsync(url + "/contact").Result.IsSuccessStatusCode)
                        {
                            break;
                        }
                    }
                    catch (AggregateException)
                    {
                    }
                    Assert.True(clock.Elapsed < TimeSpan.FromSeconds(20), "the server stand-in did not start");
                    Thread.Sleep(50);
                }
            }
            return server = url;
        }
    }
}
