using System;
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the app afresh on the engine stand-in, with its own empty data root.</summary>
public abstract class StandInTest : IDisposable
{
	protected readonly string Root = Path.Combine(Path.GetTempPath(), "rennerio-test-" + Guid.NewGuid().ToString("N"));

	protected StandInTest()
	{
		Settings.DataRoot = Root;
		Settings.LogToConsole = false;
		Settings.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Settings.Hosts.Clear();
		Player.Reset();
	}

	public void Dispose()
	{
		try { Directory.Delete(Root, true); } catch (IOException) { }
	}
}
