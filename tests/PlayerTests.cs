using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The start: the first scene boots and its screen prints.
[Collection("Engine")]
public class PlayerTests {
	[Fact]
	public void FirstSceneBootsAndPrintsItsScreen() {
		EngineHost.Reset();
		Program.Boot();
		Program.Load(Program.FirstScene);
		EngineHost.Run(1f);
		string screen = Program.Screen();
		Assert.Contains("IntroAnim\n", screen);
		Assert.Contains("DialogPanel\n", screen);
	}
}
