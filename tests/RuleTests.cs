using MMXVSClient;
using Xunit;

namespace Tests
{
	public class RuleTests
	{
		[Fact]
		public void SetData_SplitsAtTheFirstEqualsSkipsUnknownKeysAndSignalsOnlyRealChanges()
		{
			MMXVSOptions options = new MMXVSOptions();
			int changes = 0;
			options.OnChange += delegate { changes++; };

			options.SetData("Unknown=1\nMainMenuCaption\nMainMenuCaption=a=b");
			Assert.Equal("a=b", options.MainMenuCaption);
			Assert.Equal(1, changes);

			options.SetData("MainMenuCaption=a=b\nmainmenucaption=c");
			Assert.Equal("a=b", options.MainMenuCaption);
			Assert.Equal(1, changes);
		}
	}
}
