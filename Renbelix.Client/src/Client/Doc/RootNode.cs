/*
 * The root of the client's node tree, which builds, tears down and routes to child nodes according
 * to the local service's state. ServiceNode and ConfigNode are created in the constructor; state
 * changes from ServiceNode and DiscoveryNode are funneled into serviceCheckCoalescer, whose
 * handler DoCheckService rebuilds the tree through MakeNodes. MakeNodes manages two groups: the
 * nodes that need a running service (discovery, address book, activity, alerts) and, only while
 * discovery reports Plugged, the Renbelix and Explore nodes plus the nodes built on Explore.
 * Children are stored in the base indexer under their property names, and a null value marks a
 * child as absent for every getter. Alert balloons go straight to ShowBalloon subscribers or are
 * batched by the nested BalloonCoalescer into one summary alert. Shared state is changed under
 * lock(this).
 */
namespace Renbelix.Client.Doc {
  using System;
  using System.Diagnostics;
  using System.Windows.Forms;
  using Renbelix;
  using Renbelix.Core;
  using static Renbelix.Core.Invoker;
  using Renbelix.Core.Eventing;
  using Renbelix.Channels.Pipe;
  using Renbelix.Protocol;

  /// <summary>
  /// Root node for client entity for Renbelix.Client
  /// </summary>
  public class RootNode : ENode {

    /// <summary>
    /// Signature of ShowBalloon subscribers; msTimeout arrives unchanged from ShowBalloonOnUIThread
    /// or from the first alert of a coalesced batch.
    /// </summary>
    public delegate void ShowBalloonHandler(AlertNode alert, int msTimeout);
    public delegate void CommandHandler(string command);

    // Command names, as the navigator's task items are named
    public const string CMD_RENBELIX_GROUP = "renbelixGroup";
    public const string CMD_RENBELIX_DISCONNECT = "renbelixDisconnect";
    public const string CMD_RENBELIX_PROPERTIES = "renbelixProperties";
    public const string CMD_RENBELIX_PASSWORD = "renbelixPassword";
    public const string CMD_RENBELIX_CONFIGWIZ = "renbelixConfigWiz";
    public const string CMD_RENBELIX_RESCAN = "renbelixRescan";
    public const string CMD_ALERT_GROUP = "alertGroup";
    public const string CMD_ALERT_VIEW = "alertView";
    public const string CMD_ALERT_DISMISS = "alertDismiss";
    public const string CMD_ALERT_DISMISS_SELECTED = "alertDismissSelected";
    public const string CMD_ALERT_DISMISS_ALL = "alertDismissAll";
    public const string CMD_ALERT_DISABLE = "alertDisable";
    public const string CMD_ALERT_ENABLE = "alertEnable";
    public const string CMD_WELCOME_RENBELIX = "welcomeRenbelix";

    //------------------
    // Public interface

