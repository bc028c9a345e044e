using System;
using System.Collections;
using System.IO;
using System.Xml;
using System.Resources;

using Renbelix.Util;
using Renbelix.Core;
using Renbelix.Res;
using Renbelix.Win32;
using Renbelix.Protocol;

namespace Renbelix.Client.Util
{
	///<summary>help wizard suggest files for backup to user</summary>
	public class RecommendedBackupsManager
	{
		private SortedList info;
		private Hashtable pathMap;

		public RecommendedBackupsManager( )
		{    
			info = new SortedList();
			pathMap = new Hashtable();
		}

		public String GetRecommendedRestorePath( RestoreInfo info )
		{
			if( info.RestoreType == RestoreType.PLACE_DEFAULT || info.RestoreType == RestoreType.PLACE_CSIDL ){
				if( info.SystemSpecialFolderID != null ){
					// The special folder ID is parsed by enum name, ignoring case. A name that is
					// not in Environment.SpecialFolder throws instead of returning null.
					return Environment.GetFolderPath( (Environment.SpecialFolder) Enum.Parse( typeof(Environment.SpecialFolder), info.SystemSpecialFolderID, true ) );
				}
			}
			return null;
		}

		/// <summary>
		/// return backup type, path etc, for a given display name
		/// </summary>
		/// <param name="displayName"></param>
		/// <returns></returns>
		public RestoreInfo GetRestoreInfoForDisplayName( String displayName )
		{
			BackupFolderInfo b = (BackupFolderInfo) info[ displayName ];
			if( b != null && b.specialAppID == null ){
				// This reports PLACE_CSIDL with the stored csidl_value. Entries built from
				// SpecialAppID, where csidl_value stays 0, fall through to PLACE_NEW.
				return new RestoreInfo( RestoreType.PLACE_CSIDL, null, b.csidl_value, displayName );
			}
			return new RestoreInfo( RestoreType.PLACE_NEW, null, null, displayName );
		}

		/// <summary>
		/// As above, but with a path rather than ambiguous display name
		/// </summary>
		public RestoreInfo GetRestoreInfoForFolderPath( String path )
		{
			String displayName = GetDisplayNameForPath( path );
			if( displayName != null ){
				return GetRestoreInfoForDisplayName( displayName );
			}
			// displayName is always null here.
			return new RestoreInfo( RestoreType.PLACE_NEW, null, null, displayName );
		}

		/// <summary>
		/// Return the display name (if any) for a given path
		/// If no display name found, null will be returned.
		/// </summary>
		public String GetDisplayNameForPath( String path )
		{
			// Keys are stored lowercased by InitFromXml, so lookups here ignore case. A null path
			// throws.
			return (String) pathMap[path.ToLower()];
		}

		public void Init(string configFile)
		{
			if(configFile==null)
			{
				InitUsingDefaults();
			}
			else
			{
				InitFromXMLFile(configFile);
			}
		}


		public void SaveToXMLFile(string configFile)
		{
			try
			{
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.AppendChild( xmlDocument.CreateComment( "Config file: " + configFile) );

				XmlNode data = xmlDocument.AppendChild(xmlDocument.CreateElement("Data"));  
				for (int i=0; i<info.Count ; i++)
				{
					XmlElement folder = xmlDocument.CreateElement("Folder");
					BackupFolderInfo bfi = (BackupFolderInfo) info.GetByIndex(i);
					bfi.PopulateXmlElement( folder );
					data.AppendChild(folder);
				}

				// This overwrites the config file. Any exception is reported to the engine rather
				// than thrown, so callers cannot tell that the save failed.
				XmlTextWriter xmlFile = new XmlTextWriter( configFile, System.Text.Encoding.UTF8 );
				xmlFile.Formatting = Formatting.Indented;
				xmlFile.WriteStartDocument();
				xmlDocument.WriteTo(xmlFile);
				xmlFile.Close();
			} catch (Exception x) {
				Engine.GetEngine().UnexpectedException( x );
			}
		}

		// Clear out our already defined known files
		public void Clear()
		{
			// Only the name list is cleared; pathMap keeps old paths, so path lookups may still
			// return names from an earlier load.
			info.Clear();
		}

		public BackupFolderInfo GetAt(int index)
		{
			return (BackupFolderInfo) this.Items.GetByIndex(index);
		}


		// init handling
		protected void InitUsingDefaults(){
			InitFromXml( Resources.GetXml( "DefaultSuggestedBackups.xml" ) );
		}

