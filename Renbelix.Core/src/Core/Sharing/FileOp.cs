using System;
using System.Collections;
using System.IO;
using System.Net;

using Renbelix.Protocol;
using Renbelix.Util;

namespace Renbelix.Core.Sharing
{
	public enum FileOpType { Upload, Download, Delete }

	/// <summary>
	/// Why an operation on a local file failed, for deciding whether to retry it: Unknown (for
	/// example a file another program holds) is retried, Missing and Inaccessible are not.
	/// </summary>
	public enum FileOpClass { Unknown, Missing, Inaccessible, Nonexistent = Missing }

	/// <summary>
	/// One file transfer between this computer and the appliance, which FileMover queues and
	/// runs: an upload sends the local file to the liaison URL that the server named, a download
	/// writes the local file from what that URL returns, a delete removes the local file. Its
	/// events tell FileMover and the subscription how it went.
	/// </summary>
	[Serializable]
	public class FileOp
	{
		public enum State { Queued, Uploading, Replacing, Adding, Deleting, Uploaded, Replaced, Added, Deleted, Failed }

		public delegate void ErrorHandler(FileOp op, Exception ex, bool network);
		public delegate void SuccessHandler(FileOp op);

		[field: NonSerialized] public event ErrorHandler FileSystemError;
		[field: NonSerialized] public event ErrorHandler NetworkError;
		[field: NonSerialized] public event EventHandler StateChange;
		[field: NonSerialized] public event EventHandler Progress;
		[field: NonSerialized] public event SuccessHandler SuccessEvent;

		const int BlockSize = 64 * 1024;

		FileOpType type;
		string localFile;
		string remoteUrl;
		string token;
		Hashtable attributes;
		int timestamp;
		Hashtable confirmationCookie;
		State state = State.Queued;
		FileOpClass fileClass = FileOpClass.Unknown;
		string lastErrorText;
		int retryCount = 0;
		int percentComplete = 0;
		bool cancel = false;
		bool useShadowCopy = false;
		bool fat32Restricted = false;
		bool changed = false;

		FileOp(FileOpType type, string localFile, string token)
		{
			this.type = type;
			this.localFile = localFile;
			this.token = token;
		}

		public static FileOp Upload(string path, string url, string subId)
		{
			FileOp op = new FileOp(FileOpType.Upload, path, subId);
			op.remoteUrl = url;
			return op;
		}

		/// <param name="attributes">The file's attributes and last write time, with the keys of a
		/// FileChangeInfo.</param>
		public static FileOp Download(string path, string url, Hashtable attributes, string subId)
		{
			FileOp op = new FileOp(FileOpType.Download, path, subId);
			op.remoteUrl = url;
			op.attributes = attributes;
			return op;
		}

		/// <param name="timestamp">When the file was deleted on the server (seconds since 1970,
		/// UTC); 0 when unknown.</param>
		public static FileOp Delete(string path, string subId, int timestamp, Hashtable confirmationCookie)
		{
			FileOp op = new FileOp(FileOpType.Delete, path, subId);
			op.timestamp = timestamp;
			op.confirmationCookie = confirmationCookie;
			return op;
		}

		/// <summary>
		/// A name no other file has, for temporary files.
		/// </summary>
		public static string GetUniqueName()
		{
			return Guid.NewGuid().ToString("N");
		}

		#region properties
		public FileOpType Type
		{
			get { return type; }
		}

		public string LocalFile
		{
			get { return localFile; }
		}

		public string RemoteUrl
		{
			get { return remoteUrl; }
		}

		/// <summary>
		/// The ID of the subscription the operation is for.
		/// </summary>
		public string Token
		{
			get { return token; }
		}

		public Hashtable ConfirmationCookie
		{
			get { return confirmationCookie; }
		}

		public State CurrentState
		{
			get { return state; }
			set
			{
				state = value;
				if(StateChange != null)
					StateChange(this, EventArgs.Empty);
			}
		}

		public int RetryCount
		{
			get { return retryCount; }
			set { retryCount = value; }
		}

		/// <summary>
		/// Set to stop the operation; a cancelled operation ends Failed and is not tried again.
		/// </summary>
		public bool Cancel
		{
			get { return cancel; }
			set { cancel = value; }
		}

		/// <summary>
		/// Read the local file while ShadowCopyManager holds a shadow copy of its volume.
		/// </summary>
		public bool UseShadowCopy
		{
			get { return useShadowCopy; }
			set { useShadowCopy = value; }
		}

		public FileOpClass FileClass
		{
			get { return fileClass; }
		}

		public string LastErrorText
		{
			get { return lastErrorText; }
		}

		public bool FailedUpload
		{
			get { return type == FileOpType.Upload && state == State.Failed; }
		}

		/// <summary>
		/// The download was too large for the FAT32 drive it was to go to.
		/// </summary>
		public bool Fat32Restricted
		{
			get { return fat32Restricted; }
		}

		public int PercentComplete
		{
			get { return percentComplete; }
		}
		#endregion

		/// <summary>
		/// The local file changed while it is uploaded, so it is sent again.
		/// </summary>
		public void Changed()
		{
			changed = true;
		}

		/// <summary>
		/// Sorts the local file's failure for ProblemFiles; a file that another program holds is
		/// read through a shadow copy next time, where one can be made.
		/// </summary>
		public void ClassifyFileForRetry(Exception ex)
		{
			useShadowCopy = false;
			lastErrorText = ex.Message;
			if(ex is FileNotFoundException || ex is DirectoryNotFoundException)
				fileClass = FileOpClass.Missing;
			else if(ex is UnauthorizedAccessException)
				fileClass = FileOpClass.Inaccessible;
			else
			{
				fileClass = FileOpClass.Unknown;
				ShadowCopyManager shadow = Engine.GetEngine().GetLocalEntity("ShadowCopyManager") as ShadowCopyManager;
				useShadowCopy = ex is IOException && shadow != null && shadow.VolumeShadowCopyAvailable;
			}
		}