    /// <summary>
    /// Construct the root of the client node tree.
    /// </summary>
    public RootNode(Entity entity) : base (null, "") {

      // Stored first so the getter's (bool) cast has a value to unbox from the start.
      DeveloperMode = false;

      // Must exist before ServiceNode is subscribed and Update runs, because
      // service_PropertyChanged calls serviceCheckCoalescer.Coalesce(); DoCheckService is the
      // deferred handler and 1000 the period passed to the Coalescer.
      serviceCheckCoalescer = new Coalescer(new V(DoCheckService), null, 1000, true);

      // Each image set pairs a 48 and a 16 pixel bitmap whose names keep a {0} placeholder for
      // AddSpecial to fill.
      Res.Resources.ShellImages.AddSpecial("brick", 
        Res.Resources.GetBitmap("status_icon_48_{0}.png"),
        Res.Resources.GetBitmap("status_icon_16_{0}.png"),
        "Renbelix Node");
      Res.Resources.ShellImages.AddSpecial("backup", 
        Res.Resources.GetBitmap("backup_48_{0}.png"),
        Res.Resources.GetBitmap("backup_16_{0}.png"),
        "Backups Node");
      Res.Resources.ShellImages.AddSpecial("sharing", 
        Res.Resources.GetBitmap("sharing_icon_48_{0}.png"),
        Res.Resources.GetBitmap("sharing_icon_16_{0}.png"),
        "Sharing Node");
      Res.Resources.ShellImages.AddSpecial("remote", 
        Res.Resources.GetBitmap("Globe_48_{0}.png"),
        Res.Resources.GetBitmap("Globe_16_{0}.png"),
        "Web Access Node");

      // The cast throws if the entity is of another type; ServiceNode subscribes to the watcher's
      // StateChange at once, so it must not be null here.
      ServiceWatcher serviceWatcher = (ServiceWatcher)entity.Engine.GetLocalEntity("ServiceWatcher");
      // Create child nodes
      this["ServiceNode"] = new ServiceNode(this, serviceWatcher);
      // Subscribed after the node is stored, so the handler's node == ServiceNode test compares
      // against this same instance.
      ServiceNode.PropertyChanged += new PropertyChangedHandler(service_PropertyChanged);
      this.ConfigNode = new ConfigNode(this, Res.Resources.GetString("ConfigNode.Name"));

      // Replays the current service state once so SuggestedRoot and the child nodes are set at
      // startup instead of waiting for the first change event.
      Update();

      // Created last; ShowBalloonOnUIThread dereferences it, so balloons must not be requested
      // before construction finishes.
      this.balloonCoalescer = new BalloonCoalescer();
    }

    /// <summary>
    /// Detaches each optional child that is present; ServiceNode and ConfigNode are not detached,
    /// and the child properties keep their references.
    /// </summary>
    public override void Detach() {
      // Detach the children nodes and make them inaccessible
      if (DiscoveryNode != null) DiscoveryNode.Detach();
      if (AddressBookNode != null) AddressBookNode.Detach();
      if (ActivityNode != null) ActivityNode.Detach();
      if (AlertsNode != null) AlertsNode.Detach();
      if (RenbelixNode != null) RenbelixNode.Detach();
      if (ExploreNode != null) ExploreNode.Detach();
      if (BackupsNode != null) BackupsNode.Detach();
      if (SharingNode != null) SharingNode.Detach();
      if (RemoteAccessNode != null) RemoteAccessNode.Detach();
    }

    /// <summary>
    /// Tears the service-dependent nodes down unconditionally, then queues a check; if the service
    /// is still running, DoCheckService finds DiscoveryNode null and calls MakeNodes(true) to
    /// rebuild them.
    /// </summary>
    public void ReattachService() {
      Tracer.Trace("***** Reattaching service!");
      
      // disconnect the Discovery and Renbelix entities if the service is still running
      MakeNodes(false);
      serviceCheckCoalescer.Coalesce();
    }
    
    /// <summary>
    /// Coalesces only when the caller asks for it and ShouldCoalesce sees either a pending batch or
    /// a balloon shown within InitialCoalescePeriodMS. Init builds the shared Coalescer only for
    /// the first alert of a batch, so that alert and timeout are what DoBalloonCoalesce later
    /// receives; later calls only raise the count.
    /// </summary>
    public void ShowBalloonOnUIThread(AlertNode alert, int msTimeout, bool coalesceDesired) {
      if (balloonCoalescer.ShouldCoalesce(alert, coalesceDesired)) {
        lock (this) {
          balloonCoalescer.Init(alert, msTimeout, DoBalloonCoalesce);
          Tracer.FormatIf(Tracer.ALERTS && Tracer.DETAILED, "coalesce==true,coalescedAlertCount=={0},calling Coalesce()", balloonCoalescer.Count);
          balloonCoalescer.Coalesce();
        }
      }
      else DoShowBalloonOnUIThread(alert, msTimeout);    
    }

