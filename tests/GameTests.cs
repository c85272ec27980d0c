using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	[Fact]
	public void PlayThrough()
	{
		Host.Reset();
		Program.Main();
		Assert.Equal("EndScene", Application.loadedLevelName);
	}
}
