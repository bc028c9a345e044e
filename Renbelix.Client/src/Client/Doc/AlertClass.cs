using System;
using System.Xml;
using Renbelix.Core;
using Renbelix.Res;

namespace Renbelix.Client.Doc
{
	/// <summary>
	/// How alerts of one class look: read from an Alert element of AlertClasses.xml
	/// (id, balloon, icon, title, message). Whether the user silenced the class's balloons is kept
	/// in the client's configuration.
	/// </summary>
	public class AlertClass
	{
		private readonly string classID;
		private readonly bool isBalloon;
		private readonly string icon;
		private readonly string titleFormat;
		private readonly string messageFormat;
		private bool isDefaultClass = false;

		/// <summary>
		/// Throws XmlException when the element has no id.
		/// </summary>
		public AlertClass(XmlElement element)
		{
			classID = element.GetAttribute("id");
			if (classID.Length == 0)
				throw new XmlException("Alert element without an id");
			isBalloon = element.GetAttribute("balloon") == "true";
			icon = element.GetAttribute("icon");
			titleFormat = element.GetAttribute("title");
			messageFormat = element.GetAttribute("message");
		}

		public string ClassID
		{
			get { return classID; }
		}

		public bool IsBalloon
		{
			get { return isBalloon; }
		}

		/// <summary>
		/// Set on the class that stands in for alerts of an unknown class.
		/// </summary>
		public bool IsDefaultClass
		{
			get { return isDefaultClass; }
			set { isDefaultClass = value; }
		}

		/// <summary>
		/// Whether the user asked not to be shown this class's balloons.
		/// </summary>
		public bool IsIDSuppressed
		{
			get { return Engine.GetEngine().Config.Get("AlertClass." + classID + ".Suppressed", false); }
			set { Engine.GetEngine().Config.Set("AlertClass." + classID + ".Suppressed", value); }
		}

		/// <summary>
		/// Looked up when read: the icons are registered with ShellImages after the classes load.
		/// </summary>
		public int IconIndex
		{
			get { return Resources.ShellImages.ForSpecial(icon); }
		}

		/// <summary>
		/// The caption; {n} stands for the alert's n-th argument.
		/// </summary>
		public string TitleFormat
		{
			get { return titleFormat; }
		}

		/// <summary>
		/// The text; {n} stands for the alert's n-th argument.
		/// </summary>
		public string MessageFormat
		{
			get { return messageFormat; }
		}
	}
}
