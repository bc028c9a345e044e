using System;
using System.Collections;
using System.Threading;
using Renbelix.Core;

namespace Renbelix.Util
{
	/// <summary>
	/// ExplicitCommitConfig class is a specific app settings bliss 
	/// that allows you to cache settings until you commit the changes.
	/// You can still use the Config class for regular usage.  This class is meant 
	/// to allow explicit commit at opportune times without regular polling for new 
	/// config keys or writing every time you change a setting.
	/// 
	/// To use, simply create a new instance of this class for the specific app 
	/// you need and as long as you use these set and get operators, all settings 
	/// will remain the same until commit is called explicitly. Set assigns data
	/// to memory cache.
	/// 
	/// Multiple instances of this class can be used at any time in any app. In short,
	/// changes are not written until you call CommitChanges!
	/// </summary>
	public class ExplicitCommitConfig 
	{
		private Config config;
		private Hashtable props;
		private string basePropName;
		/// <summary>
		/// Set when a cached value changes and cleared only by a successful commit.
		/// </summary>
		private bool dirty = false;
		private Hashtable changedKeys = new Hashtable();

		public ExplicitCommitConfig() {
			config = Engine.GetEngine().Config;
			props = new Hashtable();
		}
		public string Get(String key) {
			return Get(key, "");
		}
		public string Get(String key, String defVal) {
			string var = null;
			Monitor.Enter(props);
			try {
				// The prefix is prepended here, so the cache and the underlying config both use
				// the full prefixed key. Changing the prefix later leaves earlier entries under
				// their old names.
				key = basePropName + key;
				if (!props.ContainsKey(key)) {
					// The first read caches the config value, or the default, so later reads
					// ignore outside changes until this instance is discarded.
					props[key] = config.Get( key, defVal );
				}
				var = (string)props[key];
			} finally {
				Monitor.Exit(props);
			}
			return var;			
		}
		public void Set(String key, String value) {
			Monitor.Enter(props);
			try {
				key = basePropName + key;
				// The comparison is by string value, so setting an identical value does not mark
				// the cache dirty. A key that has never been read compares against null.
				if ( (string)props[key] != value) {
					props[key] = value;
					changedKeys[key] = true;
					dirty = true;
				}
			} finally {
				Monitor.Exit(props);
			}
		}

		public void CommitChanges() {
			// This check is made outside the lock, so a Set racing with a commit may be left for
			// the next commit.
			if (dirty) {
				Monitor.Enter(props);
				try {
					// Only keys changed through Set are written back; keys that were only read
					// are left as they are in config.
					foreach (string key in changedKeys.Keys) {
						config.Set( key, (string)props[key] );
					}				
					changedKeys.Clear();
					dirty = false;
				} finally {
					Monitor.Exit(props);
				}
			}
		}

		public string this[ string key ] {
			get { return Get( key ); }
			set { Set( key, value ); }
		}

		public string BasePropertyName {
			get { return basePropName; }
			set { basePropName = value; }
		}
	}
}
