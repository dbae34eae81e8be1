using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the app afresh on the engine stand-in, with its own empty data root.</summary>
public abstract class StandInTest : IDisposable
{
	protected readonly string Root = Path.Combine(Path.GetTempPath(), "rennerio-test-" + Guid.NewGuid().ToString("N"));
	/// <summary>What the app logged, as "Type: text" ("Log: ...", "Error: ...", "Exception: ...").</summary>
	protected readonly List<string> Logs = new List<string>();

	protected StandInTest()
	{
		Settings.DataRoot = Root;
		Settings.LogToConsole = false;
		Settings.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Settings.Hosts.Clear();
		Settings.WebCams = Settings.DefaultWebCams;
		Device.DialogAnswer = "yes";
		Device.Picked = Device.Intent = "";
		Player.Reset();
		Application.logMessageReceived += Log;
	}

	void Log(string text, string trace, LogType type) { Logs.Add(type + ": " + text); }

	public virtual void Dispose()
	{
		Application.logMessageReceived -= Log;
		// The run quits here, so its PlayerPrefs are saved under its own data root, not the next test's.
		if (!Player.QuitRequested) Application.Quit();
		try { Directory.Delete(Root, true); } catch (IOException) { }
	}
}
