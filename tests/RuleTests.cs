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

		[Theory]
		[InlineData(89, false)]
		[InlineData(90, true)]
		[InlineData(4095, true)]
		[InlineData(4096, false)]
		public void IsPascal_CoversCommands90To4095(int Cmd, bool Pascal)
		{
			Assert.Equal(Pascal, new WELRETECAction("A", "A", "", "", "", false, Cmd).IsPascal);
		}
	}
}
