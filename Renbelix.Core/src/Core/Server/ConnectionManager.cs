/*
 * Keeps one selected device connected by running a background watchdog that steps a connection
 * state machine once per tick, and tracks each discovered device's Detected, Licensed and
 * Authorized flags in DiscoveredRenbelix. ConnectionManager gets the Discovery and Slurpee
 * entities from the engine on Start. Their events, selection changes and suspend/resume mostly
 * just wake the watchdog early, and it decides everything from polled status. Each tick passes
 * through as many states as apply while holding locker, then raises StateChange once if the final
 * state or progress differs from the last reported pair. License keys are written to configuration
 * under the device serial, and DiscoveredRenbelix reads them back to derive its license flags.
 */
using System;
using System.Threading;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.CompilerServices;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;
using Renbelix.Core.Eventing;
using Renbelix.Core;
using Renbelix.Util;
using Microsoft.Win32;

namespace Renbelix.Core.Server
{
    /// <summary>
    /// Engine entity that owns the watchdog thread and the current device selection; other code
    /// reads State and Progress or subscribes to StateChange, and calls RetryConnect,
    /// ApplyLicenseKey or doRediscover to steer the machine.
    /// </summary>
    public class ConnectionManager: Entity
    {
        private bool keepRunning=true;
        /// <summary>
        /// Last state and progress reported through StateChange; only the watchdog writes them,
        /// after its lock is released, and State and Progress return them as they stand.
        /// </summary>
        private ConnectState currentState=ConnectState.NoSelectNoDetect;
        private int currentProgress=0;
        /// <summary>
        /// Latest value from Slurpee's StartProgress event, copied into the reported progress while
        /// the machine is in Connecting.
        /// </summary>
        private int connectProgress=0;
        /// <summary>
        /// Ticks to wait before a requested discovery; each tick that wants discovery decrements it
        /// and starts a scan once it reaches zero or below, so setting it to 0 means the next
        /// request scans at once.
        /// </summary>
        private int discoveryCountdown=0;
        /// <summary>
        /// Ticks left before retrying after a connect error; starting at 11 shows progress values
        /// 10 down to 1 before the retry.
        /// </summary>
        private int connectCountdown=11;
        /// <summary>
        /// Raised by ApplyLicenseKey and consumed only in the NeedLicense state, where it moves the
        /// machine to SettingLicense.
        /// </summary>
        private bool settingLicense=false;
        private RemoteEventHandler stateChange;
        /// <summary>
        /// Manual-reset event the watchdog waits on between ticks; every event handler sets it so
        /// changes are acted on before TickInterval runs out.
        /// </summary>
        private System.Threading.ManualResetEvent wakeEvent;
        private Slurpee slurpee;
        private Discovery discovery;
        private Thread watchdogThread;
        private DiscoveredRenbelix selectedRenbelix;
        /// <summary>
        /// Result of FirewallUtil.Initialize from Start; CheckXPFirewall reports false while this
        /// is false.
        /// </summary>
        private bool firewallInit=false;
        private bool rediscover=false;
        /// <summary>
        /// Set while the engine is suspended; it holds the machine in NoSelectNoDetect without
        /// selecting or discovering.
        /// </summary>
        private bool suspended=false;
        /// <summary>
        /// Guards each state-machine step and the Selected swap. Monitor locks are reentrant, so
        /// the watchdog can assign Selected while already holding it.
        /// </summary>
        private object locker=new object();
        
        
        /// <summary>
        /// Suspend and resume are hooked here rather than in Start, so they stay attached across
        /// Stop and Start; the wake event starts unsignaled, so the first wait lasts a full tick
        /// unless something sets it.
        /// </summary>
        public ConnectionManager(Engine engine)
            : base(engine)
        {
            engine.Suspending+=new EventHandler(engine_Suspending);
            engine.Resuming+=new EventHandler(engine_Resuming);
            wakeEvent=new ManualResetEvent(false);
            Export();
        }

        /// <summary>
        /// Zeroing the countdown makes the next ConnectError tick decrement it to -1 and retry at
        /// once instead of waiting out the remaining ticks.
        /// </summary>
        public void RetryConnect()
        {
            connectCountdown=0;
            InterruptWait();
        }

