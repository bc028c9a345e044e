using System;
using System.Collections;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Messaging;

namespace Renbelix.Channels.Pipe
{
	/// <summary>
	/// Remoting channel over a local pipe. It serves the objects published in this process at
	/// pipe://&lt;pipe&gt;/&lt;uri&gt; and reaches those of other processes the same way, so a
	/// process that passes a callback along also receives the calls on it. Properties: "name" (the
	/// channel's name) and "pipe" (the pipe it serves). The transport is the framework's
	/// IpcChannel, which knows pipe://X/Y as ipc://X/Y.
	/// </summary>
	public class PipeChannel : IChannelSender, IChannelReceiver
	{
		private const string Scheme = "pipe://";

		private IpcChannel	ipc;
		private string		name;

		public PipeChannel(IDictionary properties, IClientChannelSinkProvider clientSinkProvider, IServerChannelSinkProvider serverSinkProvider)
		{
			name = (string)properties["name"];

			IDictionary ipcProperties = new Hashtable();
			ipcProperties["name"] = name;
			ipcProperties["portName"] = properties["pipe"];
			try
			{
				ipc = new IpcChannel(ipcProperties, clientSinkProvider, serverSinkProvider);
			}
			catch (Exception e)
			{
				throw new PipeIOException("Unable to open pipe " + properties["pipe"], e);
			}
		}

		public string ChannelName
		{
			get { return name; }
		}

		public int ChannelPriority
		{
			get { return ipc.ChannelPriority; }
		}

		public object ChannelData
		{
			get { return ipc.ChannelData; }
		}

		public string Parse(string url, out string objectUri)
		{
			return ipc.Parse(ToIpc(url), out objectUri);
		}

		public IMessageSink CreateMessageSink(string url, object remoteChannelData, out string objectUri)
		{
			IMessageSink sink = ipc.CreateMessageSink(ToIpc(url), remoteChannelData, out objectUri);
			return sink == null ? null : new UrlMapper(sink);
		}

		public string[] GetUrlsForUri(string objectUri)
		{
			return ipc.GetUrlsForUri(objectUri);
		}

		public void StartListening(object data)
		{
			ipc.StartListening(data);
		}

		public void StopListening(object data)
		{
			ipc.StopListening(data);
		}

		private static string ToIpc(string url)
		{
			if (url != null && url.StartsWith(Scheme))
				return "ipc://" + url.Substring(Scheme.Length);
			return url;
		}

		/// <summary>
		/// Hands each message on to the transport with its pipe:// address in the ipc:// form.
		/// </summary>
		private class UrlMapper : IMessageSink
		{
			private IMessageSink next;

			public UrlMapper(IMessageSink next)
			{
				this.next = next;
			}

			public IMessageSink NextSink
			{
				get { return next; }
			}

			public IMessage SyncProcessMessage(IMessage msg)
			{
				Map(msg);
				return next.SyncProcessMessage(msg);
			}

			public IMessageCtrl AsyncProcessMessage(IMessage msg, IMessageSink replySink)
			{
				Map(msg);
				return next.AsyncProcessMessage(msg, replySink);
			}

			private static void Map(IMessage msg)
			{
				msg.Properties["__Uri"] = ToIpc(msg.Properties["__Uri"] as string);
			}
		}
	}
}
