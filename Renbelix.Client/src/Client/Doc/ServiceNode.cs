/*
 * Mirrors a ServiceWatcher's state into the "ServiceState" property, which RootNode reads to
 * decide which nodes exist. It wraps stopping and starting the Renbelix.Service process, an
 * emergency stop and restart, a recovery step that clears the SyncState folder, and opening logs
 * and the service config in Notepad. GetServiceEntity hands out entities of the service process
 * only while the state is running. When the watcher reports a drop from running to no service, a
 * modal alert is shown before the new state is stored.
 */
namespace Renbelix.Client.Doc {
  using System;
  using System.ServiceProcess;
  using System.Diagnostics;
  using System.Security.Principal;
  using Renbelix;
  using Renbelix.Core;
  using Renbelix.Core.Server;
  using Renbelix.Protocol;
  using Renbelix.Res;

  public class ServiceNode : ENode {

    ServiceWatcher watcher;
    
    //---------------
    // Public interface
    
    public ServiceNode(ENode parent, ServiceWatcher watcher) : base (parent,Res.Resources.GetString("ServiceNode.Name")) {

      Res.Resources.ShellImages.AddSpecial("service", 
        Res.Resources.GetBitmap("service_48.png"),
        Res.Resources.GetBitmap("service_16.png"),
        "Service Node");
        
      this.watcher = watcher;
      
      this.watcher.StateChange += new ServiceWatcher.StateChangeEventHandler(watcher_StateChange);
      // Seeded after subscribing so the property has the current state before the first change
      // event arrives.
      this["ServiceState"] = this.watcher.State;
      this.IconIndex = Res.Resources.ShellImages.ForSpecial("service");
    }

    public void ViewServiceLog() {
      if (ServiceState==ServiceState.ServiceRunning) {
        // Guarded because GetServiceEntity throws ApplicationException unless the service is
        // running; the quotes keep a log path with spaces as one Notepad argument.
        string filename = String.Format("\"{0}\"", GetServiceEntity("ConnectionManager").Engine.LogFilename);
        Process.Start("notepad.exe", filename);
      }
    }

    public void ViewClientLog() {
      string filename = String.Format("\"{0}\"", watcher.Engine.LogFilename);
      Process.Start("notepad.exe", filename);
    }

    public void ViewServiceConfig() { 
      Process p = new Process();
      p.StartInfo.FileName = "Notepad.exe";
      // The config file lives in the Renbelix folder under the common application data folder;
      // this path is passed without quotes.
      p.StartInfo.Arguments = String.Format("{0}\\Renbelix.Service.Config", ServiceDataFolder);
      p.Start();
    }

    /// <summary>
    /// Does nothing unless the SyncState folder exists. Otherwise it stops the service and waits up
    /// to 30 seconds; on timeout it kills the first process named Renbelix.Service, if any. It then
    /// deletes the folder recursively and restarts the service only if it had been running.
    /// </summary>
    public void ClearSyncState() { // perform recovery mode sync operation
      string syncStateFolder = String.Format("{0}\\SyncState", ServiceDataFolder);
      if (System.IO.Directory.Exists(syncStateFolder)) {
        bool serviceWasRunning = (ServiceState==ServiceState.ServiceRunning);
        Tracer.TraceIf(Tracer.GUI, "Stopping Renbelix.Service");
        StopService();
        Tracer.TraceIf(Tracer.GUI, "Waiting for Renbelix.Service stop");
        try { WaitForServiceState(ServiceControllerStatus.Stopped,30); }
        
        catch (System.ServiceProcess.TimeoutException) { // if it doesn't stop in 30 seconds, it's busy doing something; kill it
          Process[] proc = Process.GetProcessesByName("Renbelix.Service");
          if (proc.Length>0) {
            proc[0].Kill();
          }
        }
        Tracer.FormatIf(Tracer.GUI, "Removing syncstate folder and all files @ '{0}'", syncStateFolder);
        System.IO.Directory.Delete(syncStateFolder, true);
        if (serviceWasRunning) RestartService();
      }
    }
    
    public void StopService() {
      watcher.StopService();
    }
    
    public void RestartService() {
      watcher.StartService();
    }
    
    /// <summary>
    /// Waits up to 60 seconds for the stop; on timeout WaitForServiceState throws and
    /// RestartService is not reached.
    /// </summary>
    public void EmergencyRestart(string reason) {
      Tracer.FormatIf(Tracer.SERVICE, "Emergency restart Renbelix.Service ('{0}')", reason);
      StopService();
      WaitForServiceState(ServiceControllerStatus.Stopped, 60);
      Tracer.TraceIf(Tracer.SERVICE, "Restarting service");
      RestartService();
    }

    /// <summary>
    /// Turns the watcher's false result into a TimeoutException that names the desired state.
    /// </summary>
    private void WaitForServiceState(ServiceControllerStatus state, int sec) {
      if (!watcher.WaitForServiceState(state, sec)) {
        throw new System.ServiceProcess.TimeoutException(String.Format("Service did not reach desired state '{0}' within expected time frame", state));
      }
    }
    
    //---------------
    // Public interface to dependent objects

    public Entity GetServiceEntity(string entityName) {
      // The three non-running states throw at once; running or any other value tries the lookup. A
      // lookup exception stops the service and is reported before the final throw, and a null
      // entity also ends in that throw.
      switch (this.ServiceState) {
        case ServiceState.Unknown:
        case ServiceState.NoService:
        case ServiceState.ServiceStarting:
          throw new ApplicationException("Service not running");
        case ServiceState.ServiceRunning:
        default:
          try {
            Entity entity = Engine.GetProcessEntity("Renbelix.Service", entityName);
            if (entity!=null) return entity;
          }
          catch (Exception x) {
            watcher.StopService();
            Engine.GetEngine().UnexpectedException(x);
          }
          throw new ApplicationException("Could not obtain entity");
      }
    }
    
    //---------------
    // Public properties

    public ServiceState ServiceState {
      get { return (ServiceState) this["ServiceState"]; }
    }

    public string ServiceDataFolder {
      get { return String.Format("{0}\\Renbelix", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)); }
    }
    
    //---------------
    // Event handlers
    
    void watcher_StateChange(object sender, ServiceWatcher.StateChangeEventArgs e) {
      // Only the running to no-service transition raises the alert; 30000 is passed to Play, and
      // the new state is stored after the alert regardless.
      if (e.OldState == ServiceState.ServiceRunning && e.NewState == ServiceState.NoService) {
        AlertNode alert = new AlertNode(this, new AlertInfo("ServiceNode.ServiceStopped",AlertType.Modal));
        if (alert.ShowBalloon) alert.Play(30000);
      }
      this["ServiceState"] = e.NewState;
    }
  }

}