		protected void InitFromXml( XmlDocument doc )
		{
			// failure on one bfi (i.e., bad xml, or non existent folder) should 
			// not scuttle the process of constructing the remainder correctly 

			this.Clear();

			foreach(XmlNode x in doc.SelectNodes("/Data/Folder"))
			{
				// Each Folder element is handled on its own, so one bad entry only drops that
				// entry.
				try{
					XmlElement el = (XmlElement)x;
					BackupFolderInfo bfi = new BackupFolderInfo( el );
					if( bfi.existsOnThisSystem ){
						// Entries are keyed by display name, so a duplicate name silently replaces
						// the earlier entry.
						this[ bfi.name ] = bfi;
						// Only folders that exist are mapped, so GetDisplayNameForPath finds
						// nothing for entries skipped above. A later entry with the same path
						// replaces the earlier display name.
						pathMap[ bfi.path.ToLower() ] = bfi.name;
					} else {
						Tracer.FormatIf( Tracer.GUI, 
							"{0} ({1}) does not exist on this system, not adding to recommended backups list. [{2}]",
							bfi.ourID, bfi.name, el.InnerXml );
					}
				}
				catch( Exception ex )
				{
					Tracer.FormatIf( Tracer.GUI, "Exception {0} - malformed xml document?  Continuing...", ex );
				}
			}
		}

		/// <summary>
		/// loads information from the given config file, if it exists.
		/// </summary>
		public void InitFromXMLFile(string configFile)
		{
			if( File.Exists( configFile ) )
			{
				XmlTextReader xmlTextFileReader = new XmlTextReader(configFile);
				// Prohibit DTDs so the config file cannot pull in external entities.
				xmlTextFileReader.DtdProcessing = DtdProcessing.Prohibit;
				try
				{
					XmlDocument doc = new XmlDocument();
					doc.Load(xmlTextFileReader);
					InitFromXml( doc );
				}
				finally
				{
					xmlTextFileReader.Close();
				}
			}
		}

		protected static String BuildSpecialFolderName( String format, Environment.SpecialFolder specialFolderID, String extraInfo )
		{
			string path = Environment.GetFolderPath( specialFolderID ); 
			
			// GetFolderPath returns an empty string when the folder is not present. That is turned
			// into an exception, which the caller treats as "does not exist".
			if( path == String.Empty ){
				throw new ArgumentOutOfRangeException( "specialFolderID", specialFolderID, "Folder does not exist on this system" );
			}

			// For example, format "{0}\Mail" with path "C:\Users\x\AppData" gives
			// "C:\Users\x\AppData\Mail". The extraInfo value fills {1}.
			return String.Format( format, path, extraInfo );
		}

		public SortedList Items{
			get{
				return info;
			} 
		}

		/// <summary>
		/// Whether path lies inside parent: a case-insensitive prefix match on parent plus a
		/// separator (\ or /), so "C:\Docs2" is not inside "C:\Docs".
		/// </summary>
		public static bool IsInside(string path, string parent)
		{
			string prefix = parent.ToLower().TrimEnd('\\', '/');
			string lowered = path.ToLower();
			return lowered.StartsWith(prefix + "\\") || lowered.StartsWith(prefix + "/");
		}

		public string[] SelectedPaths{
			get{
				ArrayList result = new ArrayList();
				for(int i=0; i<info.Count; i++)
				{
					BackupFolderInfo bfi = (BackupFolderInfo) info.GetByIndex(i);
					if( bfi.selected ){
						Tracer.FormatIf( Tracer.GUI, "SelectedPaths: adding {0}", bfi.path);
						result.Add(bfi.path);
					}
				}

				// Filter out any selected path that lies under another selected path, so a parent
				// folder and its child are not both returned (IsInside). Removal works on a copy
				// because the loops iterate over result.
				ArrayList expanded = new ArrayList( result );

				foreach (string path in result) {
					foreach (string path2 in result) {
						if (path != path2 && IsInside(path2, path)) {
							Tracer.FormatIf( Tracer.GUI, "SelectedPaths: filtering {0}", path2);
							expanded.Remove(path2);
						}
					}
				}
				
				// Callers get null rather than an empty array when nothing is selected or survives
				// filtering.
				return (expanded.Count>0) ? (String[]) expanded.ToArray(typeof (String)) : null;
			}
		}

		// You add items to the SortedList directly  by indexing with strings
		protected object  this[string property]
		{
			get{
				return info[ property ];
			}

			set	{ 
				info[property]=value;
			}
		}
			
		public class BackupFolderInfo
		{
			public string name;        // human description     aka Documents, PC EMAIL
			public string path;        // root of path          aka mydocuments, ~:appdata
			public bool selected;    // Selected for backup   bool
			public bool warningIssued;

			public string fileClass;   // aka "Documents", "TaxData", "EMAIL"
			public int csidl_value;    // special folder id used to determine path
 			public String pathFormat;	//	optional; default "{0}"
			public String ourID;		//  global identifier (within our list) for atomic backup identifier, i.e., MS_OFFICE
			public String specialAppID; // benefit is that we can ask this class for a path to his data dir

