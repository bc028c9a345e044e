using System;
using Renbelix.Core;
using Renbelix.Core.Activity;
using Renbelix.Core.Eventing;

namespace Renbelix.Client.Doc
{
	/// <summary>
	/// The service's activity log: a LogNode for each of its latest entries, oldest first, kept up
	/// to date from the ActivityMonitor's NewLog event.
	/// </summary>
	public class ActivityNode : ENode
	{
		private readonly ActivityMonitor activity;
		private readonly int maxEntries;

		public ActivityNode(ENode parent, ServiceNode service) : base(parent, "Activity Log")
		{
			this.maxEntries = Engine.GetEngine().Config.Get("ActivityNode.MaxEntries", 500);
			this.activity = (ActivityMonitor) service.GetServiceEntity("ActivityMonitor");
			RootNode.Of(parent).EventClient.Register(this.activity, "NewLog", new RemoteEventHandler(this.activity_NewLog));

			OnBeginUpdate();
			foreach (LogEntry entry in this.activity.GetLog(this.maxEntries))
				AddLog(entry);
			OnEndUpdate();
		}

		/// <summary>
		/// The newest entry; raised as "LastAction" when another arrives.
		/// </summary>
		public LogNode LastAction
		{
			get { return this["LastAction"] as LogNode; }
		}

		public override void Detach()
		{
			EventClient client = RootNode.Of(this).EventClient;
			if (client != null)
				client.UnregisterAll(this);
		}

		public void activity_NewLog(RemoteEventArgs args)
		{
			AddLog((LogEntry) args.Args[0]);
		}

		/// <summary>
		/// Past maxEntries the oldest entry goes.
		/// </summary>
		private void AddLog(LogEntry entry)
		{
			LogNode node = new LogNode(this, entry);
			AddChild(node);
			if (NumChildren > this.maxEntries)
				RemoveChild(Children[0]);
			this["LastAction"] = node;
		}
	}
}
