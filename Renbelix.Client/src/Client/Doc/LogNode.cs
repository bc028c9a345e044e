/*
 * Turns one activity log entry into a tree node named by a fresh GUID, with a bullet icon, its
 * parsed timestamp and localized text. The text comes from the resource key "Activity." plus the
 * entry's code, formatted with its option; if formatting throws, the exception goes to the engine
 * and the text becomes "Exception: " plus the code. Each property is stored in the node's indexer
 * under its own name.
 */
using System;
using System.Diagnostics;

using Renbelix.Core;
using Renbelix.Core.Activity;
using Renbelix.Protocol;
using Renbelix.Res;

namespace Renbelix.Client.Doc
{
	public class LogNode : ENode
	{
		public LogNode(ENode parent, LogEntry entry) : base(parent, Guid.NewGuid().ToString())
		{
			IconIndex = Resources.ShellImages.ForSpecial("bullet");
			Date = new SortableDate(DateTime.Parse(entry.Timestamp));
			LogEntry = entry;
			
			String text = "Activity." + entry.Code;
			
			try
			{
				text = Resources.Format(text, entry.Option);
			}
			catch (Exception x)
			{
				Engine.SuspiciousException(x);
				text = "Exception: " + entry.Code;
			}
			
			LogText = text;
		}
		
		public LogEntry LogEntry
		{
			get { return this["LogEntry"] as LogEntry; }
			set { this["LogEntry"] = value; }
		}
		
		public SortableDate Date
		{
			get { return (SortableDate)this["Date"]; }
			set { this["Date"] = value; }
		}
		
		public string LogText
		{
			get { return this["LogText"] as String; }
			set { this["LogText"] = value; }
		}
	}
}