    /// <summary>
    /// Runs the ServiceState handler with the current value and isPulse false, as if the state had
    /// just changed.
    /// </summary>
    public override void Update() {
      service_PropertyChanged(ServiceNode, "ServiceState", ServiceNode.ServiceState, false);
    }

    /// <summary>
    /// Walks Parent links to the top of the tree; returns null when that top node is not a
    /// RootNode.
    /// </summary>
    public static RootNode Of(ENode child) {
      if (child == null) throw new ArgumentNullException("child");
      ENode node = child;
      while (node.Parent != null) node = node.Parent;
      return node as RootNode;
    }

    /// <summary>
    /// Routes to the first present child whose Path is a prefix of path, tested in this fixed
    /// order; StartsWith is a plain prefix test, so order decides ties. A path that matches no
    /// child falls through to ServiceNode.
    /// </summary>
    public override ENode forPath(string path) {
      if (this.BackupsNode != null && path.StartsWith(this.BackupsNode.Path)) {
        return this.BackupsNode.forPath(path);
      } else if (this.RemoteAccessNode != null && path.StartsWith(this.RemoteAccessNode.Path)) {
        return this.RemoteAccessNode.forPath(path);
      } else if (this.RenbelixNode != null && path.StartsWith(this.RenbelixNode.Path)) { 
        return this.RenbelixNode.forPath(path);
      } else if (this.DiscoveryNode != null && path.StartsWith(this.DiscoveryNode.Path)) {
        return this.DiscoveryNode.forPath(path);
      } else if (this.SharingNode != null && path.StartsWith(this.SharingNode.Path)) {
        return this.SharingNode.forPath(path);
      } else if (this.ActivityNode != null && path.StartsWith(this.ActivityNode.Path)) {
        return this.ActivityNode.forPath(path);
      } else if (this.AddressBookNode != null && path.StartsWith(this.AddressBookNode.Path)) {
        return this.AddressBookNode.forPath(path);
      } else if (this.ConfigNode!=null && path.StartsWith(this.ConfigNode.Path)) {
        return this.ConfigNode.forPath(path);
      } else if (this.AlertsNode!=null && path.StartsWith(this.AlertsNode.Path)) {
        return this.AlertsNode.forPath(path);
      } else {
        return this.ServiceNode.forPath(path);
      }
    }

    /// <summary>
    /// Posting, asserting and releasing alerts silently does nothing while AlertsNode is absent,
    /// i.e. before MakeNodes(true) has built it or after a teardown.
    /// </summary>
    public void PostAlert(string classID, params object[] args) {
      if (this.AlertsNode!=null) {
        this.AlertsNode.PostAlert(classID, args);
      }
    }

    public void AssertAlert(string classID, params object[] args) {
      if (this.AlertsNode!=null) {
        this.AlertsNode.AssertAlert(classID, args);
      }
    }

    public void ReleaseAlert(string classID) {
      if (this.AlertsNode!=null) {
        this.AlertsNode.ReleaseAlert(classID);
      }
    }

    /// <summary>
    /// Returns a fresh EventClient on every call, separate from the cached _eventClient;
    /// GetServiceEntity throws ApplicationException when the service is not running, so the null
    /// result only covers a missing ServiceNode.
    /// </summary>
    public EventClient CreateEventClient() {
      if (ServiceNode != null) {
        EventServer eventServer = ServiceNode.GetServiceEntity("EventServer") as EventServer;
        return new EventClient(eventServer);
      }
      return null;
    }

    public event ShowBalloonHandler ShowBalloon;

    public event CommandHandler CommandRequest;

    /// <summary>
    /// Forwards a command name, such as one of the CMD_ constants, to subscribers; with no
    /// subscribers the request is dropped.
    /// </summary>
    public void OnCommandRequest(string command) {
      if (CommandRequest!=null) {
        CommandRequest(command);
      }
    }

    /// <summary>
    /// Null unless the Plugged group exists, because RenbelixNode is only created while discovery
    /// reports Plugged.
    /// </summary>
    public override Renbelix.Protocol.IUserServlet Session {
      get { 
        if (this.RenbelixNode!=null) {
          return this.RenbelixNode.Session;
        } else {
          return null;
        }
      }
    }

