/*
 * Builds a periodic client health report and submits it through the "Slurpee" entity's client. The
 * constructor sets up a performance sampler and subscribes to Slurpee status changes. Reporting
 * starts when the status becomes Connected, and any other status stops it. Each timer tick fills
 * one report from the computer-system data (AddPCInfo), then the OS, disk, performance and CPU
 * data (AddOSInfo), then the application and shared-folder data (AddAppInfo), and then sends it.
 * Disk and performance text lives in fields between calls, so AddOSInfo must call GatherPerfInfo
 * and AddDiskInfo before it composes the description.
 */
using System;
using System.Threading;
using System.IO;
using System.Collections;
using System.Diagnostics;
using System.Management;
using System.Net;

using Renbelix.Core.Eventing;
using Renbelix.Core.Server;
using Renbelix.Protocol;
using Renbelix.Util.Performance;

namespace Renbelix.Core.Health
{
  public class HealthReporter : Entity
  {
    private Slurpee slurpee;
    private Timer timer;
    private PerfMonProcessor perfMon;
    /// <summary>
    /// These three fields are filled by AddDiskInfo and GatherPerfInfo. AddOSInfo reads them
    /// afterwards to compose the report description.
    /// </summary>
    private int ntfsDrives = 0;
    private string fileSystems = "";
    private string perfInfo = "";
    public HealthReporter(Engine engine) : base(engine) 
    {
      try { 
        // The polling interval is read from config and defaults to 15000 ms. The numeric AddItem
        // arguments are passed through unchanged.
        perfMon = new PerfMonProcessor(Engine.Config.Get("HealthReporter.PerfMonProcessor.PollingInterval",15000));
        perfMon.AddItem("Renbelix.Client.CPU","Process","% Processor Time","Renbelix.Client",0.15,85d);
        perfMon.AddItem("Renbelix.Client.Mem","Process","Working Set","Renbelix.Client");
        perfMon.AddItem("Renbelix.Service.CPU","Process","% Processor Time","Renbelix.Service",0.15,85d);
        perfMon.AddItem("Renbelix.Service.Mem","Process","Working Set","Renbelix.Service");
      } catch(Exception e) {
        // If setup fails, any partly built sampler is aborted and the field is nulled.
        // GatherPerfInfo checks for null, so reports still go out without performance text.
        if(perfMon!=null) { perfMon.Abort(); perfMon=null; }
        this.Engine.UnexpectedException(e);
      }
      // The cast and the event subscription assume a Slurpee entity is already registered with the
      // engine when this constructor runs.
      slurpee = (Slurpee)this.Engine.GetLocalEntity("Slurpee");
      slurpee.StatusChange += new RemoteEventHandler(OnSlurpeeStatus);
      Export();
    }

    public override void Start() 
    { 
      // The timer is created with both times set to Infinite, so it never fires until
      // OnSlurpeeStatus or PostNow calls Change.
      timer = new Timer(new TimerCallback(OnTimer), null, Timeout.Infinite, Timeout.Infinite);
      base.Start(); 
    }
    public override void Stop() 
    { 
      base.Stop(); 
      // The timer is stopped before it is disposed. A later Start builds a new one.
      if (timer != null) 
      { 
        timer.Change(Timeout.Infinite, Timeout.Infinite); 
        timer.Dispose();
        timer = null; 
      } 
    }

    /// <summary>
    /// This only acts when the reporter is not running. It starts reporting with the first report
    /// after 100 ms and the next ones every Period ms. If the reporter is already running, nothing
    /// happens.
    /// </summary>
    public void PostNow() { if (!Running) { Start(); timer.Change(100, Period); } }
    public int Period
    {
      // The default is c_def_period, which is 3600000 ms, or one hour between reports.
      get { return Config.Get("HealthReporter.Period", c_def_period); }
      set { Config.Set("HealthReporter.Period", value); }
    }

