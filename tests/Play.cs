using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one per process: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the example does, with its own save folder.</summary>
public static class Play
{
	/// <summary>A start on the title: the day's bonus is already collected in its save.</summary>
	public static Host Start(string scene = "Init", string save = null)
	{
		return Start(() => { }, scene, save);
	}

	/// <summary>A start on the title after the given saved progress has been set up.</summary>
	public static Host Start(System.Action saved, string scene = "Init", string save = null)
	{
		Host host = new Host(save ?? NewSave());
		PlayerData.nextCollectStampTime = TimeManager.GetTargetDateTime(86400).ToString();
		saved();
		host.Start(scene);
		return host;
	}

	public static string NewSave()
	{
		string dir = Path.Combine(Path.GetTempPath(), "runner-tests", Path.GetRandomFileName());
		Directory.CreateDirectory(dir);
		return dir;
	}

	public static GameController Game { get { return GameController.GetInstance(); } }

	public static void Run(this Host host, params string[] commands)
	{
		foreach (string c in commands) Assert.Equal(string.Empty, host.Command(c));
	}
}