    //-------------------
    // Nodes and properties

    public override string Path {
      get { return String.Empty; }
    }

    public bool DeveloperMode {
      get { return (bool) this["DeveloperMode"]; }
      set { this["DeveloperMode"] = value; }
    }

    /// <summary>
    /// Set by service_PropertyChanged and DoCheckService; the latter keeps any other node the host
    /// has chosen unless the connection state forces a change.
    /// </summary>
    public ENode SuggestedRoot {
      get { return this["SuggestedRoot"] as ENode; }
      set { this["SuggestedRoot"] = value; }
    }

    /// <summary>
    /// No setter: the constructor stores the node through the indexer and it is never replaced.
    /// </summary>
    public ServiceNode ServiceNode {
      get { return this["ServiceNode"] as ServiceNode; }
    }
    public ActivityNode ActivityNode {
      get { return this["ActivityNode"] as ActivityNode; }
      set { this["ActivityNode"] = value; }
    }
    public AddressBookNode AddressBookNode {
      get { return this["AddressBookNode"] as AddressBookNode; }
      set { this["AddressBookNode"] = value; }
    }
    public DiscoveryNode DiscoveryNode {
      get { return this["DiscoveryNode"] as DiscoveryNode; }
      set {
        this["DiscoveryNode"] = value; 

      }

    }
    public RenbelixNode RenbelixNode {
      get { return this["RenbelixNode"] as RenbelixNode; }
      set { this["RenbelixNode"] = value; }
    }
    
    public ExploreNode ExploreNode {
      get { return this["ExploreNode"] as ExploreNode; }
      set { this["ExploreNode"] = value; }
    }
    
    public BackupsNode BackupsNode {
      get { return this["BackupsNode"] as BackupsNode; }
      set { this["BackupsNode"] = value; }
    }
    
    public RemoteAccessNode RemoteAccessNode {
      get { return this["RemoteAccessNode"] as RemoteAccessNode; }
      set { this["RemoteAccessNode"] = value; }
    }

    public SharingNode SharingNode {
      get { return this["SharingNode"] as SharingNode; }
      set { this["SharingNode"] = value; }
    }
    
    public ConfigNode ConfigNode {
      get { return this["ConfigNode"] as ConfigNode; }
      set { this["ConfigNode"] = value; }
    }

    public AlertsNode AlertsNode {
      get { return this["AlertsNode"] as AlertsNode; }
      set { this["AlertsNode"] = value; }
    
    }

    /// <summary>
    /// Cached client owned by MakeNodes: created in MakeNodes(true) and disposed and cleared in
    /// MakeNodes(false).
    /// </summary>
    public EventClient EventClient
    {
      get { return _eventClient; }
    }
    
    //-------------------
    // Private interface

    private BalloonCoalescer balloonCoalescer;
    private Coalescer serviceCheckCoalescer;
    private EventClient _eventClient;

    /// <summary>
    /// For Unknown, NoService and ServiceStarting the dependent nodes are torn down at once under
    /// the lock; ServiceRunning does nothing here. Every ServiceState change then queues
    /// DoCheckService, which also re-checks the non-running cases. Exceptions are reported to the
    /// engine instead of reaching the event source.
    /// </summary>
    private void service_PropertyChanged(ENode node, string property, object newValue, bool isPulse) {
      try {
        if (node == ServiceNode && property == "ServiceState") {
          lock (this) {
            // when the service state changes, determine the suggested root node, disconnect the appropriate nodes,
            // and alert the host shell.
            switch (ServiceNode.ServiceState) {
              case ServiceState.Unknown:
              case ServiceState.NoService:
              case ServiceState.ServiceStarting:
                SuggestedRoot = ServiceNode;
                MakeNodes(false);
                break;
              case ServiceState.ServiceRunning:
                // Handled in DoCheckService.
                break;
            }
          }
          serviceCheckCoalescer.Coalesce();
        }
      }
      catch (Exception x) {
        Engine.GetEngine().UnexpectedException(x);
      }
    }

