namespace Renbelix.Core.Eventing
{
    /// <summary>
    /// Exported entity whose only job is to hand each EventClient its own EventProxy.
    /// </summary>
    public class EventServer : Entity
    {
		public EventServer(Engine engine)
			: base(engine)
		{
			Export();
		}

		public override void Start() {
			base.Start();
		}

		public override void Stop() {
			base.Stop ();
		}

		public EventProxy CreateProxy() {
			return new EventProxy();
		}

		/// <summary>
		/// This process's tracer, for a client to follow and steer over remoting.
		/// </summary>
		public Tracer GetTracer() {
			return Tracer.GetTracer();
		}

    }
}