			public AppUtils.OfficeApps officeApp = AppUtils.OfficeApps.None ;

			public Boolean existsOnThisSystem = false;

			public BackupFolderInfo(XmlElement el)
			{ 
				InitFromElement(el);
			}

			public void InitFromElement(XmlElement el)
			{
				String pathValue = null;
				specialAppID = GenUtil.GetAttributeFromElementWithDefault( el, "SpecialAppID", null );
				if( specialAppID == null ){
					pathFormat = GenUtil.GetAttributeFromElementWithDefault( el, "pathFormat", "{0}" );
					pathValue = pathFormat;

					try
					{
						// The attribute is hex, so "1c" gives 28. A missing attribute raises
						// NullReferenceException, which the outer catch handles. In that case path
						// keeps the unformatted pathFormat and existsOnThisSystem stays false.
						csidl_value = Int32.Parse( el.Attributes["csidl_hex"].Value , System.Globalization.NumberStyles.HexNumber );
						Environment.SpecialFolder specialFolderID = (Environment.SpecialFolder) csidl_value;
						
						try {
							pathValue = BuildSpecialFolderName( pathFormat, specialFolderID, "");
							existsOnThisSystem = true;
						} catch ( ArgumentOutOfRangeException x ){
							Core.Engine.SuspiciousException( x );
							existsOnThisSystem = false;
						}	
					} catch ( Exception x )
					{
						Tracer.FormatIf( Tracer.GUI, "Exception {0} - required attribute 'csidl_hex' is missing or malformed", x );
						Core.Engine.GetEngine().UnexpectedException( x );
					}
					this.path = pathValue;
				} else {
					// Entries with SpecialAppID ignore pathFormat and csidl_hex. They exist only
					// when the app reports a data path.
					this.path = AppUtils.GetSpecialAppDataPath( this.specialAppID );
					this.existsOnThisSystem = ( this.path != null );
				}

				this.name = GenUtil.GetAttributeFromElementWithDefault( el, "displayName", 
					Shell32.GetShellDisplayNameForPath( this.path ) );
				this.selected = Boolean.Parse( GenUtil.GetAttributeFromElementWithDefault( el, "selected", "false" ) );
				this.fileClass = GenUtil.GetAttributeFromElementWithDefault( el, "fileClass", null );
				// The ID defaults to the display name, so name must be set first.
				this.ourID = GenUtil.GetAttributeFromElementWithDefault( el, "RenbelixID", this.name );
				this.officeApp = (AppUtils.OfficeApps) Enum.Parse( typeof( AppUtils.OfficeApps), 
					GenUtil.GetAttributeFromElementWithDefault( el, "MSOfficeAppID", "None" ) );

				Tracer.FormatIf( Tracer.WIZARD, "Recommended Backup Entry: id={0} name={1} CSIDL={2:x} path={3}, officeApp={4}, specialApp={5}",
					this.ourID, this.name, this.csidl_value, this.path, this.officeApp, this.specialAppID ); 
			}

			public void PopulateXmlElement( XmlElement el ){
				// PopulateXmlElement reverses InitFromElement. csidl_value is written as lowercase
				// hex without a prefix so that InitFromElement can parse it back.
				el.SetAttribute( "pathFormat", this.pathFormat );
				el.SetAttribute( "csidl_hex", String.Format( "{0:x}", this.csidl_value ) );
				el.SetAttribute( "displayName", this.name );
				el.SetAttribute( "selected", this.selected.ToString() );
				el.SetAttribute( "fileClass", this.fileClass );
				el.SetAttribute( "RenbelixID", this.ourID );
				if( this.officeApp != AppUtils.OfficeApps.None ){
					el.SetAttribute( "MSOfficeAppID", this.officeApp.ToString() );
				}
				if( this.specialAppID != null )
				{
					el.SetAttribute( "SpecialAppID", this.specialAppID );
				}
			}

			public bool  FolderExists
			{
				get {
					try {
						
						// An entry tied to an Office app counts as absent when that app is not
						// installed, even if its folder exists.
						if( officeApp != AppUtils.OfficeApps.None 
								&&	AppUtils.IsOfficeAppInstalled( officeApp ) == false ){
							// if the office app isn't installed we shouldn't back it up
							return false;
						}
						
						return GenUtil.PathExists( path );
					}catch( Exception x ){
						Core.Engine.GetEngine().UnexpectedException( new Exception( 
							String.Format( "FolderExists: unexpected failure: '{0}'", this.path ), x ) );
						// The failure is reported and then rethrown, so callers still see the
						// exception.
						throw;
					}
				}
			}
		}
	} // End class
} // End namespace 