        /// <summary>
        /// VerifyLicenseKey returns false with no selection, which makes this a no-op, and throws
        /// ArgumentException for a malformed key. A valid key is stored locally first, then sent to
        /// the device with a copy of the selected info.
        /// </summary>
        public void ApplyLicenseKey(string key)
        {
            if(VerifyLicenseKey(key)) {
                lock(this) settingLicense=true;
                InterruptWait();
                // The watchdog, once in SettingLicense, follows Selected.Info.LicenseStatus to see
                // how the device answers this configuration.
                SlurpeeInfo info=Selected.Info.Clone();
                info.LicenseKey=key;
                discovery.ConfigureSlurpee(info);
            }
        }
        
        /// <summary>
        /// Returns the ZoneAlarm version when ZoneAlarm is installed and at least one connected
        /// connection is of a listed type; otherwise null. Connections of types not listed are
        /// ignored.
        /// </summary>
        public string CheckZoneAlarmFirewall()
        {
            string zoneAlarmVersion=FirewallUtil.GetZoneAlarmVersion();
            if(zoneAlarmVersion!=null) {
                string[] names=FirewallUtil.GetAllConnections();
                foreach(string name in names) {
                    if(FirewallUtil.IsConnected(name)) {
                        switch(FirewallUtil.GetConnectionType(name)) {
                            case FirewallUtil.ConnectionType.Unknown:
                            case FirewallUtil.ConnectionType.Isdn:
                            case FirewallUtil.ConnectionType.Lan: 
                            case FirewallUtil.ConnectionType.Pppoe: 
                            case FirewallUtil.ConnectionType.Bridged: 
                            case FirewallUtil.ConnectionType.SharedLan: 
                            case FirewallUtil.ConnectionType.SharedWan:
                                return zoneAlarmVersion;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns true when a connected connection that has the Windows firewall on blocks the
        /// discovery multicast port. Unlike the other two checks, PPPoE connections are not
        /// examined here.
        /// </summary>
        public bool CheckXPFirewall()
        {
            if(!firewallInit)
                return false;
            string[] names=FirewallUtil.GetAllConnections();
            foreach(string name in names) {
                if(FirewallUtil.IsConnected(name) && FirewallUtil.HasXPFirewall(name)) {
                    switch(FirewallUtil.GetConnectionType(name)) {
                        case FirewallUtil.ConnectionType.Unknown:
                        case FirewallUtil.ConnectionType.Isdn:
                        case FirewallUtil.ConnectionType.Lan: 
                        case FirewallUtil.ConnectionType.Bridged: 
                        case FirewallUtil.ConnectionType.SharedLan: 
                        case FirewallUtil.ConnectionType.SharedWan:
                            // The answer comes from the first matching connection; later
                            // connections are not looked at.
                            return !FirewallUtil.IsPortOpen(name, discovery.MulticastPort, true);
                    }
                }                
            }
            return false;
        }

        /// <summary>
        /// Opens the discovery port on every connected, firewalled connection of the listed types,
        /// then rescans so devices that the firewall hid can reply.
        /// </summary>
        public void OpenXPFirewall(string appName)
        {
            string[] names=FirewallUtil.GetAllConnections();
            foreach(string name in names) {
                if(FirewallUtil.IsConnected(name) && FirewallUtil.HasXPFirewall(name)) {
                    switch(FirewallUtil.GetConnectionType(name)) {
                        case FirewallUtil.ConnectionType.Unknown:
                        case FirewallUtil.ConnectionType.Isdn:
                        case FirewallUtil.ConnectionType.Lan: 
                        case FirewallUtil.ConnectionType.Pppoe: 
                        case FirewallUtil.ConnectionType.Bridged: 
                        case FirewallUtil.ConnectionType.SharedLan: 
                        case FirewallUtil.ConnectionType.SharedWan:
                            FirewallUtil.SetPort(name, "255.255.255.255", 
                                appName+" Discovery", discovery.MulticastPort, discovery.MulticastPort, 
                                true, true);
                            break;
                    }
                }
            }
            // Runs even when no port was changed.
            discovery.DiscoverSlurpees();
        }
        
        #region Events
        
        /// <summary>
        /// Synchronized accessors serialize subscriptions, which may arrive from remoting threads.
        /// </summary>
        public event RemoteEventHandler StateChange
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add{ stateChange+=value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove{ stateChange-=value; }
        }
        
        protected void OnStateChange(ConnectState newState, int progress)
        {
            // Copying to a local keeps a concurrent unsubscribe from nulling the field between the
            // check and the call.
            RemoteEventHandler handler=stateChange;
            if(handler!=null) {
                handler(new RemoteEventArgs(this,"StateChange",newState,progress));
            }
        }        
        
        #endregion

        #region Entity

        /// <summary>
        /// Order matters: Discovery and Slurpee must be in hand before the saved selection is
        /// restored and before the watchdog, which uses both, starts.
        /// </summary>
        public override void Start()
        {
            firewallInit=FirewallUtil.Initialize();
            
            // The null checks keep a second Start from subscribing the same handlers twice.
            if(discovery==null) {
                discovery=(Discovery)Engine.GetLocalEntity("Discovery");
                discovery.ScanProgress+=new RemoteEventHandler(discovery_ScanProgress);
                discovery.NewRenbelix+=new RemoteEventHandler(discovery_NewRenbelix);
            }
            if(slurpee==null) {
                slurpee=(Slurpee)Engine.GetLocalEntity("Slurpee");
                slurpee.StatusChange+=new RemoteEventHandler(slurpee_StatusChange);
                slurpee.StartProgress+=new RemoteEventHandler(slurpee_StartProgress);
            }
            // A saved selection is matched back to a live DiscoveredRenbelix by serial; saved XML
            // without a serial can never be matched, so it is logged and erased.
            if(SelectedXml.Length>0) {
                SlurpeeInfo info=new SlurpeeInfo(SelectedXml);
                if(info.Serial!=null) {
                    // Goes through the Selected setter, so the handlers are attached and the XML
                    // is written back.
                    Selected=discovery.FindRenbelix(info);
                } else {
                    if(SelectedXml.Length>0) {
                        Tracer.TraceIf(Tracer.CONNECTION,"No serial for saved discovery xml; clearing. xml=",SelectedXml);
                        Engine.LogEvent(Engine.LogType.Warning,"ConnectionManager",String.Format("No serial for saved discovery xml; clearing. xml={0}",SelectedXml));
                    }
                    SelectedXml=String.Empty;
                }
            }
            // A thread that has finished cannot be started again, so each Start makes a new watchdog.
            if(watchdogThread==null || !watchdogThread.IsAlive) {
                watchdogThread=new Thread(new ThreadStart(Watchdog));
                watchdogThread.Name="ConnectionManager Watchdog";
                watchdogThread.IsBackground=true;
                watchdogThread.Start();
            }
            base.Start();
        }

        /// <summary>
        /// Aborting raises ThreadAbortException inside Watchdog, which swallows it; the join waits
        /// at most one second.
        /// </summary>
        public override void Stop()
        {
            base.Stop();
            FirewallUtil.Release();
            if(watchdogThread!=null && watchdogThread.IsAlive) {
                watchdogThread.Abort();
                watchdogThread.Join(1000);
            }
        }

        #endregion
        
        /// <summary>
        /// Each tick runs the switch under locker. A case that ends with continue jumps straight
        /// back to the top with the new state, with no sleep and no event, so chained moves such as
        /// NoSelectNoDetect to SelectNoDetect to Connecting happen in one tick and only the last is
        /// reported. A case that ends with break falls through to the shared rediscovery step, the
        /// change report and the wait.
        /// </summary>
        private void Watchdog()
        {
            Tracer.TraceIf(Tracer.CONNECTION,"ConnectionManager thread starting");
            try {
                int prog=0;
                // Starting from currentState lets a restarted watchdog resume where the last one
                // stopped.
                ConnectState state=currentState;
                while(keepRunning) {
                    lock(locker) {
                        bool doDiscover=false;
                        switch(state) {
                            case ConnectState.Connected:
                                if(slurpee.Status!=SlurpeeStatus.Connected) {
                                    state=ConnectState.NoSelectNoDetect;
                                    // Dropping out of Connected clears the flag that
                                    // engine_Resuming sets.
                                    slurpee.OneMinuteTimeout=false;
                                    continue;
                                }
                                break;
                            
                            case ConnectState.NoSelectNoDetect:
                                //
                                // Check for dormant state
                                if(suspended)
                                    break;
                                // With a selection the device path takes over; without one, an
                                // unfinished scan is followed first and only a completed scan is
                                // judged by how many devices it found.
                                if(Selected!=null) {
                                    state=ConnectState.SelectNoDetect;
                                    continue;
                                } else if(discovery.DiscoveryProgress!=100) {
                                    state=ConnectState.Discovering;
                                    continue;
                                } else {
                                    // Exactly one device is selected automatically; none schedules
                                    // another scan after the countdown; two or more wait in
                                    // NoSelectMultiDetect for the user to choose.
                                    switch(discovery.DiscoveredMirras.Length) {
                                        case 1:
                                            Selected=discovery.DiscoveredMirras[0];
                                            state=ConnectState.NeedLicense;
                                            continue;
                                        
                                        case 0:
                                            //
                                            // No slurpee's found.  Try discovery again.
                                            doDiscover=true;
                                            break;
                                        default:
                                            state=ConnectState.NoSelectMultiDetect;
                                            continue;
                                    }
                                }
                                break;
                            
                            case ConnectState.SelectNoDetect:
                                // Checked in this order: an active connection wins over the
                                // Detected flag, which wins over a running scan; a selected device
                                // that is not seen asks for rediscovery.
                                if(Selected==null) {
                                    state=ConnectState.NoSelectNoDetect;
                                    continue;
                                } else if(slurpee.Status==SlurpeeStatus.Connecting || slurpee.Status==SlurpeeStatus.Connected) {
                                    state=ConnectState.Connecting;
                                    continue;
                                } else if(Selected.StateSet(RenbelixState.Detected)) {
                                    state=ConnectState.NeedLicense;
                                    continue;
                                } else if(discovery.DiscoveryProgress!=100) {
                                    state=ConnectState.Discovering;
                                    continue;
                                } else {
                                    doDiscover=true;
                                }
                                break;
                            
                            case ConnectState.NeedLicense:
                                // A device lost while waiting for a license sends the machine back
                                // to the start and asks for discovery in the same tick, which is
                                // why this case breaks instead of continuing.
                                if(Selected==null || !Selected.StateSet(RenbelixState.Detected)) {
                                    state=ConnectState.NoSelectNoDetect;
                                    doDiscover=true;
                                    break;
                                }
                                if(slurpee.Status==SlurpeeStatus.Connecting || slurpee.Status==SlurpeeStatus.Connected) {
                                    state=ConnectState.Connecting;
                                    continue;
                                } else {
                                    // Connect is handed to Invoker.Invoke instead of being called
                                    // while locker is held; the state moves to Connecting at once
                                    // so it is not requested again.
                                    if(Selected.StateSet(RenbelixState.Licensed)) {
                                        state=ConnectState.Connecting;
                                        Invoker.Invoke(new Invoker.V(Connect));
                                    }
                                    // A pending ApplyLicenseKey overrides the Connecting state set
                                    // just above.
                                    if(settingLicense) {
                                        settingLicense=false;
                                        state=ConnectState.SettingLicense;
                                        continue;
                                    }
                                }
                                break;
                            
                            case ConnectState.NoSelectMultiDetect:
                                // Waits for the user: either a selection is made or doRediscover
                                // is raised.
                                if(Selected!=null) {
                                    state=ConnectState.SelectNoDetect;
                                    continue;
                                } else if(doRediscover) {
                                    // user request rediscover
                                    doDiscover=true;
                                    doRediscover=false;
                                    // Zeroing the countdown makes the rediscovery below start a
                                    // scan in this same tick.
                                    discoveryCountdown=0;
                                }
                                break;
                            
                            case ConnectState.Discovering:
                                prog=discovery.DiscoveryProgress;
                                if(prog==100) {
                                    prog=0;
                                    state=ConnectState.NoSelectNoDetect;
                                    // After this, 10 ticks report the countdown 10 down to 1 and
                                    // the 11th starts the scan, assuming nothing wakes the wait
                                    // early.
                                    discoveryCountdown=11;  // Wait a few sec before discovering again
                                    continue;
                                }
                                break;
                            
                            case ConnectState.SettingLicense:
                                // Progress restarts at 0 in this state unless the device has not
                                // answered yet.
                                prog=0;
                                if(Selected==null || !Selected.StateSet(RenbelixState.Detected)) {
                                    state=ConnectState.NoSelectNoDetect;
                                    continue;
                                }
                                switch(Selected.Info.LicenseStatus) {
                                    case LicenseStatus.None:
                                        // While the device has not answered, progress grows by one
                                        // each tick, so a StateChange is raised on every tick as a
                                        // heartbeat.
                                        prog=currentProgress+1;
                                        break;
                                    case LicenseStatus.Rejected:
                                        state=ConnectState.NeedLicense;
                                        continue;
                                    case LicenseStatus.Unverified:
                                    case LicenseStatus.Verified:
                                        state=ConnectState.Connecting;
                                        Invoker.Invoke(new Invoker.V(Connect));
                                        break;
                                }
                                break;
                            
                            case ConnectState.Connecting:
                                // Connected and ConnectError end the wait. Idle and Connecting
                                // only pass on StartProgress values, and the comparison keeps an
                                // unchanged value from being copied again.
                                switch(slurpee.Status) {
                                    case SlurpeeStatus.Connected:
                                        state=ConnectState.Connected;
                                        continue;
                                    case SlurpeeStatus.ConnectError:
                                        state=ConnectState.ConnectError;
                                        // Clearing Detected on the device makes the retry path go
                                        // through discovery before connecting again.
                                        Selected.ConnectError();
                                        continue;
                                    case SlurpeeStatus.Idle:
                                    case SlurpeeStatus.Connecting:
                                        if(currentProgress!=connectProgress)
                                            prog=connectProgress;
                                        break;
                                }
                                break;

                            // Example: connectCountdown 11 reports 10, 9, down to 1 on successive
                            // ticks; on the next tick it reaches 0, resets to 11, and with
                            // discoveryCountdown 0 the shared step below starts a scan at once, so
                            // the tick ends in Discovering, not SelectNoDetect.
                            case ConnectState.ConnectError:
                                //
                                // Count down before retrying
                                if(--connectCountdown>0) {
                                    prog=connectCountdown;
                                } else {
                                    connectCountdown=11; // Wait a few sec before discovering again
                                    discoveryCountdown=0; // Redisocover immediately
                                    state=ConnectState.SelectNoDetect;
                                    doDiscover=true;
                                }
                                break;
                        }
                        //
                        // Handle various events trapped above
                        if(doDiscover) {
                            // Example: after a finished scan set the countdown to 11, a tick that
                            // wants discovery leaves 10 and reports it as progress; the scan
                            // starts when the value drops to 0 or below, and the state is forced
                            // to Discovering.
                            if(--discoveryCountdown<=0) {
                                discovery.DiscoverSlurpees();
                                state=ConnectState.Discovering;
                                prog=0;
                            } else {
                                prog=discoveryCountdown;
                            }
                        }
                    }
                    //
                    // Fire events if state has changed
                    if(state!=currentState || prog!=currentProgress) {
                        // Reached only when the tick's final state or progress differs from what
                        // was last reported; the event is raised outside locker, so a handler that
                        // calls back into this class cannot deadlock on it.
                        Tracer.FormatIf(Tracer.CONNECTION, "Connection State: {0}[{1}]->{2}[{3}]",
                                        currentState,currentProgress,state,prog);
                        currentState=state;
                        currentProgress=prog;
                        OnStateChange(state,prog);
                    }
                    //
                    // Sleep for a bit
                    wakeEvent.Reset();
                    // Any handler that sets the event after the Reset ends this wait early;
                    // otherwise one TickInterval passes.
                    wakeEvent.WaitOne(TickInterval,false);
                }
            } catch (ThreadAbortException) {
            } catch(Exception ex) {
                // Any other exception is reported to the engine and ends the watchdog for good
                // until Start creates a new one.
                Engine.UnexpectedException(ex);
            } finally {
                Tracer.TraceIf(Tracer.CONNECTION,"ConnectionManager thread ending");
            }
        }

        /// <summary>
        /// Wakes the watchdog so the next tick runs at once; it does not change state itself.
        /// </summary>
        private void InterruptWait()
        {
            wakeEvent.Set();
        }
        
        /// <summary>
        /// Uses whatever is selected when it runs, which may differ from the device the watchdog
        /// judged.
        /// </summary>
        private void Connect()
        {
            if(Selected!=null)
                slurpee.Connect(Selected.Info);
        }
        
        /// <summary>
        /// Returns false only when nothing is selected; any key that fails IsValidLicense or
        /// ParseLicense throws, so callers never see false for a bad key.
        /// </summary>
        private bool VerifyLicenseKey(string key)
        {
            if(Selected==null)
                return false;
            SlurpeeInfo info=Selected.Info.Clone();
            String serial=null;
            byte[] keyData;
            // Both checks must pass; the parsed serial, not the selected device's serial, names
            // the stored value.
            if(!info.IsValidLicense(key) || !SlurpeeInfo.ParseLicense(key, out serial, out keyData))
                throw new ArgumentException("Invalid license key","key");
            // The key is stored under the device serial so DiscoveredRenbelix.CheckLicense finds
            // it when the device is next seen.
            Engine.GetEngine().Config.SetReg("Slurpee."+serial,Convert.ToBase64String(keyData));
            return true;
        }

        private void discovery_ScanProgress(RemoteEventArgs args)
        {
            InterruptWait();
        }

        private void discovery_NewRenbelix(RemoteEventArgs args)
        {
            InterruptWait();
        }
        
        private void slurpee_StatusChange(RemoteEventArgs args)
        {
            InterruptWait();
        }

        /// <summary>
        /// The first argument carries the connect progress as an int; it is stored for the
        /// Connecting state to report.
        /// </summary>
        private void slurpee_StartProgress(RemoteEventArgs args)
        {
            int progress=(int)args.Args[0];
            connectProgress=progress;
            InterruptWait();
        }
        
        private void selectedRenbelix_InfoChange(RemoteEventArgs args)
        {
            InterruptWait();
        }

        private void selectedRenbelix_StateChange(RemoteEventArgs args)
        {
            InterruptWait();
        }

        /// <summary>
        /// Runs on the thread raising Suspending and blocks it for two seconds after asking the
        /// device to disconnect. The suspended flag holds the watchdog in NoSelectNoDetect once it
        /// notices the lost connection.
        /// </summary>
        private void engine_Suspending(Object sender, EventArgs e)
        {
            Engine.LogEvent(Engine.LogType.Info,"ConnectionManager","Disconnecting:  Computer suspending");
            suspended=true;
            if(slurpee!=null && slurpee.IsConnected)
                slurpee.Disconnect();
            Thread.Sleep(2000);   // Give the slurpee (and others) time to disconnect
        }
        
        /// <summary>
        /// Assumes Start has already set slurpee. Clearing suspended and waking the watchdog lets
        /// it leave NoSelectNoDetect right away.
        /// </summary>
        private void engine_Resuming(Object sender, EventArgs e)
        {
            // Suspended = reset the 1 minute timeout
            slurpee.OneMinuteTimeout=true;
            Engine.LogEvent(Engine.LogType.Info,"ConnectionManager","Reconnecting:  Computer resuming");
            suspended=false;
            InterruptWait();
        }

        #region Properties
        /// <summary>
        /// Returns the upgrade URL only when a device is selected, both URL and hash are present,
        /// and Slurpee accepts the hash for that text; otherwise an empty string.
        /// </summary>
        public string UpgradeUrl
        {
            get {
                if(Selected!=null) {
                    SlurpeeInfo info=Selected.Info.Clone();
                    String url=info.UpgradeUrl;
                    String hash=info.UpgradeUrlHash;
                    if(url!=null && hash!=null && slurpee.ValidateText(url,hash))
                        return url;
                }
                return String.Empty;
            }
        }

        /// <summary>
        /// Empty when nothing is selected; otherwise whatever the device info reports, which may be
        /// null.
        /// </summary>
        public string UpgradeVersion
        {
            get {
                string version=String.Empty;
                if(Selected!=null) {
                    SlurpeeInfo info=Selected.Info.Clone();
                    version=info.UpgradeVersion;
                }
                return version;
            }
        }
        
        /// <summary>
        /// Swapping under locker detaches the old device's handlers before the new one's are
        /// attached, so events from a deselected device stop waking the watchdog. The choice is
        /// also saved to configuration for the next Start.
        /// </summary>
        public DiscoveredRenbelix Selected
        {
            get {return selectedRenbelix;}
            set {
                lock(locker) {
                    DiscoveredRenbelix renbelix=selectedRenbelix;
                    selectedRenbelix=null;
                    if(renbelix!=null) {
                        renbelix.InfoChange-=new RemoteEventHandler(selectedRenbelix_InfoChange);
                        renbelix.StateChange-=new RemoteEventHandler(selectedRenbelix_StateChange);
                    }
                    selectedRenbelix=value;
                    if(selectedRenbelix!=null) {
                        selectedRenbelix.InfoChange+=new RemoteEventHandler(selectedRenbelix_InfoChange);
                        selectedRenbelix.StateChange+=new RemoteEventHandler(selectedRenbelix_StateChange);
                    }
                    // Null clears the saved selection.
                    SelectedXml = (value==null) ? String.Empty : selectedRenbelix.Info.GetXml();
                }
                // Any assignment, even of the same device, drops an active or pending connection
                // so the watchdog reconnects to the new choice.
                if(SlurpeeStatus.Idle!=slurpee.Status) {
                    slurpee.Disconnect();
                }
                InterruptWait();
            }
        }
        
        /// <summary>
        /// XML of the selected device's info in configuration; empty means no saved selection.
        /// </summary>
        protected string SelectedXml
        {
            get { return Engine.Config.Get("ConnectionManager.Selected",String.Empty); }
            set { Engine.Config.Set("ConnectionManager.Selected",value); }
        }

        public ConnectState State
        {
            get { return currentState; }
        }

        public int Progress
        {
            get { return currentProgress; }
        }
        
        /// <summary>
        /// Stored as whole seconds, default 60; the setter truncates, so 90.7 seconds is saved as
        /// 90.
        /// </summary>
        public TimeSpan RetryInterval
        {
            get { return new TimeSpan(0,0,Engine.Config.Get("ConnectionManager.RetryInterval",60)); }
            set {  Engine.Config.Set("ConnectionManager.RetryInterval",(int)value.TotalSeconds); }
        }

        /// <summary>
        /// Length of one watchdog tick in whole seconds, default 1; the setter truncates, so values
        /// under one second are saved as 0.
        /// </summary>
        public TimeSpan TickInterval
        {
            get { return new TimeSpan(0,0,Engine.Config.Get("ConnectionManager.TickInterval",1)); }
            set {  Engine.Config.Set("ConnectionManager.TickInterval",(int)value.TotalSeconds); }
        }

        /// <summary>
        /// Reports Slurpee's error message only while its status is ConnectError; an empty string
        /// otherwise.
        /// </summary>
        public string LastError
        {
            get {
                if(slurpee.Status==SlurpeeStatus.ConnectError)
                    return slurpee.Error.Message;
                return String.Empty;
            }
        }

        /// <summary>
        /// Request flag read only in NoSelectMultiDetect, which clears it once it triggers a scan.
        /// </summary>
        public bool doRediscover
        {
            get { return rediscover;  }
            set { rediscover=value; }
        }
        #endregion
    }
    
    /// <summary>
    /// Remotable record for one discovered device: its latest info, its serial and a set of state
    /// flags, with events raised when the info or a flag changes.
    /// </summary>
    public class DiscoveredRenbelix : MarshalByRefObject
    {
        private RemoteEventHandler infoChanged;
        private RemoteEventHandler stateChanged;
        private SlurpeeInfo info;
        private string serialNo;
        private RenbelixState renbelixState=RenbelixState.None;
        private int noReplyCount=0;
        /// <summary>
        /// Prefix for configuration values holding license key data, one per serial;
        /// VerifyLicenseKey writes values with the same prefix.
        /// </summary>
        private static string strReg="Slurpee.";

        /// <summary>
        /// Detected is set only when the info came with a discovery end point. Handlers cannot be
        /// attached yet, so the events raised here reach nobody. The license flags are computed
        /// last, from the stored key and the info's license status.
        /// </summary>
        public DiscoveredRenbelix(SlurpeeInfo info)
        {
            this.info=info;
            if(info.DiscoverEndPoint!=null)
                SetState(RenbelixState.Detected);
            serialNo=info.Serial;
            UpdateInfo(info,false);
            CheckLicense();
        }

        #region Remoting
        
        /// <summary>
        /// Returning null gives the remoted object an unlimited lease, so proxies held by clients
        /// stay valid for the life of the process.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
        
        #endregion
        
        #region Events
        
        public event RemoteEventHandler InfoChange
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { infoChanged+=value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { infoChanged-=value; }
        }
        
        protected void OnInfoChange()
        {
            if(infoChanged!=null)
                infoChanged(new RemoteEventArgs(this,"InfoChange",this,EventArgs.Empty));
        }
        
        public event RemoteEventHandler StateChange
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { stateChanged+=value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { stateChanged-=value; }
        }
        
        protected void OnStateChange(RenbelixState state, bool isSet)
        {
            if(stateChanged!=null)
                stateChanged(new RemoteEventArgs(this,"StateChange",this,state,isSet));
        }
        
        #endregion

        public override string ToString()
        {
            return info.HumanName;
        }
        
        /// <summary>
        /// True only when every bit of the argument is set; a combined mask needs all its flags.
        /// </summary>
        public bool StateSet(RenbelixState state)
        {
            return ((renbelixState&state)==state);
        }

        /// <summary>
        /// Called for each reply from the device: it resets the no-reply count, marks it detected
        /// and merges the new info. The non-short-circuit |= makes both steps run; the result is
        /// true if either changed anything.
        /// </summary>
        internal bool UpdateInfo(SlurpeeInfo info)
        {
            noReplyCount=0;
            bool wasChanged=SetState(RenbelixState.Detected);
            wasChanged|=UpdateInfo(info,true);
            return wasChanged;
        }

        /// <summary>
        /// Example: with no reply in between, calls 1 through 5 raise the count from 0 to 5 and the
        /// sixth clears Detected; any later UpdateInfo resets the count.
        /// </summary>
        internal void NoReply()
        {
            //
            // If we don't hear from this Renbelix 5 times, clear the run
            // state.  It may or may not disappear from the UI.
            if(noReplyCount==5) {
                ClearState(RenbelixState.Detected);
            } else {
                noReplyCount++;
            }
        }
        
        /// <summary>
        /// Clearing Detected makes the watchdog treat the device as unseen until a discovery reply
        /// sets it again.
        /// </summary>
        internal void ConnectError()
        {
            ClearState(RenbelixState.Detected);
        }
        
        #region Properties
        
        public RenbelixState State
        {
            get { return renbelixState; }
        }

        /// <summary>
        /// Hands out info.Clone() instead of the stored field, so callers do not share this
        /// object's reference.
        /// </summary>
        public SlurpeeInfo Info
        {
            get { return info.Clone(); }
        }

        public string Serial
        {
            get { return serialNo;  }
        }
        #endregion
        
        #region Helpers
        /// <summary>
        /// A configuration switch turns off all info updates. In debug mode a time suffix is added
        /// to the name first, so otherwise identical replies no longer compare equal. Replacing the
        /// info rechecks the license flags before InfoChange fires.
        /// </summary>
        private bool UpdateInfo(SlurpeeInfo info, bool fireEvent)
        {
             if (Engine.GetEngine().Config.Get("DiscoveryUpdatesTurnedOff",0)==1)
             {
                 return false;
             }
            if (Engine.GetEngine().Config.Get("DiscoveryUpdatesDebugMode",0)==1)
              info.HumanName = info.HumanName + " [" + DateTime.Now.ToLongTimeString() + "]";

  
            if(info.SameAs(this.info))
                return false;
            
            this.info=info;
            Tracer.FormatIf(Tracer.DISCOVERY,"Info changed for {0} on server",info.HumanName);
            CheckLicense();
            if(fireEvent)
                OnInfoChange();
            return true;
        }

        /// <summary>
        /// Returns true and raises StateChange only when some bit of state was not already set.
        /// </summary>
        private bool SetState(RenbelixState state)
        {
            bool changed=((renbelixState&state)!=state);
            if(changed) {
                Tracer.FormatIf(Tracer.DISCOVERY,"DiscoveredRenbelix \"{0}\", [{1}]->true",info.HumanName,state);
                renbelixState|=state;
                OnStateChange(state,true);
            }
            return changed;
        }
        
        /// <summary>
        /// XOR flips the given bits; it clears them when all of them are set, which is the case for
        /// any single flag passed here.
        /// </summary>
        private void ClearState(RenbelixState state)
        {
            if((renbelixState&state)!=0) {
                Tracer.FormatIf(Tracer.DISCOVERY,"DiscoveredRenbelix \"{0}\", [{1}]->false",info.HumanName,state);
                renbelixState^=state;
                OnStateChange(state,false);
            }
        }
        
        /// <summary>
        /// Licensed needs stored key data and a license status of Unverified or Verified;
        /// Authorized needs Verified alone. Both flags are recomputed on every call, so either can
        /// be cleared again.
        /// </summary>
        private void CheckLicense()
        {
            String keyData=Engine.GetEngine().Config.GetReg(strReg+serialNo,String.Empty);
            // migrate a key stored under the old value name
            if(string.Empty==keyData) {
                try {
                    // Example: serial "X123456Y" gives the older name "Slurpee.XY". A short
                    // serial, a missing registry key or a failed delete all end in the catch,
                    // leaving no key.
                    string temp = "Slurpee."+serialNo.Remove(1,6);
                    RegistryKey reg=Registry.LocalMachine.OpenSubKey("SOFTWARE\\Renbelix\\Client",true);
                    keyData=(string)reg.GetValue(temp,string.Empty);
                    reg.DeleteValue(temp,false);
                    reg.Close();
                } catch { keyData=string.Empty; }
                // A key found under the older name is copied to the current name; the older value
                // was already deleted above.
                if(keyData!=string.Empty)
                    Engine.GetEngine().Config.SetReg(strReg+serialNo,keyData);
            }
            LicenseStatus status=info.LicenseStatus;
            if(!string.Empty.Equals(keyData) && (status==LicenseStatus.Unverified || status==LicenseStatus.Verified))
                SetState(RenbelixState.Licensed);
            else
                ClearState(RenbelixState.Licensed);
            if(status==LicenseStatus.Verified)
                SetState(RenbelixState.Authorized);
            else
                ClearState(RenbelixState.Authorized);
        }

        #endregion
    }
}