    private void OnSlurpeeStatus(RemoteEventArgs args)
    {
      SlurpeeStatus s = (SlurpeeStatus)args.Args[0];
      switch(s) {
        // Any status other than Connected stops reporting, and the timer is disposed.
        default: Stop(); break;
        case SlurpeeStatus.Connected: 
          Tracer.TraceIf(Tracer.HEALTH, "HealthReporter starting, period=", TimeSpan.FromMilliseconds(Period));
          if(!Running) { Start(); }
          // The schedule is re-armed on every Connected event, so the first report comes 100 ms
          // after a reconnect even when the timer was already running.
          timer.Change(100, Period);
          break;
      }
    }

    private void OnTimer(object o)
    {
      Tracer.TraceIf(Tracer.HEALTH, "Sending Health report...");
      try {
        ClientHealthInfo r = new ClientHealthInfo();
        r.Date = DateTime.Now;
        AddPCInfo(r);
        AddOSInfo(r);
        AddAppInfo(r);
        // The filled report is rebuilt from its Hashtable form before it is submitted. Exceptions
        // are routed to the engine so the timer thread keeps running.
        slurpee.Client.SubmitHealthReport(new ClientHealthInfo((Hashtable)r)); 
      } catch(Exception e) { Engine.UnexpectedException(e); }
    }

    private void AddDiskInfo(ClientHealthInfo report)
    {
      int size = -1;
      int free = -1;
      int nDrives = 0;
      // This local counter shadows the field. The field is updated only at the end, after all
      // drives are counted.
      int ntfsDrives = 0;
      try {
        fileSystems = "";
        foreach(string d in Environment.GetLogicalDrives()) {
          // Drives starting with "A" are skipped without querying WMI.
          if(d.StartsWith("A")) continue;
          // The WMI key drops backslashes from the drive string, so "C:\" becomes deviceid="C:".
          string mo = string.Format("win32_logicaldisk.deviceid=\"{0}\"", d.Replace("\\", ""));
          using (ManagementObject ld = new ManagementObject(mo)) {
            ld.Get();
// We're only interested in fixed drives.
            if(!ld["DriveType"].Equals((uint)3)) continue;
            UInt64 sVol = Convert.ToUInt64(ld["Size"]);
            UInt64 fVol = Convert.ToUInt64(ld["FreeSpace"]);
            // Byte counts are divided by 1,000,000. A 500,000,000,000-byte volume adds 500000.
            free += (int)(sVol/1000000);
            size += (int)((sVol-fVol)/1000000);
            string fSys = "";
            try {
              string fsName = ld["FileSystem"] as string;
              if(fsName==null) fsName="Unknown";
              fSys = string.Format("{0}={1}", d, fsName);
              if(fsName.ToLower().Equals("ntfs")) ntfsDrives++;
            } catch(Exception e2) {
              fSys = string.Format("{0}=Err({1})", d, (e2.Message) );
              Engine.UnexpectedException(e2);
            }
            // Entries are comma-separated, with the separator added only after the first drive,
            // for example "C:\=NTFS, D:\=FAT32".
            fileSystems += string.Format("{0}{1}", nDrives>0?", ":"", fSys);
            nDrives++;
          }
        }
      } catch(Exception e) { 
        Engine.UnexpectedException(new ApplicationException("Cannot access WMI?", e));
      }

      // On a WMI failure, the totals gathered up to that point are still written.
      report.DiskUsage = size;
      report.DiskCapacity = free;
      this.ntfsDrives = ntfsDrives;
    }

    private void AddOSInfo(ClientHealthInfo report)
    { 
      // These two calls must run first, because the description below embeds perfInfo, fileSystems
      // and ntfsDrives.
      GatherPerfInfo();
      AddDiskInfo(report);
      using (ManagementClass mc = new ManagementClass("win32_operatingsystem"))
      { 
        ManagementObject mo = null; 
        foreach (ManagementObject i in mc.GetInstances()) 
        { 
          mo = i; 
          break; 
        } 
        using(mo)
        {
          mo.Get(); 
          // The NTFS warning suffix is appended only when no NTFS fixed volume was counted. CPU
          // detail follows the "HealthReporter.DetailedCPUInfo" setting, which defaults to true.
          report.Description = string.Format("Perf=[{4}] CPUInfo=[{3}] FSInfo=[nNTFSVols={0}{2} FSList=[{1}]]", ntfsDrives, fileSystems, ntfsDrives==0?" (Shadow Copy features unavailable on XP!)":"", CPUInfoString(Config.Get("HealthReporter.DetailedCPUInfo",true)), perfInfo);
          // TickCount is milliseconds since system start, not process uptime.
          report.Uptime = Environment.TickCount;
          if (mo == null) 
          { 
            report.OSVersion = String.Format("{0} [Version {1}]", Environment.OSVersion.Platform, Environment.OSVersion.Version); 
          } 
          else 
          {
            report.OSVersion = string.Format("{0} {1} [Version {2}]",(mo["Caption"] as string),(mo["CSDVersion"] as string),Environment.OSVersion.Version);
          } 
        }
      }

    }

