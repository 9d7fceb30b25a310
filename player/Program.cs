// The start: plays Unity's part for the start-up scene and nothing more. It starts the server stand-in
// in-process (port STUB_SERVER_PORT, kill switch STUB_KILL_SWITCH), registers the start-up scene (index 0,
// "Bootstrap": the Bootstrap object with its failedMessage and unavailableMessage children, inactive) and an
// empty next scene, runs frames until the scene asks for the next level, shows a message or the time limit
// passes, and prints the outcome after the log.
using System;
using UnityEngine;

namespace Player
{
	public static class Program
	{
		const float TimeLimit = 30f;

		public static int Main()
		{
			Server.StubServer server = new Server.StubServer();
			server.Start();
			Console.WriteLine("server stand-in on http://127.0.0.1:" + server.Port + "/, kill switch " + (server.KillSwitch ? "on" : "off"));

			GameObject failedMessage = null;
			GameObject unavailableMessage = null;
			Host.RegisterScene(0, "Bootstrap", () =>
			{
				GameObject root = new GameObject("Bootstrap");
				failedMessage = new GameObject("failedMessage");
				failedMessage.transform.parent = root.transform;
				failedMessage.SetActive(false);
				unavailableMessage = new GameObject("unavailableMessage");
				unavailableMessage.transform.parent = root.transform;
				unavailableMessage.SetActive(false);
				Bootstrap bootstrap = root.AddComponent<Bootstrap>();
				bootstrap.failedMessage = failedMessage;
				bootstrap.unavailableMessage = unavailableMessage;
			});
			// The level after the start-up scene: empty, it only lets the request be carried out.
			Host.RegisterScene(1, "NextLevel", () => { });
			Host.LoadScene(0);

			Host.RunUntil(() => Host.LevelRequests.Count > 0 || unavailableMessage.activeSelf || failedMessage.activeSelf, TimeLimit);
			string outcome = "timed out";
			if (Host.LevelRequests.Count > 0) outcome = "next level requested: " + Application.loadedLevel;
			else if (unavailableMessage.activeSelf) outcome = "unavailable message shown";
			else if (failedMessage.activeSelf) outcome = "failed message shown";

			PlayerPrefs.Save();
			server.Stop();
			Console.WriteLine(outcome);
			return outcome == "timed out" ? 1 : 0;
		}
	}
}