    /// <summary>
    /// Pulses and other properties are ignored; only a real State change of discovery triggers a
    /// full check.
    /// </summary>
    private void DiscoveryNode_PropertyChanged(ENode node, string property, object newValue, bool isPulse) {
      if (property == "State" && !isPulse) {
        // Isn't the user visble property changed.  We changed the context menus, or connected to 
        // an independent instance.
        serviceCheckCoalescer.Coalesce();
      }
    }

    private void DoCheckService() {
      // Check the dependent services
      // This is called whenever a more severe breaking change has occured and we need to check
      // everything we're connected to
      lock (this) {
        // Only a running service may own Discovery and the rest: nodes are rebuilt when Discovery
        // is missing, or when the Renbelix node's presence no longer matches a Plugged connection
        // state.
        if (ServiceNode.ServiceState == ServiceState.ServiceRunning) {
          // Example: RenbelixNode null while discovery is Plugged sends MakeNodes(true) into its
          // create branch; RenbelixNode present while discovery is no longer Plugged sends it into
          // its detach branch, while the missing base nodes, if any, are still created.
          if (DiscoveryNode == null || ((RenbelixNode == null && DiscoveryNode.State == Renbelix.Core.Server.ConnectState.Plugged) ||
            (RenbelixNode != null && DiscoveryNode.State != Renbelix.Core.Server.ConnectState.Plugged))) {
            MakeNodes(true);
          }

          bool backupConnected = RenbelixNode != null;

          // see if the suggested root node is obsolete and should transition
          if (SuggestedRoot == null || SuggestedRoot == ServiceNode) {
            // Null or ServiceNode moves to Renbelix when connected and otherwise to Discovery;
            // without a connection the root always falls back to Discovery; a connected root still
            // on Discovery moves to Renbelix; any other connected choice, such as ConfigNode, is
            // kept.
            SuggestedRoot = backupConnected ? (ENode) RenbelixNode : (ENode) DiscoveryNode;
          }
          else if (!backupConnected) {
            SuggestedRoot = DiscoveryNode;
          }
          else if (SuggestedRoot == DiscoveryNode) {
            SuggestedRoot = RenbelixNode;
          }
        }
        else {
          // Tearing down only when DiscoveryNode exists avoids repeating MakeNodes(false) on each
          // check while the service stays down.
          if (DiscoveryNode != null) {
            MakeNodes(false);
          }
          SuggestedRoot = ServiceNode;
        }
      }
    }