    private void AddAppInfo(ClientHealthInfo report)
    {
      // The serial number is the client ID, and the shared-folder map is keyed by local path.
      if (slurpee.Client!=null) report.SerialNumber = slurpee.Client.ID;
      report.SoftwareVersion = Process.GetCurrentProcess().MainModule.FileVersionInfo.FileVersion;
      report.DateInstalled = File.GetCreationTime(Process.GetCurrentProcess().MainModule.FileName);
      report.Name = slurpee.Client.Name;
      report.RuntimeVersion = Environment.Version.ToString();
      report.DomainName = "";  // NT Domain name in which this computer participates.
      report.SecurityRev = "0.0"; // Version of the on-disc security database.
      report.CommProtocolRev = "0.0";
      report.HomeSlurpeeSerialNumber = "";

      Core.Sharing.FileSharing fs = (Core.Sharing.FileSharing)Engine.GetLocalEntity("FileSharing");
      Hashtable map = new Hashtable();
      foreach(Core.Sharing.Monitor m in fs.AttachedMonitors) {
        foreach(Core.Sharing.Subscription s in m.Subscriptions) {
          // Backslashes become forward slashes, so "C:\Docs" is stored as "C:/Docs". Two
          // subscriptions with the same path keep the last ID seen.
          map[ s.LocalPath.Replace("\\", "/") ] = s.Info.ID;
        }
      }
      report.AttachedMonitors = map;
    }

    private void AddPCInfo(ClientHealthInfo report)
    { 
      try
      {
        using (ManagementClass mc = new ManagementClass("win32_computersystem"))
        { 
          ManagementObject mo = null; 
          foreach (ManagementObject i in mc.GetInstances()) 
          { 
            mo = i; 
            break; 
          } 
          using(mo)
          {
            mo.Get(); 
            // If reading UserName throws, the current process user name is used instead.
            try { report.CurrentUser = (string)mo["UserName"]; } catch { report.CurrentUser = Environment.UserName; }
            // Memory is in KB. For example, 8589934592 bytes divided by 1024 gives 8388608.
            report.Memory = (mo != null) ? Convert.ToInt32(((UInt64)mo["TotalPhysicalMemory"])/1024) : 0;
            try {
              // A missing Manufacturer or Model throws NullReferenceException, and the model is
              // set to "Unknown".
              report.Model = mo["Manufacturer"].ToString().Trim() + " : " + mo["Model"].ToString().Trim();
            } catch(NullReferenceException) {
              report.Model = "Unknown";
            }

            // The IP address is the first address the host name resolves to.
            report.IPAddress = Dns.Resolve(Dns.GetHostName()).AddressList[0].ToString();

            string thermalStatus = "Unknown";
            // The WMI ThermalState codes 1–6 map to names. Any other code keeps "Unknown".
            if(mo!=null) switch((ushort)mo["ThermalState"])
            {
              case 1: thermalStatus="Other"; break;
              case 2: thermalStatus="Unknown"; break;
              case 3: thermalStatus="Safe"; break;
              case 4: thermalStatus="Warning"; break;
              case 5: thermalStatus="Critical"; break;
              case 6: thermalStatus="Non-recoverable"; break;
            }
            report.ThermalStatus = thermalStatus;
          }
	      } 
      }
      catch(Exception ex)
      { 
        Engine.UnexpectedException(new ApplicationException("Cannot access WMI?", ex));
      } 
    }