		/// <summary>
		/// Carries the operation out; it ends in a finished state or in Failed.
		/// </summary>
		public void Run(MoverStats stats)
		{
			percentComplete = 0;
			try
			{
				stats.Initialized();
				switch(type)
				{
					case FileOpType.Upload:
						RunUpload(stats);
						break;
					case FileOpType.Download:
						RunDownload(stats);
						break;
					case FileOpType.Delete:
						RunDelete();
						break;
				}
			}
			catch(Exception e)
			{
				Tracer.FormatIf(Tracer.FILE_MOVER, "{0} of '{1}' failed: {2}", type, localFile, e.Message);
				if(!cancel)
				{
					ErrorHandler handler = e is WebException ? NetworkError : FileSystemError;
					if(handler != null)
						handler(this, e, e is WebException);
				}
				CurrentState = State.Failed;
			}
		}

		void RunUpload(MoverStats stats)
		{
			CurrentState = State.Uploading;
			ShadowCopyManager shadow = useShadowCopy ? Engine.GetEngine().GetLocalEntity("ShadowCopyManager") as ShadowCopyManager : null;
			if(shadow != null)
				shadow.BeginShadowCopyOp(localFile);
			try
			{
				do
				{
					changed = false;
					HttpWebRequest request = CreateRequest();
					request.Method = "POST";
					request.ContentType = "application/octet-stream";
					request.AllowWriteStreamBuffering = false;
					using(FileStream file = new FileStream(localFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
					{
						stats.StreamOpen();
						request.ContentLength = file.Length;
						using(Stream net = request.GetRequestStream())
							Copy(file, net, file.Length, stats);
					}
					stats.TransferDone();
					request.GetResponse().Close();
					stats.Response();
				}
				while(changed && !cancel);
			}
			finally
			{
				if(shadow != null)
					shadow.EndShadowCopyOp(localFile);
			}
			Finish(State.Uploaded);
		}

		/// <summary>
		/// Writes a temporary file beside the local file and puts it in the local file's place
		/// once all of it has come.
		/// </summary>
		void RunDownload(MoverStats stats)
		{
			bool exists = File.Exists(localFile);
			CurrentState = exists ? State.Replacing : State.Adding;
			using(WebResponse response = CreateRequest().GetResponse())
			{
				stats.StreamOpen();
				string folder = Path.GetDirectoryName(Path.GetFullPath(localFile));
				Directory.CreateDirectory(folder);
				if(response.ContentLength > uint.MaxValue && new DriveInfo(Path.GetPathRoot(folder)).DriveFormat == "FAT32")
				{
					fat32Restricted = true;
					throw new IOException(localFile + " is too large for a FAT32 drive");
				}

				string temp = Path.Combine(folder, GetUniqueName() + ".tmp");
				try
				{
					using(Stream net = response.GetResponseStream())
					using(FileStream file = File.Create(temp))
						Copy(net, file, response.ContentLength, stats);
					stats.TransferDone();
					if(exists)
						File.Delete(localFile);
					File.Move(temp, localFile);
				}
				finally
				{
					if(File.Exists(temp))
						File.Delete(temp);
				}
			}

			if(attributes != null)
				SetAttributes(localFile, attributes);
			stats.Response();
			Finish(exists ? State.Replaced : State.Added);
		}

		/// <summary>
		/// Gives the file the server's last write time and attributes (the keys of a FileChangeInfo).
		/// </summary>
		internal static void SetAttributes(string path, Hashtable attributes)
		{
			FileChangeInfo info = new FileChangeInfo(attributes);
			if(info.LastWriteTime != 0)
				File.SetLastWriteTimeUtc(path, GenUtil.Epoch.AddSeconds(info.LastWriteTime));
			if(info.Attributes != 0)
				File.SetAttributes(path, (FileAttributes)info.Attributes);
		}

		/// <summary>
		/// A local file written after the server's delete is a newer change, and stays.
		/// </summary>
		void RunDelete()
		{
			CurrentState = State.Deleting;
			if(File.Exists(localFile))
			{
				if(timestamp != 0 && File.GetLastWriteTimeUtc(localFile) > GenUtil.Epoch.AddSeconds(timestamp))
				{
					cancel = true;
					CurrentState = State.Failed;
					return;
				}
				File.Delete(localFile);
			}
			Finish(State.Deleted);
		}

		HttpWebRequest CreateRequest()
		{
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(remoteUrl);
			request.Proxy = GlobalProxySelection.GetEmptyWebProxy();
			request.KeepAlive = true;
			request.ServicePoint.Expect100Continue = false;
			return request;
		}

		void Copy(Stream from, Stream to, long length, MoverStats stats)
		{
			byte[] buffer = new byte[BlockSize];
			long done = 0;
			int read;
			stats.TransferStart();
			while((read = from.Read(buffer, 0, buffer.Length)) > 0)
			{
				if(cancel)
					throw new OperationCanceledException();
				to.Write(buffer, 0, read);
				done += read;
				stats.Bytes(read);
				if(length > 0)
					percentComplete = (int)(done * 100 / length);
				stats.BeginProgress();
				if(Progress != null)
					Progress(this, EventArgs.Empty);
				stats.EndProgress();
			}
		}

		void Finish(State finished)
		{
			percentComplete = 100;
			CurrentState = finished;
			if(SuccessEvent != null)
				SuccessEvent(this);
		}
	}
}