    /// <summary>
    /// Creation steps only fill in missing nodes, so calling MakeNodes(true) again is harmless. The
    /// second half reads DiscoveryNode.State after the first half ran, and service false always
    /// takes its detach branch, so stopping the service also removes the Plugged group.
    /// </summary>
    private void MakeNodes(bool service) {

      lock (this) {
        if (service) {
          try {
            //Loads event server node
            if (_eventClient == null) {
              // GetServiceEntity throws ApplicationException when the service is not running or
              // the entity cannot be obtained; only remoting and pipe errors are caught below, so
              // that exception leaves MakeNodes.
              EventServer eventServer = ServiceNode.GetServiceEntity("EventServer") as EventServer;
              _eventClient = new EventClient(eventServer);
            }


            if (DiscoveryNode == null) {
              Tracer.TraceIf(Tracer.GUI, "Create and attach new DiscoveryNode.");
              DiscoveryNode = new DiscoveryNode(this, ServiceNode);
              // Removed in the teardown branch with a new delegate instance, which matches because
              // delegate equality compares target and method.
              DiscoveryNode.PropertyChanged += new PropertyChangedHandler(DiscoveryNode_PropertyChanged);
            }
            if (AddressBookNode == null) {
              AddressBookNode = new AddressBookNode(this, ServiceNode);
            }
            if (ActivityNode == null) {
              ActivityNode = new ActivityNode(this, ServiceNode);
            }
            if (AlertsNode == null) {
              AlertsNode = new AlertsNode(this, ServiceNode);
            }
          }
          catch (System.Runtime.Remoting.RemotingException x) {
            Engine.SuspiciousException(x);
            // EmergencyRestart waits up to 60 seconds for the service to stop, on the calling
            // thread and while this lock is held.
            ServiceNode.EmergencyRestart("MakeNodes had remoting error");
          }
          catch (PipeIOException x) {
            Engine.SuspiciousException(x);
            ServiceNode.EmergencyRestart("MakeNodes had remoting error");
          }
        }
        else {
          try {
            if (_eventClient != null) {
              _eventClient.Dispose();
              _eventClient = null;
            }
 
            // disconnect the Discovery and Renbelix entities if the service is still running
            if (DiscoveryNode != null) {
              Tracer.TraceIf(Tracer.GUI, "Detach and dispose of DiscoveryNode");
              DiscoveryNode.PropertyChanged -= new PropertyChangedHandler(DiscoveryNode_PropertyChanged);
              DiscoveryNode.Detach();
            }
            if (AddressBookNode != null) AddressBookNode.Detach();
            if (ActivityNode != null) ActivityNode.Detach();
            if (AlertsNode != null) AlertsNode.Detach();
          }
          catch (PipeIOException x) {
            Engine.BenignException(x);
          }
          finally {
            // Cleared in finally so that a detach that throws partway still leaves all four
            // properties null, and the next MakeNodes(true) builds fresh nodes.
            DiscoveryNode = null;
            AddressBookNode = null;
            ActivityNode = null;
            AlertsNode = null;
          }
        }
        
        // if DiscoveryNode is plugged, there's a backup connection
        if (service && DiscoveryNode != null && DiscoveryNode.State == Renbelix.Core.Server.ConnectState.Plugged) {
          try {
            if (RenbelixNode == null) {
              RenbelixNode = new RenbelixNode(this, ServiceNode);
            }
            if (ExploreNode == null) {
              ExploreNode = new ExploreNode(this, ServiceNode);
            }
            if (BackupsNode == null) {
              // Backups, Sharing and RemoteAccess receive ExploreNode as their second argument, so
              // ExploreNode has to be created before them.
              BackupsNode = new BackupsNode(this, ExploreNode);
            }
            if (SharingNode == null) {
              SharingNode = new SharingNode(this, ExploreNode);
            }
            if (RemoteAccessNode == null) {
              RemoteAccessNode = new RemoteAccessNode(this, ExploreNode);
            }
          }
          catch (Exception x) {
            // Unlike the first group, any failure while building the Plugged group is reported as
            // fatal.
            Engine.GetEngine().FatalException(x);
          }
        }
        else {
          try {
            // Renbelix and the nodes built on ExploreNode are detached before ExploreNode itself,
            // the reverse of the order they were created in.
            if (RenbelixNode != null) RenbelixNode.Detach();
            if (BackupsNode != null) BackupsNode.Detach();
            if (RemoteAccessNode != null) RemoteAccessNode.Detach();
            if (SharingNode != null) SharingNode.Detach();
            if (ExploreNode != null) ExploreNode.Detach();
          }
          catch (PipeIOException x) {
            Engine.BenignException(x);
          }
          finally {
            RenbelixNode = null;
            BackupsNode = null;
            RemoteAccessNode = null;
            SharingNode = null;
            ExploreNode = null;
          }
        }
      }
    }

    delegate void BalloonDisplay(AlertNode alert, int msTimeout);

    /// <summary>
    /// Reset runs only when a handler received the balloon; it restarts the quiet period and ends
    /// the current batch.
    /// </summary>
    private void DoShowBalloonOnUIThread(AlertNode alert, int msTimeout) {
      if (ShowBalloon!=null) {
        ShowBalloon(alert, msTimeout);
        balloonCoalescer.Reset();
      }
    }

