/*
 * Each test calls a static utility and reads its effect back. Logger output is read from Logs and
 * stopwatch times are counted in frames. Player.Reset shows that the cache survives a restart, and
 * TextIO is checked against real files under persistentDataPath.
 */
using System.IO;
using MiroMex.Utils;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// J16: Logger, StopwatchManager, TxtFileCache and TextIO.
public class UtilitiesTests : StandInTest
{
	[Fact]
	public void LoggerFormatsItsArguments()
	{
		Logger.error("{0} ms", 5);
		Assert.Equal("Error: 5 ms", Logs[Logs.Count - 1]);
	}

	[Fact]
	public void StopwatchMeasuresLapsAndTotalsOnTheRealClock()
	{
		StopwatchManager.start("load");
		Player.Frames(3);
		// calcAndGo returns the time since the start or the last lap; stop returns the whole span
		// from start, then 0 once stopped, and 0 is also what an unknown name gets.
		Assert.Equal(3 * Settings.FrameSeconds, StopwatchManager.calcAndGo("load"), 4);
		Player.Frames(2);
		Assert.Equal(2 * Settings.FrameSeconds, StopwatchManager.calcAndGo("load"), 4);
		Assert.Equal(5 * Settings.FrameSeconds, StopwatchManager.stop("load"), 4);
		Assert.Equal(0f, StopwatchManager.stop("load"));
		Assert.Equal(0f, StopwatchManager.calcAndGo("unknown"));
	}

	[Fact]
	public void TxtFileCacheAnswersOnlyForTheSavedVersionAcrossRuns()
	{
		TxtFileCache.saveToCache("index", "text", 3);
		// Player.Reset between save and load shows the entry outlives the run, while asking for
		// version 4 finds nothing.
		Player.Reset();
		Assert.Equal("text", TxtFileCache.loadFromCache("index", 3));
		Assert.Equal("", TxtFileCache.loadFromCache("index", 4));
	}

	[Fact]
	public void TextIOWritesAppendsAndCreatesFolders()
	{
		string file = TextIO.SaveFolder() + "sub/dir/list.txt";
		Assert.True(TextIO.Write(file, "a\r\nb", true));
		// The CRLF text comes back as LF lines, each ending with a newline; true overwrites the
		// file and false appends to it.
		Assert.Equal("a\nb\n", TextIO.Load(file));
		TextIO.Write(file, "c", false);
		Assert.Equal("a\nb\nc\n", TextIO.Load(file));
		Assert.True(TextIO.Exist(file));
		// CreateFolder returns false for what haveFolder gives from a name with no directory part.
		Assert.False(TextIO.CreateFolder(TextIO.haveFolder("nofolder.txt")));
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "sub/dir/list.txt")));
	}
}
