/*
 * Keeps settings as strings in a case-insensitive sorted list that is backed by an XML file, and
 * also keeps string values in a registry key. LoadConfig reads the whole file, parses every
 * "value" element into a new list and swaps it in under a lock. Each Set that changes a value
 * writes the full list back to disk. The typed Get overloads parse the stored string on every call
 * and return the default only when the key is absent. Load and save errors go to the engine
 * instead of being thrown.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Text;
using Microsoft.Win32;
using System.Xml;

namespace Renbelix.Core
{
	/// <summary>
	/// Deriving from MarshalByRefObject lets callers in another application domain use this
	/// instance by reference.
	/// </summary>
	public class Config : MarshalByRefObject
	{
		/// <summary>
		/// Maps each key to its string value, with keys compared without regard to case; LoadConfig
		/// replaces the whole list.
		/// </summary>
		private SortedList    config;
		private string        filename;
		/// <summary>
		/// Backs GetReg and SetReg; only the directory/instance constructor assigns it.
		/// </summary>
		private RegistryKey key;

		public Config( DirectoryInfo path, Instance instance )
		{
			// Creates the directory if it is missing, so that a later SaveConfig can create the
			// file in it.
			path.Create();
			// For example, an instance named "main" in directory "data" gives "data\main.config".
			filename = Path.Combine( path.FullName, instance.Name + ".config" );
			config = CollectionsUtil.CreateCaseInsensitiveSortedList();

			// User instances use the current user's hive and all others use the local machine's;
			// CreateSubKey opens the key if it already exists.
			if ( InstanceType.User == instance.Type )
				key = Registry.CurrentUser.CreateSubKey( @"SOFTWARE\Renbelix\Renbelix Client" );
			else
				key = Registry.LocalMachine.CreateSubKey( @"SOFTWARE\Renbelix\Renbelix Client" );
		
			// Runs last so that filename is set; if the file is missing, the list stays empty.
			LoadConfig();
		}

		/// <summary>
		/// This constructor opens no registry key, so only the file-backed members have state to
		/// work with.
		/// </summary>
		public Config( string filename )
		{
			this.filename = filename;
			this.config   = CollectionsUtil.CreateCaseInsensitiveSortedList();

			LoadConfig();
		}

		public override string ToString()
		{
			StringBuilder lines = new StringBuilder();
			lines.AppendFormat( "Config file: {0}", filename );

			// The list is sorted, so keys print in case-insensitive order as one "key=value" line
			// each under the header.
			foreach( string key in config.Keys )
			{
				lines.AppendFormat( "\n{0}={1}", key, config[key] );
			}
			
			return lines.ToString();
		}

		/// <summary>
		/// Blocks until Notepad exits and then reloads, so edits made in the editor replace the
		/// in-memory settings.
		/// </summary>
		public void EditConfig()
		{
			Process process = Process.Start( "notepad.exe", filename );
			process.WaitForExit( );
			LoadConfig();
		}

		/// <summary>
		/// Only a missing key gives the default; stored text that is not an integer makes int.Parse
		/// throw, and the long, bool and DateTime overloads behave the same way.
		/// </summary>
		public int Get( string key, int defval )
		{
			string val = config[key] as string;
			if ( val != null )
				return int.Parse( val );
			return defval;
		}

		public long Get( string key, long defval )
		{
			string val = config[key] as string;
			if ( val != null )
				return long.Parse( val );
			return defval;
		}

		public bool Get( string key, bool defval )
		{
			string val = config[key] as string;
			if ( val != null )
				return bool.Parse( val );
			return defval;
		}

		public string Get( string key, string defval )
		{
			string val = config[key] as string;
			if ( val != null )
				return val;
			return defval;
		}
		
		/// <summary>
		/// DateTime.Parse uses the current culture, the same one Set(DateTime) formats with.
		/// </summary>
		public DateTime Get( string key, DateTime defVal )
		{
			string val = config[key] as string;
			if ( val != null )
				return DateTime.Parse( val );
			return defVal;
		}

		public void Set( string key, string val )
		{
			lock( config )
			{
				// The file is written only when the value changes, so setting "5" twice saves
				// once; Equals is case-sensitive, so changing "abc" to "ABC" does save.
				string oldVal = config[key] as string;
				if ( oldVal == null || ! oldVal.Equals( val ) )
				{
					config[ key ] = val;
					// SaveConfig locks config again; C# locks are reentrant, so this nested lock
					// does not block.
					SaveConfig();
				}
			}
		}

		public void Set( string key, int val )
		{
			Set( key, val.ToString() );
		}

		public void Set( string key, long val )
		{
			Set( key, val.ToString() );
		}

		public void Set( string key, bool val )		
		{
			Set( key, val.ToString() );
		}

		/// <summary>
		/// The default ToString format has no fractional seconds, so a value read back through Get
		/// has lost any milliseconds.
		/// </summary>
		public void Set( string key, DateTime val )
		{
			Set( key, val.ToString() );
		}

		public string GetReg( string key, string defval )
		{
			// Non-string registry values, such as DWORDs, fail the "as string" cast and give the
			// default.
			string val = this.key.GetValue( key ) as string;
			if ( val != null )
				return val;
			return defval;
		}

		public void SetReg( string key, object val )
		{
			// Every value is stored as a registry string, which is the only kind the GetReg
			// overloads read back.
			this.key.SetValue( key, val.ToString() );
		}

		public bool GetReg( string key, bool defval )
		{
			string val = this.key.GetValue( key ) as string;
			if ( val != null )
				return bool.Parse( val );
			return defval;
		}
		
		/// <summary>
		/// Unlike the bool overload, malformed text here is reported as benign and the default is
		/// returned.
		/// </summary>
		public int GetReg( string key, int defval )
		{
			string val = this.key.GetValue( key ) as string;
			try
			{
				return ( val == null ? defval : int.Parse( val ) );
			}
			catch ( Exception ex )
			{
				Engine.BenignException( ex );
			}
			return defval;
		}
		
		private void SaveConfig()
		{
			FileStream configFile = null;

			try
			{
				// The entries are copied under the lock so that building the XML works from a
				// fixed snapshot.
				DictionaryEntry [] configCopy = null;
				lock( config )
				{
					configCopy = new DictionaryEntry [config.Count];
					config.CopyTo( configCopy, 0 );
				}
			
				XmlDocument doc = new XmlDocument();
				// The document is a comment naming the path, then a "config" root holding one
				// "value" element per entry, with the key as an attribute and the value as text.
				doc.AppendChild( doc.CreateComment( "Config file: " + filename ) );
				XmlNode configNode = doc.AppendChild( doc.CreateElement( "config" ) );
			
				foreach( DictionaryEntry entry in configCopy )
				{
					XmlElement v = doc.CreateElement( "value" );
					v.SetAttribute( "key", entry.Key.ToString() );
					v.AppendChild( doc.CreateTextNode( entry.Value as string ) );
					configNode.AppendChild( v );
				}

				try{
					// The XML is formatted in memory first, so the file is truncated only after
					// formatting has succeeded; the encoding writes no BOM and throws on
					// characters it cannot encode.
					MemoryStream buffer = new MemoryStream();
					XmlTextWriter writer = new XmlTextWriter( buffer, new UTF8Encoding(false, true) );
					writer.Formatting = Formatting.Indented;
					writer.WriteStartDocument();
					doc.WriteTo( writer );
					writer.WriteEndDocument();
					writer.Close();

					// FileMode.Create overwrites any existing file, and FileShare.Read lets others
					// read it during the write.
					configFile = new FileStream( filename, FileMode.Create, FileAccess.Write, FileShare.Read );
					byte [] bytes = buffer.ToArray();
					configFile.Write( bytes, 0, bytes.Length ); 
					configFile.Close();
				}
				catch( Exception ex )
				{
					Engine.GetEngine().UnexpectedException( new ApplicationException( "Error formatting confg XML and writing to disk", ex ) );
				}
			}
			catch( Exception ex )
			{
				Engine.GetEngine().UnexpectedException( ex );
			}
			finally
			{
				try
				{
					// Closes the stream if an exception skipped the explicit Close; closing an
					// already closed FileStream has no effect.
					if ( null != configFile )
						configFile.Close();
				}
				catch( Exception ex )
				{
					Engine.SuspiciousException( ex );
				}
			}
		}

		private void LoadConfig()
		{
			FileStream configFile = null;

			try
			{
				FileInfo fi = new FileInfo( filename );

				// With no file, the current settings stay as they are: empty at construction,
				// unchanged on a later reload.
				if ( !fi.Exists )
					return;

				// FileShare.ReadWrite lets the file be opened even while another process, such as
				// the editor, holds it for writing.
				configFile = fi.Open ( FileMode.Open, FileAccess.Read, FileShare.ReadWrite );
				byte [] buffer = new byte [configFile.Length];
				configFile.Read( buffer, 0, (int)configFile.Length );
				configFile.Close();

				try{
					XmlDocument doc = new XmlDocument();
					// With the resolvers cleared and DTDs ignored, parsing fetches no external
					// resources.
					doc.XmlResolver = null;
					XmlTextReader reader = new XmlTextReader( new MemoryStream( buffer ) );
					reader.DtdProcessing = DtdProcessing.Ignore;
					reader.XmlResolver = null;
					doc.Load( reader );
					// "//value" matches value elements at any depth. A later duplicate key
					// overwrites an earlier one, and an element without a key attribute is stored
					// under the empty key.
					XmlNodeList nodeList = doc.SelectNodes( "//value" );
					SortedList newConfig = new SortedList( CaseInsensitiveComparer.Default, nodeList.Count );

					foreach( XmlNode node in nodeList )
					{
						XmlElement element = node as XmlElement;
						if ( element != null )
							newConfig[ element.GetAttribute("key") ] = element.InnerText;
					}
					// The new list is complete before the swap, and a parse error stops before
					// this point, which leaves the old settings in place.
					lock( config )
					{
						config = newConfig;
					}
				}
				catch( Exception ex )
				{
					Engine.GetEngine().UnexpectedException( new ApplicationException( "Error parsing creating DOM form config XML", ex ) );
				}
			}
			catch( Exception ex )
			{
				Engine.GetEngine().UnexpectedException( new ApplicationException( "Error load configuration file", ex ) );
			}
			finally
			{
				try
				{
					if ( null != configFile )
						configFile.Close();
				}
				catch( Exception ex )
				{
					Engine.SuspiciousException( ex );
				}
			}
		}

		public string Filename
		{
			get
			{
				return filename;
			}
		}
	}
}
