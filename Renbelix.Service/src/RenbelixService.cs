/*
 * Hosts the Renbelix core as a Windows service and installs it. On start, the service builds one
 * Instance and an Engine over a fixed list of core component types. It then runs the engine's
 * startup on a background thread and forwards power events to the engine. On stop, it shuts the
 * engine down and disposes the instance. The installer registers the service to run as
 * LocalSystem, depending on winmgmt, and after installation edits the service's registry entry to
 * set its Type value and quote its image path.
 */
using Microsoft.Win32;
using System;
using System.ServiceProcess;
using System.Configuration.Install;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using Renbelix.Core;

namespace Renbelix.Service
{
    public class RenbelixService : System.ServiceProcess.ServiceBase
    {
        public RenbelixService()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        // The main entry point for the process
        static void Main()
        {
            System.ServiceProcess.ServiceBase[] ServicesToRun;

            // Any exception from constructing or running the service is written to standard error
            // instead of being rethrown.
            try
            {
                ServicesToRun = new System.ServiceProcess.ServiceBase[] { new RenbelixService() };

                System.ServiceProcess.ServiceBase.Run(ServicesToRun);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
            }
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.CanHandlePowerEvent = true;
            // 
            // RenbelixService
            // 
            this.ServiceName = "Renbelix.Service";
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Both are created in OnStart and released in OnStop; a null instance tells OnStart it
        /// must build a new engine.
        /// </summary>
        Instance instance;
        Engine engine;

        System.ComponentModel.Container components = null;

        protected override void OnStart(string[] args)
        {
            // This holds on first start and after every OnStop, which clears instance.
            if (instance == null)
            {
                instance = new Instance("Renbelix.Service", InstanceType.Service);
                // Types are resolved by assembly-qualified name; this Type.GetType overload
                // returns null rather than throwing for a name it cannot resolve, and the engine
                // receives the array in this order.
                System.Type[] types =
                {
                    Type.GetType("Renbelix.Core.Eventing.EventServer, Renbelix.Core"),
                    Type.GetType("Renbelix.Core.Server.Slurpee, Renbelix.Core"),
                    Type.GetType("Renbelix.Core.Activity.ActivityMonitor, Renbelix.Core"),
                    Type.GetType("Renbelix.Core.Trim.MemTrimmer, Renbelix.Core"),
                    Type.GetType("Renbelix.Core.Notification.Alerts, Renbelix.Core"),
                    Type.GetType("Renbelix.Core.Contacts.AddressBook, Renbelix.Core"),
                    Type.GetType("Renbelix.Core.Health.PerfMon, Renbelix.Core"),
                    Type.GetType("Renbelix.Core.Sync.SyncEngine, Renbelix.Core"),
                    Type.GetType("Renbelix.Core.Sharing.ProblemFiles, Renbelix.Core"),
                    Type.GetType("Renbelix.Core.Sharing.FileMover, Renbelix.Core"),
                    Type.GetType("Renbelix.Core.Health.HealthReporter, Renbelix.Core"),
                    Type.GetType("Renbelix.Core.Sharing.FileSharing, Renbelix.Core"),
                    Type.GetType("Renbelix.Core.Server.Discovery, Renbelix.Core"),
                    Type.GetType("Renbelix.Core.Server.ConnectionManager, Renbelix.Core"),
                    Type.GetType("Renbelix.Core.Sharing.ShadowCopyManager, Renbelix.Core")
                };
                this.engine = new Engine(instance, types);
            }
            engine.AutoStart = true;
            // Startup runs on a background thread so OnStart returns to the service control
            // manager without waiting for it, and the thread alone does not keep the process
            // alive.
            Thread thread = new Thread(engine.Startup);
            thread.Name = "Renbelix.Service.Start";
            thread.IsBackground = true;
            thread.Start();
        }

        protected override void OnStop()
        {
            // The engine is shut down before the instance it was built from is disposed.
            engine.Shutdown("Service stopped");
            instance.Dispose();
            instance = null;
        }

        protected override bool OnPowerEvent(PowerBroadcastStatus powerStatus)
        {
            // Reached because CanHandlePowerEvent is set in InitializeComponent; the engine sees
            // each event before the base result is returned.
            engine.OnPowerEvent(powerStatus);
            return base.OnPowerEvent(powerStatus);
        }
    }

    [RunInstaller(true)]
    public class ProjectInstaller : System.Configuration.Install.Installer
    {
        private System.ServiceProcess.ServiceProcessInstaller processInstaller;
        private System.ServiceProcess.ServiceInstaller serviceInstaller;

        public ProjectInstaller()
        {
            // This call is required by the Designer.
            InitializeComponent();
        }

        /// <summary>
        /// Walks HKLM\SYSTEM\CurrentControlSet\Services to this service's key, opened writable, and
        /// writes 272 to its Type value. Any failure, such as a missing key or image path, is
        /// logged to the system event log and not rethrown.
        /// </summary>
        public void RegisterEntry()
        {
            try
            {
                RegistryKey system = Registry.LocalMachine.OpenSubKey("SYSTEM");
                RegistryKey currentControlSet = system.OpenSubKey("CurrentControlSet");
                RegistryKey services = currentControlSet.OpenSubKey("Services");
                RegistryKey ourService = services.OpenSubKey("Renbelix.Service", true);
                ourService.SetValue("Type", 272);
                string path = ourService.GetValue("imagepath").ToString();
                if (0 < path.Length)
                {
                    // Each end is quoted on its own: C:\Apps\svc.exe becomes "C:\Apps\svc.exe",
                    // while an already quoted path is written back unchanged.
                    if ('"' != path[0])
                        path = '"' + path;
                    if ('"' != path[path.Length - 1])
                        path = path + '"';
                    ourService.SetValue("imagepath", path);
                }
            }
            catch (Exception ex)
            {
                Renbelix.Core.Engine.SystemLogEvent(EventLogEntryType.Error, ex.ToString(), 0);
            }
        }

        protected override void OnAfterInstall(IDictionary savedState)
        {
            base.OnAfterInstall(savedState);
            // Runs after the base install, by which point the service's registry key has been
            // created.
            RegisterEntry();
        }

        /// <summary>
        /// The start type is set to Automatic only when the OS major version is 6; otherwise the
        /// installer's default start type is kept.
        /// </summary>
        private void InitializeComponent()
        {
            this.processInstaller = new System.ServiceProcess.ServiceProcessInstaller();
            this.serviceInstaller = new System.ServiceProcess.ServiceInstaller();
            // 
            // processInstaller
            // 
            this.processInstaller.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
            this.processInstaller.Password = null;
            this.processInstaller.Username = null;
            // 
            // serviceInstaller
            // 
            this.serviceInstaller.DisplayName = "RenbelixSync Service";
            this.serviceInstaller.ServiceName = "Renbelix.Service";
            this.serviceInstaller.ServicesDependedOn = new string[] { "winmgmt" };
            if (Environment.OSVersion.Version.Major == 6)
            {
                this.serviceInstaller.StartType = System.ServiceProcess.ServiceStartMode.Automatic;
            }
            // 
            // ProjectInstaller
            // 
            this.Installers.AddRange(new System.Configuration.Install.Installer[] {
            this.processInstaller,
            this.serviceInstaller});

        }
    }
}
