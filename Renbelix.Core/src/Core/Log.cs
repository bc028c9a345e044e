/*
 * Appends one timestamped XML element per line to a log file in a given directory, creating that
 * directory when constructed. Each WriteEntry first calls Roll: a file of 1,000,000 bytes or more
 * is copied over the single "_1" backup and then deleted, so only one older generation is kept.
 * Writes and rolls are serialized by locking the instance.
 */
using System;
using System.IO;
using System.Xml;
using System.Diagnostics;
using System.Collections.Generic;
using System.Management;

namespace Renbelix.Core
{
	public class Log : MarshalByRefObject
	{
	    private string filename;
		private string rollfilename;

		public Log(DirectoryInfo path, string name)
		{
		    path.Create();
            filename = Path.Combine(path.FullName, name + ".log");
			rollfilename = Path.Combine(path.FullName, name + "_1.log");
		}
		
		public void EditLog()
		{
			Process.Start("notepad.exe", filename);
		}

	    public void WriteEntry(string text, params string[] attributes)
		{
			lock (this)
			{
				Roll();

				XmlDocument doc = new XmlDocument();
				XmlElement entry = doc.CreateElement("entry");
				entry.SetAttribute("dateTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"));
                foreach (string ia in attributes)
                {
                    // Split at the first '=' only, so "path=a=b" gives the attribute "path" with
                    // the value "a=b".
                    string[] sa = ia.Split("=".ToCharArray(), 2);
                    entry.SetAttribute(sa[0], sa[1]);
                }
				entry.AppendChild(doc.CreateTextNode(text));
			
				lock (this)
				{
					StreamWriter writer = new StreamWriter(filename, true);
					// The file is a series of one-line XML fragments, not a single XML document.
					writer.WriteLine(entry.OuterXml);
					writer.Close();
				}
			}
		}

		public string Filename
		{
			get { return filename; }
		}

		public string RollFilename
		{
			get { return rollfilename; }
		}

		private void Roll()
		{
			lock (this)
			{
				FileInfo fileInfo = new FileInfo(Filename);
				if (!fileInfo.Exists || fileInfo.Length < 1000000)
				    return;

				try
				{
					// The copy comes before the delete, so if the copy throws, the current file
					// stays in place.
					fileInfo.CopyTo(RollFilename, true);
					fileInfo.Delete();
				}
				catch (Exception ex)
				{
					Engine.SystemLogEvent(EventLogEntryType.Error, "Unable to rotate event log: " + ex.Message, 0);
				}
			}
		}
	}
}