    public void GatherPerfInfo()
    {
      try {
        if(perfMon!=null) {
          perfMon.Snapshot();

          PerfListItem total = perfMon.GetSnapshotItem("TotalCPU");
          PerfListItem svcCPU = perfMon.GetSnapshotItem("Renbelix.Service.CPU");
          PerfListItem svcMem = perfMon.GetSnapshotItem("Renbelix.Service.Mem");
          PerfListItem clientCPU = perfMon.GetSnapshotItem("Renbelix.Client.CPU");
          PerfListItem clientMem = perfMon.GetSnapshotItem("Renbelix.Client.Mem");

          // Memory items are divided by 1024*1024 to report MB. CPU items are shown as sampled.
          this.perfInfo = string.Format("Total=[{0}] Service=[{1} {2}] Client=[{3} {4}]", 
            GetPerfItemString(total, "CPU%", 1), 
            GetPerfItemString(svcCPU, "CPU%", 1), 
            GetPerfItemString(svcMem, "MB", 1024*1024), 
            GetPerfItemString(clientCPU, "CPU%", 1), 
            GetPerfItemString(clientMem, "MB", 1024*1024) );
          // Peaks are reset after each report, so the next report covers only the interval since
          // this one.
          perfMon.ResetPeak();
        }
      } catch(Exception e) {
        Engine.UnexpectedException(e);
      }
    }

    public System.Exception LastLocalError { get { return Engine.LastException; } }
    public string LastRemoteError
    {
      get { return Config.Get("HealthReporter.LastRemoteError", ""); }
      set { Config.Set("HealthReporter.LastRemoteError", value.ToString()); }
    }

    static public string GetSafeMOItem(ManagementObject mo, string item)
    {
      // Any failure, such as a missing property or a null value, yields "N/A" and is reported as
      // suspicious rather than thrown.
      string result = "N/A";
      try {
        result = mo.Properties[item].Value.ToString();
      } catch(Exception e) {
        Engine.SuspiciousException(e);
      }
      return result.Trim();
    }

    public string CPUInfoString(bool details)
    {
      string result = string.Empty;
      // Every processor instance is counted. The detailed form appends one labelled block per
      // processor, keyed by DeviceID.
      ManagementClass mc = new ManagementClass("Win32_Processor");
      ManagementObjectCollection moc = mc.GetInstances(); 
      int nProcessors = 0;

      foreach(ManagementObject mo in moc) 
      {                                                                  
        nProcessors+=1;
        if(details) {
          result += string.Format("{0}: Manufacturer=[{4}] Name=[{5}] Description=[{1}] MaxClockSpeed=[{2}mHz] CPUID=[{3}] ", 
            GetSafeMOItem(mo, "DeviceID"),
            GetSafeMOItem(mo, "Description"),
            GetSafeMOItem(mo, "MaxClockSpeed"),
            GetSafeMOItem(mo, "ProcessorId"),
            GetSafeMOItem(mo, "Manufacturer"),
            GetSafeMOItem(mo, "Name"));
        }

      }

      // Without details, only the count is returned, for example "nCPU=2".
      if (!details) result = string.Format("nCPU={0}", nProcessors);

      return result;
    }

    string GetPerfItemString(PerfListItem item, string name, double divisor)
    {
      try {
        // The threshold clause appears only when Threshold > 0. Current 52428800 with divisor
        // 1048576 gives "MB=50.00". With threshold 80, 3 samples over and a ratio of 0.2, it gives
        // "CPU%=12.50, >80=[3 (20%)]".
        string result = string.Format(item.wma.Threshold>0 ? "{0}={1:F2}, >{2}=[{3} ({4:F0}%)]" : "{0}={1:F2}", 
          name, item.wma.Current/divisor, item.wma.Threshold, item.wma.SamplesExceedingThreshold, item.wma.PercentOverThreshold*100);
        return result;
      } catch(Exception e) {
        Engine.UnexpectedException(e);
        return string.Empty;
      }
    }

    const int c_def_period = 3600000;
  }
}
