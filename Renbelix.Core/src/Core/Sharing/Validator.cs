/*
 * Decides whether a file or folder should be watched. An item is rejected if its full path cannot
 * be built, if its name fails the long-Unicode test, or if its filter result carries any denied
 * flag, and the reason is traced for path and filter rejections. The SafeFullName helpers build a
 * display path for those traces even when the item's own path properties throw.
 */
using System;
using System.IO;

using Renbelix;
using Renbelix.Util;

using Renbelix.Core.Eventing;
using Renbelix.Core.Sync;
using Renbelix.Core.Sharing.Filters;

namespace Renbelix.Core.Sharing
{
	public class Validator : IWatchValidator
	{
		/// <summary>
		/// Any one of these flags in a filter result rejects the item; for example, a result of
		/// Hidden alone ANDs to nonzero, so ShouldWatch returns false.
		/// </summary>
		public const Filter.Results Denied =
			Filter.Results.System|
			Filter.Results.Temporary|
			Filter.Results.Hidden|
			Filter.Results.NotFixed|
			Filter.Results.Encrypted|
			Filter.Results.NoAccess;
			
		public Validator()
		{
		}
		
		public bool ShouldWatch(FileInfo info)
		{
			try
			{
				#pragma warning disable 168
				// Reading FullName is only a probe: a PathTooLongException here rejects the item
				// before the name and filter checks run.
				string dumb = info.FullName; // be sure we can get full name
				#pragma warning restore 168
			}
			catch (PathTooLongException)
			{
				Tracer.FormatIf(Tracer.ACCEPTANCE, "ShouldWatch failed for file \"{0}\", reason={1}", SafeFullName(info), "Path to file is too long");
				return false;
			}
			
			try
			{
				if (FileSystemItem.IsLongUnicode(info.Name))
				{
					return false;
				}
			}
			catch (Exception e)
			{
				// A failure of the Unicode test is reported but does not reject the item; the
				// filter check still decides.
				Engine.SuspiciousException(e, "Checking for Unicode byte length");
			}

			Filter.Results fr = Filter.CheckFile(info);
			if ((fr & Denied) != 0)
			{
				Tracer.FormatIf(Tracer.ACCEPTANCE, "ShouldWatch failed for \"{0}\", reason={1}", info.Name, fr);
				return false;
			}			
			return true;
		}
		
		public bool ShouldWatch(DirectoryInfo info)
		{
			try
			{
				#pragma warning disable 168
				string dumb = info.FullName; // be sure we can get full name
				#pragma warning restore 168
			}
			catch (PathTooLongException)
			{
				Tracer.FormatIf(Tracer.ACCEPTANCE, "ShouldWatch failed for folder \"{0}\", reason={1}", SafeFullName(info), "Path to folder is too long");
				return false;
			}
			
			try
			{
				if (FileSystemItem.IsLongUnicode(info.Name))
				{
					return false;
				}
			}
			catch (Exception e)
			{
				Engine.SuspiciousException(e, "Tracing failed testing Unicode byte length");
			}

			Filter.Results fr = Filter.CheckFolder(info);
			if ((fr & Denied) != 0)
			{
				Tracer.FormatIf(Tracer.ACCEPTANCE, "ShouldWatch failed for \"{0}\", reason={1}", info.Name, fr);
				return false;
			}			
			return true;
		}
		
		/// <summary>
		/// Keeps placeholder text for any part it cannot read and, when reading fails, tries the
		/// containing folder's safe name as the path instead.
		/// </summary>
		public static string SafeFullName(FileInfo info)
		{
			string path = "[Unable to extract path of file]";
			string name = "[Unable to extract name of file]";
			try
			{
				name = info.Name;
				path = info.DirectoryName;
			}
			catch (Exception e)
			{
				try
				{
					path = SafeFullName(info.Directory);
					Engine.BenignException(e);
				}
				catch (Exception e2)
				{
					Engine.BenignException(e2);
				}
			}
			
			return Path.Combine(path, name);
		}
		
		public static string SafeFullName(DirectoryInfo info)
		{
			string path = "[Unable to extract path of folder]";
			string name = "[Unable to extract name of folder]";
			try
			{
				name = info.Name;
				path = info.Parent.FullName;
			}
			catch (Exception e)
			{
				try
				{
					path = SafeFullName(info.Parent);
					Engine.BenignException(e);
				}
				catch (Exception e2)
				{
					Engine.BenignException(e2);
				}
			}
			
			return Path.Combine(path, name);
		}
	}
}
