/*
 * Tests GrabVersion against an HttpListener on a free loopback port that a background task serves.
 * /versions returns the JSON below with status 200, /slow never answers, and any other path gets
 * the same body with 404. Each test builds a GrabVersion through Grab, then pumps the engine with
 * Until while the request runs. It then checks the static results and the callbacks. Dispose
 * closes the listener, which ends the serving loop.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The version check against a local HTTP server on 127.0.0.1.
public class VersionTests : SceneTest, IDisposable
{
	const string Versions = "{\"motd\":\"Hello\",\"versions\":[" +
		"{\"version\":\"1.0\",\"upgrade\":true}," +
		"{\"version\":\"2.0\",\"upgrade\":false,\"link\":\"http://127.0.0.1/notes\",\"ui\":{\"Banner\":{\"active\":true,\"text\":\"Up to date\"}}}]}";
	readonly HttpListener server = new HttpListener();
	readonly string address;

	public VersionTests()
	{
		// Binding to port 0 lets the system pick a free port; the probe is stopped so the
		// HttpListener can take that port.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		address = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		server.Prefixes.Add(address);
		server.Start();
		Task.Run(() =>
		{
			while (server.IsListening)
			{
				HttpListenerContext context;
				// GetContext throws once Dispose closes the server, and the task then returns.
				try { context = server.GetContext(); } catch (Exception) { return; }
				// Leaving /slow unanswered makes its test fail by timeout rather than by status.
				if (context.Request.Url.AbsolutePath == "/slow") continue;
				context.Response.StatusCode = context.Request.Url.AbsolutePath == "/versions" ? 200 : 404;
				var body = Encoding.UTF8.GetBytes(Versions);
				context.Response.OutputStream.Write(body, 0, body.Length);
				context.Response.Close();
			}
		});
	}

	public void Dispose() { server.Close(); }

	static GrabVersion Grab(string url, Action<GrabVersion> setup = null)
	{
		var go = Make("Version");
		var grab = Add<GrabVersion>(go, g => { g.url = url; if (setup != null) setup(g); });
		go.SetActive(true);
		return grab;
	}

	/// <summary>
	/// Polls at most 500 rounds of a 10 ms sleep plus one engine step, about 5 s of wall time, so
	/// the background request has time to finish.
	/// </summary>
	static void Until(Func<bool> done)
	{
		for (int i = 0; i < 500 && !done(); i++) { Thread.Sleep(10); Engine.Step(0.02f); }
	}

	[Fact]
	public void FetchesTheEntryOfItsOwnVersionAndAppliesItsUi()
	{
		var banner = Make("Banner");
		var text = Add<Text>(banner, t => t.enabled = false);
		bool loaded = false;
		var grab = Grab(address + "versions", g =>
		{
			// The version text carries surrounding whitespace, yet the test expects the 2.0 entry
			// to be chosen.
			g.versionFile = new TextAsset { text = " 2.0\n" };
			g.controllableComponents = new[] { banner };
			g.onLoaded.AddListener(() => loaded = true);
		});

		Until(() => loaded);
		Engine.Step(0.02f);
		Assert.Equal("Hello", GrabVersion.motd);
		Assert.False(GrabVersion.upgrade);
		Assert.True(banner.activeSelf && text.enabled);
		Assert.Equal("Up to date", text.text);

		// With upgrade false the level loads; once upgrade is set true, the named load must be
		// skipped and loadedLevelName stays null.
		grab.ApplicationLoadLevelIfNoUpgrade(3);
		Assert.Equal(3, Application.loadedLevel);
		GrabVersion.upgrade = true;
		grab.ApplicationLoadLevelIfNoUpgrade("Next");
		Assert.Null(Application.loadedLevelName);
		grab.OpenUpgradeLink();
		Assert.True(Application.hasQuit);
	}

	[Fact]
	public void CallsOnFailedOnAnHttpErrorAndOnATimeout()
	{
		foreach (var path in new[] { "missing", "slow" })
		{
			bool failed = false;
			// The missing path fails on its 404 well within a timeout of 100, while the slow path
			// can only fail through its timeout of 1.
			Grab(address + path, g => { g.timeout = path == "slow" ? 1 : 100; g.onFailed.AddListener(() => failed = true); });
			Until(() => failed);
			Assert.True(failed);
			// received is static and must stay false after each failure.
			Assert.False(GrabVersion.received);
		}
	}
}
