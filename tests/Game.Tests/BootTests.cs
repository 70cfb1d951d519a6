using System.IO;
using UnityEngine;
using Xunit;

public class BootTests
{
	[Fact]
	public void BootReachesTheTitleWithEveryTableLoaded()
	{
		using (GameRun run = new GameRun())
		{
			run.Do("wait 4");
			Assert.Equal("Loading_Title", GameRun.Scene);
			Assert.Contains("Loaded scene Logo\nLoaded scene CyvatoLogo\nLoaded scene Loading_Title", run.Output.ToString().Replace("\r", ""));
			GameInfo info = GameInfo.Singleton;
			Assert.Equal(24, info.Stages);
			Assert.True(info.InfiniteStages > 0);
			Assert.Equal(7, info.SkinTable.Count);
			Assert.Equal(5, info.ItemTable.Count);
			Assert.Equal("Wolf", GameRun.User.Name);
			Assert.True(info.StageInfos[0].Status.bEnabled);
			Assert.True(info.GetComponent<AudioSource>().isPlaying);
			run.AssertNoException();
		}
	}
}
