/*
 * Runs a whole engine with five entities in this process and checks how it behaves from the
 * outside. Each test gets its own data folder through XDG_DATA_HOME before it calls StartEngine.
 * Dispose shuts the engine down and destroys it, so the next test can build a new one. The tests
 * cover a client in another process that posts an alert and hears the event, state that survives a
 * restart in the same folder, an entity stopped and started again, and a config key that is read
 * back whatever its case.
 */
using System;
using System.Diagnostics;
using System.IO;
using Renbelix.Core;
using Renbelix.Core.Activity;
using Renbelix.Core.Contacts;
using Renbelix.Core.Eventing;
using Renbelix.Core.Notification;
using Renbelix.Core.Trim;
using Renbelix.Protocol;
using Xunit;

namespace Renbelix.Tests
{
	/// <summary>
	/// Each test runs the engine of one program (the process holds one engine at a time) in a
	/// data folder of its own.
	/// </summary>
	[Collection("Engine")]
	public class EngineTests : IDisposable
	{
		/// <summary>
		/// The per-run name from SecondProcess; the client process in the first test is given the
		/// same name, so it finds this engine.
		/// </summary>
		static readonly string App = SecondProcess.App;

		/// <summary>
		/// Set by StartEngine and replaced on each restart, so Dispose always shuts down the engine
		/// started last.
		/// </summary>
		Engine engine;

		public EngineTests()
		{
			// xUnit builds a new instance for each test, so each test gets a new folder; a restart
			// inside one test keeps the same folder, which the persistence tests rely on.
			string data = Path.Combine(Path.GetTempPath(), App + "." + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
		}

		public void Dispose()
		{
			// DestroyEngine comes after Shutdown so the process is free to hold another engine in
			// the next test.
			engine.Shutdown("test over");
			Engine.DestroyEngine();
		}

		Engine StartEngine()
		{
			engine = new Engine(new Instance(App, InstanceType.User), new Type[] {
				typeof(EventServer), typeof(ActivityMonitor), typeof(MemTrimmer), typeof(Alerts), typeof(AddressBook) });
			// AutoStart is set before Startup so all five entities are running once Startup
			// returns; the first test checks this.
			engine.AutoStart = true;
			engine.Startup();
			return engine;
		}

		[Fact]
		public void ClientInAnotherProcessReachesEntitiesAndHearsTheirEvents()
		{
			StartEngine();
			foreach (string name in new string[] { "EventServer", "ActivityMonitor", "MemTrimmer", "Alerts", "AddressBook" })
				Assert.True(engine.GetLocalEntity(name).Running, name);

			// The client prints the IDs heard by its polled and its called listener, so "posted
			// posted" means both paths delivered the event.
			Process client = SecondProcess.Start("client", App);
			Assert.Equal("posted posted", client.StandardOutput.ReadLine());
			client.WaitForExit();

			// The alert posted from the other process is stored in this process's Alerts entity.
			Assert.NotNull(((Alerts)engine.GetLocalEntity("Alerts")).GetAlert("posted"));
		}

		[Fact]
		public void AlertsAndAddressBookKeepWhatTheyAreGivenAcrossARestart()
		{
			StartEngine();
			Alerts alerts = (Alerts)Engine.GetProcessEntity(App, "Alerts");
			alerts.PostAlert(new AlertInfo("kept", AlertType.Assert, "1"));
			alerts.PostAlert(new AlertInfo("dismissed", AlertType.Assert, "2"));
			// "dismissed" is cleared before the save, so only "kept" should come back after the
			// restart.
			alerts.ClearAlert("dismissed");
			alerts.SaveAlerts();
			AddressBook book = (AddressBook)Engine.GetProcessEntity(App, "AddressBook");
			book.AddContact(new ContactInfo("Ann", "ann@example.com"));
			book.AddContact(new ContactInfo("Bob", "bob@example.com"));
			book.ClearContact("bob@example.com");

			// The restart reuses the same data folder because the constructor does not run again.
			engine.Shutdown("restart");
			Engine.DestroyEngine();
			StartEngine();

			AlertInfo[] kept = ((Alerts)Engine.GetProcessEntity(App, "Alerts")).CurrentAlerts;
			Assert.Equal("kept", Assert.Single(kept).ID);
			Assert.Equal("1", kept[0].Arguments[0]);
			ContactInfo[] contacts = ((AddressBook)Engine.GetProcessEntity(App, "AddressBook")).Contacts;
			// Bob was cleared by his address, and a contact prints as "Name <address>".
			Assert.Equal("Ann <ann@example.com>", Assert.Single(contacts).ToString());
		}

		/// <summary>
		/// As HealthReporter stops and starts itself with the appliance's status
		/// </summary>
		[Fact]
		public void AnEntityThatStopsAndStartsAgainStaysReachable()
		{
			StartEngine();
			Entity book = engine.GetLocalEntity("AddressBook");
			book.Stop();
			book.Start();
			// Reached through GetProcessEntity to check that the restarted entity is still
			// reachable by name, not only as a local object.
			Assert.True(Engine.GetProcessEntity(App, "AddressBook").Running);
			// as QueueLog starts a stopped ActivityMonitor again
			Entity monitor = engine.GetLocalEntity("ActivityMonitor");
			monitor.Stop();
			monitor.Start();
			Assert.True(monitor.Running);
		}

		[Fact]
		public void ASettingReadBackFromTheConfigFileIsFoundWhateverTheCaseOfItsKey()
		{
			// The key is written in mixed case.
			StartEngine().Config.Set("Discovery.Port", 9870);
			engine.Shutdown("restart");
			Engine.DestroyEngine();

			// It is read back in lower case with a default of 0, so getting 9870 shows the lookup
			// ignored case.
			Assert.Equal(9870, StartEngine().Config.Get("discovery.port", 0));
		}
	}
}
