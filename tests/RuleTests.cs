/*
 * Tests that options text is parsed into settings and that the event provider types can
 * unsubscribe safely. The parser is fed newline-separated `key=value` lines, and the test counts
 * `OnChange` notifications. Each provider found by reflection is built over a fake source that
 * throws if queried.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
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

			// An unknown key and a line without `=` are both skipped, and only the text after the
			// first `=` becomes the value, so one change is counted.
			options.SetData("Unknown=1\nMainMenuCaption\nMainMenuCaption=a=b");
			Assert.Equal("a=b", options.MainMenuCaption);
			Assert.Equal(1, changes);

			// Setting the same value again and using a lowercase key are both expected to raise no
			// further change.
			options.SetData("MainMenuCaption=a=b\nmainmenucaption=c");
			Assert.Equal("a=b", options.MainMenuCaption);
			Assert.Equal(1, changes);
		}

		/// <summary>A source object with no connection point: a remove before any add never asks it.</summary>
		sealed class NoConnectionPoints : UCOMIConnectionPointContainer
		{
			public void EnumConnectionPoints(out UCOMIEnumConnectionPoints ppEnum) { throw new NotSupportedException(); }
			public void FindConnectionPoint(ref Guid riid, out UCOMIConnectionPoint ppCP) { throw new NotSupportedException(); }
		}

		[Fact]
		public void EventProviders_IgnoreARemoveWhenNothingIsSubscribed()
		{
			var providers = typeof(BrilaVia.BrilaViaForm).Assembly.GetTypes().Where(t => t.Name.EndsWith("_EventProvider")).ToList();
			Assert.Equal(3, providers.Count);
			foreach (Type provider in providers)
			{
				// Both removes must return without asking the fake source for a connection point,
				// or its `NotSupportedException` fails the test.
				object instance = Activator.CreateInstance(provider, new NoConnectionPoints());
				provider.GetMethod("remove_OnActivate").Invoke(instance, new object[] { null });
				provider.GetMethod("remove_OnDeactivate").Invoke(instance, new object[] { null });
			}
		}
	}
}
