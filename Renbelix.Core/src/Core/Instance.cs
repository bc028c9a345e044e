using System;
using System.IO;
using System.Threading;
using System.Security.Principal;

namespace Renbelix.Core
{
	/// <summary>
	/// This class provides locking primitives to allow only a single non-user instance
	/// of the application and a single instance per user.
	/// </summary>
	public class Instance : IDisposable
	{
        string appName;
        InstanceType type;
        Mutex userMutex;
        Mutex appMutex;
        FileStream userFile;
        FileStream appFile;
        bool userPrimary = false;
        bool appPrimary = false;

        static Object mutexLock = new Object();

        /// <summary>
        /// Constructs a new instance of the Instance class 
        /// </summary>
        public Instance(string appName, InstanceType type)
		{
            this.appName = appName;
            this.type = type;

            // Attempt to apply the user lock if required
            if (Type == InstanceType.User)
            {
                try
                {
                    // Ownership is granted only if this call creates the mutex, so userPrimary
                    // also tells whether this thread owns it.
                    userMutex = new Mutex(true, UserMutexName, out userPrimary);
                    userPrimary = LockFile(userPrimary, UserMutexName, ref userMutex, ref userFile);
                }

                catch
                {
                    userPrimary = false;
                }
            }

            // Attempt to apply app lock (if user or system)
            if (userPrimary || Type == InstanceType.System)
            {
                try
                {
                    appMutex = new Mutex(true, AppMutexName, out appPrimary);
                    appPrimary = LockFile(appPrimary, AppMutexName, ref appMutex, ref appFile);
                }

                catch
                {
                    appPrimary = false;
                }
            }
        }

        /// <summary>
        /// The instance class finalizer.
        /// </summary>
        ~Instance()
        {
            Dispose();
        }

        /// <summary>
        /// Untility method to check whether or not any process for the specified application
        /// is running anywhere on the machine.
        /// </summary>
        public static bool IsAppRunning(string appName)
        {
            bool createdNew = false;

            try
            {
                Mutex mutex;

                // Serializes the probe within this process so two probes cannot see each other's
                // short-lived mutex.
                lock (mutexLock)
                {
                    // The out value is true only when this call created the mutex. Initial
                    // ownership is granted only in that case, so only then is there anything to
                    // release.
                    mutex = new Mutex(true, GetMutexName(appName), out createdNew);

                    if (createdNew)
                    {
                        mutex.ReleaseMutex();
                    }

                    mutex.Close();

                    // Under Mono the mutex shows only the holders in this process; a holder in
                    // another process shows in the lock file.
                    if (createdNew && Environment.OSVersion.Platform == PlatformID.Unix)
                    {
                        FileStream file = OpenLockFile(GetMutexName(appName));
                        createdNew = file != null;
                        if (file != null) file.Close();
                    }
                }
            }

            catch
            {
            }

            // True when the mutex already existed, meaning some other holder of the app lock is
            // alive.
            return !createdNew;
        }

        /// <summary>
        /// Blocks until this instance becomes the primary
        /// </summary>
        public bool BecomeAppPrimary(int timeoutSeconds)
        {
            // Polls in one-second steps, so a timeout of 5 waits about 5 seconds. Zero or less
            // returns the current state without waiting.
            for (int wait = 0; !appPrimary && wait < timeoutSeconds; wait++)
            {
                // The mutex is created again on each pass until creation succeeds. Otherwise the
                // loop sleeps and retries.
                if (appMutex == null)
                {
                    try
                    {
                        appMutex = new Mutex(true, AppMutexName, out appPrimary);
                        appPrimary = LockFile(appPrimary, AppMutexName, ref appMutex, ref appFile);
                    }

                    catch
                    {
                        appPrimary = false;
                    }
                }

                if (appPrimary)
                {
                    break;
                }

                if (appMutex != null)
                {
                    try
                    {
                        appPrimary = LockFile(appMutex.WaitOne(1000, false), AppMutexName, ref appMutex, ref appFile);
                    }

                    catch
                    {
                        appPrimary = false;
                    }
                }
                else
                {
                    Thread.Sleep(1000);
                }
            }

            return appPrimary;
        }

        /// <summary>
        /// Dispose of the singleton.
        /// </summary>
        public void Dispose()
        {
            // Release the system mutex
            if (appMutex != null)
            {
                try
                {
                    // Throws when this thread does not own the mutex, as in a secondary instance
                    // or on the finalizer thread. The catch lets Close still run.
                    appMutex.ReleaseMutex();
                }

                catch
                {
                }

                try
                {
                    appMutex.Close();
                }

                catch
                {
                }

                appMutex = null;
            }

            // Closing a lock file frees its lock for other processes
            if (appFile != null)
            {
                appFile.Close();
                appFile = null;
            }

            // Release the mutex
            if (userMutex != null)
            {
                try
                {
                    userMutex.ReleaseMutex();
                }

                catch
                {
                }

                try
                {
                    userMutex.Close();
                }

                catch
                {
                }

                userMutex = null;
            }

            if (userFile != null)
            {
                userFile.Close();
                userFile = null;
            }
        }

        /// <summary>
        /// Retrieves the application name
        /// </summary>
        public string Name
        {
            get
            {
                return appName;
            }
        }

        /// <summary>
        /// Retrieves the instance type
        /// </summary>
        public InstanceType Type
        {
            get
            {
                return type;
            }
        }

        /// <summary>
        /// Retrieves the instance state (app, user or secondary)
        /// </summary>
        public InstanceState State
        {
            get
            {
                // App lead is checked first, so a copy holding both locks reports AppPrimary.
                if (appPrimary)
                {
                    return InstanceState.AppPrimary;
                }

                if (userPrimary)
                {
                    return InstanceState.UserPrimary;
                }

                return InstanceState.Secondary;
            }
        }

        string UserMutexName
        {
            get
            {
                // For user U and app A this gives Global\U.A.vendor.example, which is a separate
                // lock per signed-in user.
                return GetMutexName(Environment.UserName + "." + appName); 
            }
        }

        string AppMutexName
        {
            get
            {
                return GetMutexName(appName);
            }
        }

        /// <summary>
        /// Under Mono a named mutex is seen by its own process only, so on Unix an owned mutex
        /// counts as held only while this process also locks the lock file of its name, which
        /// every process sees and which the system frees when the process ends. When another
        /// process holds that file, the mutex is released and closed.
        /// </summary>
        static bool LockFile(bool owned, string name, ref Mutex mutex, ref FileStream file)
        {
            if (!owned || Environment.OSVersion.Platform != PlatformID.Unix)
            {
                return owned;
            }

            file = OpenLockFile(name);
            if (file == null)
            {
                mutex.ReleaseMutex();
                mutex.Close();
                mutex = null;
            }

            return file != null;
        }

        /// <summary>
        /// Opens and locks the lock file in the temp folder for the named mutex; null when
        /// another process holds it.
        /// </summary>
        static FileStream OpenLockFile(string name)
        {
            FileStream file = null;

            try
            {
                file = new FileStream(Path.Combine(Path.GetTempPath(), name.Replace('\\', '.') + ".lock"),
                    FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
                file.Lock(0, 1);
                return file;
            }

            catch
            {
                if (file != null) file.Close();
                return null;
            }
        }

        static string GetMutexName(string prefix)
        {
            // Note; the "Global\" prefix is to allow systemwide mutexes

            return string.Format("Global\\{0}.vendor.example", prefix); 
        }
    }
}