    /// <summary>
    /// Called by the Coalescer with the first alert of the batch; when more than one alert was
    /// batched it is replaced by a summary, e.g. three alerts give Count 3 and one
    /// "Alerts.MultipleAlerts" alert built with 3.
    /// </summary>
    private void DoBalloonCoalesce(AlertNode alert, int msTimeout) {
      lock (this) {
        if (balloonCoalescer.Count>1) {
          alert = new AlertNode(this, new AlertInfo("Alerts.MultipleAlerts", AlertType.Simple, balloonCoalescer.Count));
        }
      }
      DoShowBalloonOnUIThread(alert, msTimeout);
    }

    /// <summary>
    /// Tracks when the last balloon was shown and how many alerts are waiting, and owns at most one
    /// Coalescer at a time, from Init until Reset disposes it.
    /// </summary>
    private class BalloonCoalescer {

      private Coalescer balloonCoalescer;
      private DateTime tLastBalloon;
      private int coalescedAlertCount = 0;

      /// <summary>
      /// Read from engine configuration at construction, defaulting to 1000 ms and 750 ms.
      /// </summary>
      private int MultipleAlertCoalescePeriodMS;
      private int InitialCoalescePeriodMS;

      public BalloonCoalescer() {
        // Starting the clock at construction means alerts that ask to coalesce in the first 750 ms
        // after startup are batched too.
        tLastBalloon = DateTime.Now;
        MultipleAlertCoalescePeriodMS = Engine.GetEngine().Config.Get("Alerts.MultipleAlertCoalescePeriodMS", 1000);
        InitialCoalescePeriodMS = Engine.GetEngine().Config.Get("Alerts.InitialAlertCoalescePeriodMS", 750);
      }

      public bool ShouldCoalesce(AlertNode alert, bool coalesceDesired) {
        lock (this) {
          if (coalesceDesired) {
            if (coalescedAlertCount > 0) {
              return true;
            }
            // Example: a balloon was shown at t=0 and an alert asking to coalesce arrives at t=600
            // ms; 600 <= 750, so it is batched. The cast to long drops fractional milliseconds.
            if ((long)(DateTime.Now - tLastBalloon).TotalMilliseconds <= InitialCoalescePeriodMS) {
              return true;
            }
          }
          return false;
        }
      }

      public void Coalesce() {
        lock (this) {
          // The first alert of a batch also passes through here, so Count equals the number of
          // alerts in the batch.
          coalescedAlertCount++;
          balloonCoalescer.Coalesce();
        }
      }

      public void Init(AlertNode alert, int msTimeout, BalloonCoalesceHandler handler) {
        lock (this) {
          // Only the first Init of a batch builds the Coalescer; arguments from later alerts are
          // ignored.
          if (balloonCoalescer == null) {
            balloonCoalescer = new Coalescer(handler, new object[] { alert, msTimeout }, MultipleAlertCoalescePeriodMS, true);
          }
        }
      }

      /// <summary>
      /// Records the display time, zeroes the count and disposes the Coalescer so the next batch
      /// starts with a new one built by Init.
      /// </summary>
      public void Reset() {
        lock (this) {
          tLastBalloon = DateTime.Now;
          coalescedAlertCount = 0;
          Tracer.TraceIf(Tracer.ALERTS && Tracer.DETAILED, "coalescedAlertCount reset to 0");
          if (balloonCoalescer != null) {
            Tracer.TraceIf(Tracer.ALERTS && Tracer.DETAILED, "disposing of Alert coalescer.");

            // if there's a balloon coalescer, discard it
            balloonCoalescer.Dispose();
            balloonCoalescer = null;
          }
        }
      }

      public int Count {
        get { 
          lock(this) return coalescedAlertCount;
        }
      }

      public delegate void BalloonCoalesceHandler(AlertNode alert, int msTimeout);
    }
  }
}
