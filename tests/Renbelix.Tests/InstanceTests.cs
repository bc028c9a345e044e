using System;
using System.Diagnostics;
using Renbelix.Core;
using Xunit;

namespace Renbelix.Tests
{
	public class InstanceTests
	{
		[Fact]
		public void LocksAreSeenByAnotherProcess()
		{
			string app = SecondProcess.App + ".Instance";

			// A second copy of the same user forwards its arguments
			using (new Instance(app, InstanceType.User))
			{
				Process second = SecondProcess.Start("instance", app);
				Assert.Equal("True", second.StandardOutput.ReadLine());
				Assert.Equal(InstanceState.Secondary, ReadState(second));
				second.StandardInput.Close();
				second.WaitForExit();
			}

			// A copy that finds the app lock held elsewhere takes over once it is released
			Process other;
			using (new Instance(app, InstanceType.Service))
			{
				other = SecondProcess.Start("instance", app);
				Assert.Equal("True", other.StandardOutput.ReadLine());
				Assert.Equal(InstanceState.UserPrimary, ReadState(other));
			}
			Assert.Equal("True", other.StandardOutput.ReadLine());
			Assert.True(Instance.IsAppRunning(app));

			other.StandardInput.Close();
			other.WaitForExit();
			Assert.False(Instance.IsAppRunning(app));
		}

		static InstanceState ReadState(Process copy)
		{
			return (InstanceState)Enum.Parse(typeof(InstanceState), copy.StandardOutput.ReadLine());
		}
	}
}
