using System;
using System.IO;
using System.Collections;
using System.Runtime.Serialization.Formatters.Binary;
using Renbelix.Protocol;

namespace Renbelix.Core.Notification
{
	/// <summary>
	/// Wrapper around binary serialization of the local alert db.  Alerts are sometimes added with arguments that 
	/// are not serializable.  This wrapper is used to break down the alert structures into a safe
	/// subset of serializable types that can safely represent a summary of the alert info.
	/// </summary>
	public class AlertsPersister
	{
		private BinaryFormatter formatter = null;

		// Total disk bytes from IO
		private int saveBytes = 0;
		private int readBytes = 0;


		public AlertsPersister()
		{
			this.formatter = new BinaryFormatter();
		}

		/// <summary>
		/// Writes the alert table to the given file
		/// </summary>
		/// <param name="alerts"></param>
		/// <param name="path"></param>
		public void SaveAlerts(Hashtable alerts, string path)
		{
			// Packaging and persistence

			if (alerts == null)
				throw new ArgumentNullException("alerts", "Unable to save null alert table");

			if (path == null)
				throw new ArgumentNullException("path", "Non-null file path required");

			using (MemoryStream buffer = this.Serialize(alerts))
			{
				// The buffer's capacity can be larger than its contents, so only Length bytes are
				// written.
				int written = (int)buffer.Length;
					
					// Write to disk (single atomic write forces binary alignment to batch size)
				using (Stream file = new FileStream(path, FileMode.Create, FileAccess.Write))
				{
					// FileMode.Create truncates the file before this write, so a failure during
					// the write can leave the file partly written.
					file.Write(buffer.GetBuffer(), 0, written);
					file.Close();
				}
                
				saveBytes += written;
			}
		}

		/// <summary>
		/// Reads the alert table from the given file
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		public Hashtable ReadAlerts(string path)
		{
			// Persistence and package

			if (path == null)
				throw new ArgumentNullException("path", "Non-null file path required");

			Hashtable alerts = null;

			// Always read in whole file
			byte[] buffer = null;
			int read = 0;
			using (FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read))
			{
				read = (int)file.Length;
				buffer = new byte[read];
				// One Read call is expected to fill the whole buffer; the return value is not
				// checked.
				file.Read(buffer, 0, (int)file.Length);
				file.Close();
			}

			using (MemoryStream stream = new MemoryStream(buffer))
			{
				alerts = this.Deserialize(stream);
			}

			// Track read IO
			readBytes += read;

			return alerts;
		}


		//---------------------------------------------------------
		// Private methods

		/// <summary>
		/// The local alert db is dehydrated as two parallel arrays.  The first array is saved as a list of keys.  The second
		/// array is saved as subset of types that guarantee binary serialization.
		/// </summary>
		/// <param name="alerts"></param>
		/// <returns></returns>
		private MemoryStream Serialize(Hashtable alerts)
		{
			int count = alerts.Count;
			ArrayList keys = new ArrayList(count);
			ArrayList infos = new ArrayList(count);

			// Serialize by key
			lock (alerts)
			{
				foreach (DictionaryEntry entry in alerts)
				{
					keys.Add(entry.Key);

					AlertInfo info = (AlertInfo)entry.Value;
					// The field order here must match the indexes that Deserialize reads;
					// AlertType and Action are stored as int.
					infos.Add(new object[6] { info.ID, (int) info.AlertType, (int) info.Action, info.Arguments, info.ClassID, info.Timestamp });
				}
			}
            
            // Create stream large enough to avoid buckets and cap growth during large serialiaztions
			MemoryStream stream = new MemoryStream(256 * alerts.Count);

			// Serialize dual parallel arrays
			formatter.Serialize(stream, keys);
			// Two objects are written one after the other, and Deserialize must read them back in
			// the same order.
			formatter.Serialize(stream, infos);

			// Return results
			return stream;
		}

		/// <summary>
		/// Replaces the deserialization process for AlertInfo from the built-in FormatterServices dependecies.
		/// The local alert db is dehydrated as two parallel arrays.  The first array is saved as a list of keys.  The second
		/// array is saved as subset of types that guarantee binary serialization.  After both arrays are loaded the keys are matched 
		/// with their entries and rehydrated to the original AlertInfo structure.
		/// </summary>
		/// <param name="strm"></param>
		/// <returns></returns>
		private Hashtable Deserialize(MemoryStream strm)
		{
			// Deserialize first array
			ArrayList keyList = (ArrayList)formatter.Deserialize(strm);

			// Deserialize second array
			ArrayList serializedInfoList = (ArrayList)formatter.Deserialize(strm);

			// Unpack info reps and new up alert list
			int size = keyList.Count;
			Hashtable alertList = new Hashtable(size);

			for (int i = 0; i < size; i++)
			{
                object[] serialized = (object[])serializedInfoList[i];
                // The constructor's type is only a placeholder; the next line sets the stored
                // type.
                AlertInfo info = new AlertInfo((string) serialized[0], AlertType.Assert);
                info.AlertType = (AlertType) serialized[1];
                info.Action = (InfoAction) serialized[2];
                info.Arguments = (ArrayList) serialized[3];
                info.ClassID = (string) serialized[4];
                info.Timestamp = (DateTime) serialized[5];
                // Entry i in the key list goes with entry i in the info list; this relies on the
                // two lists having the same order and length.
                alertList[keyList[i]] = info;                
			}

			// Return results as table of AlertInfo
			return alertList;
		}

		public int BytesSaved
		{
			get { return this.saveBytes; }
		}

		public int BytesRead
		{
			get { return this.readBytes; }
		}
	}
}
