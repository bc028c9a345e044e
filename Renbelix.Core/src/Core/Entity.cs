using System;
using System.Runtime.Remoting;

namespace Renbelix.Core
{
	/// <summary>
	/// Base of every part an Engine builds and runs. An entity is known by its class name: the
	/// engine finds it by that name, and once exported other processes reach it at
	/// pipe://&lt;app&gt;/&lt;Name&gt;.
	/// </summary>
	public class Entity : MarshalByRefObject
	{
		private Engine	engine;
		private bool	running = false;

		public Entity(Engine engine)
		{
			this.engine = engine;
		}

		/// <summary>
		/// No lease: an exported entity stays reachable for as long as its engine runs.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}

		public virtual void Start()
		{
			running = true;
		}

		public virtual void Stop()
		{
			running = false;
		}

		/// <summary>
		/// Publishes this entity on the engine's channel under its Name.
		/// </summary>
		protected void Export()
		{
			RemotingServices.Marshal(this, Name);
		}

		public Engine Engine
		{
			get { return engine; }
		}

		public Config Config
		{
			get { return engine.Config; }
		}

		public string Name
		{
			get { return GetType().Name; }
		}

		public bool Running
		{
			get { return running; }
		}
	}
}
