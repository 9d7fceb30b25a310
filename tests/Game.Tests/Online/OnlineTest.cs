using System;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using GAPI;
using PRIROZA;
using UnityEngine;

// The base of the online tests: one server stand-in for the process (WWW reaches it through STUB_SERVER_PORT),
// back to a new server's state for every test, and the objects the start-up and online scripts look up.
public abstract class OnlineTest : GameTest
{
	protected const string ServiceName = "stubgame";
	protected const string ServiceSecret = "stub-secret-0123456789";

	protected static readonly Server.StubServer server = StartServer();
	static readonly HttpClient client = new HttpClient();
	static readonly string obbDir = GooglePlayDownloader.obbDir, obbDownload = GooglePlayDownloader.obbDownload;
	static readonly string installer = AndroidJavaObject.installerPackage;

	protected OnlineTest()
	{
		SetPort(server.Port);
		server.Reset();
		server.KillSwitch = false;
		server.KillCacheTime = 60;
		server.KillSwitchBody = null;
		server.ServiceSecret = ServiceSecret;
		GooglePlayDownloader.obbDir = obbDir;
		GooglePlayDownloader.obbDownload = obbDownload;
		AndroidJavaObject.installerPackage = installer;
	}

	static Server.StubServer StartServer()
	{
		Server.StubServer s = new Server.StubServer();
		s.Start(FreePort());
		return s;
	}

	protected static int FreePort()
	{
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	protected static void SetPort(int port)
	{
		Environment.SetEnvironmentVariable("STUB_SERVER_PORT", port.ToString(CultureInfo.InvariantCulture));
	}

	// The prefab GAPI_Init loads (EvreNex with its components and GAPI_Center), and a scene holding GAPI_Init.
	protected static GameObject BuildService()
	{
		GameObject prefab = GameObject.CreatePrefab("EvreNexAndGapiCenter");
		EvreNex evreNex = prefab.AddComponent<EvreNex>();
		evreNex.serviceName = ServiceName;
		evreNex.serviceSecret = ServiceSecret;
		evreNex.gameName = "coding game";
		evreNex.gameVersion = "1.0";
		foreach (Type t in new Type[] { typeof(JSInterface), typeof(EvreNexRequestQueue), typeof(UserDetails), typeof(SendToAFriend), typeof(UserStorage),
			typeof(IStats), typeof(Highscores), typeof(TemporaryStorage), typeof(Achievements), typeof(DataModule), typeof(GAPI_Center) })
		{
			prefab.AddComponent(t);
		}
		Host.RegisterResource("Data/GAPI/EvreNexAndGapiCenter", prefab);
		Host.Build(() => new GameObject("GAPI_Init").AddComponent<GAPI_Init>());
		return GameObject.Find("EvreNex");
	}

	// Builds the service and runs past GAPI_Center's first TryToConnect (2 s), when it listens for sign-in.
	protected static void StartService()
	{
		BuildService();
		Host.Run(2.5f);
	}

	// What the player does on the page RedirectToIdentitySignin opened: the server stand-in signs in on that visit.
	protected static void VisitSignInPage()
	{
		Uri page = new Uri(Host.OpenedURLs[Host.OpenedURLs.Count - 1]);
		client.GetStringAsync("http://127.0.0.1:" + server.Port + "/" + page.Host + page.PathAndQuery).Wait();
	}

	// The sign-in button pressed, the page visited, and frames run until GAPI_Center has synced with the server.
	protected static void SignIn()
	{
		Messenger.Broadcast(UIMessages.UI_SIGN_IN);
		VisitSignInPage();
		Host.RunUntil(() => GAPI_Center.achievements.status == GAPI_status.connected
			&& (GAPI_Center.data.status == GAPI_status.connected || GAPI_Center.data.status == GAPI_status.firstUpload), 10);
	}

	// A posted data slot, as another device of the same user would leave it.
	protected static void StoreOnServer(string label, string json)
	{
		FormUrlEncodedContent form = new FormUrlEncodedContent(new[] { new System.Collections.Generic.KeyValuePair<string, string>("value", json) });
		client.PostAsync("http://127.0.0.1:" + server.Port + "/talkback/gapi/data/store/" + ServiceName + "/private/" + label, form).Wait();
	}

	// Quits and starts the application again: the objects and the game's static state go, PlayerPrefs stay.
	protected static void Relaunch()
	{
		Host.Quit();
		foreach (string name in new[] { "EvreNex", "GAPI_Init" })
		{
			GameObject go = GameObject.Find(name);
			if (go != null) UnityEngine.Object.Destroy(go);
		}
		Host.Step();
		Host.Restart();
		AndroidJavaObject.calls.Clear();
		GAPI_Center.achievements = null;
		GAPI_Center.data = null;
		EvreNex.userDetails = null;
		EvreNex.environment = null;
	}
}
