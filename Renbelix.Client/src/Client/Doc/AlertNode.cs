using System;
using Renbelix.Controls;
using Renbelix.Protocol;
using Renbelix.Res;

namespace Renbelix.Client.Doc
{
	/// <summary>
	/// One alert, named by its ID, shown as its class (from AlertsNode) formats it.
	/// </summary>
	public class AlertNode : ENode
	{
		private AlertClass alertClass;

		public AlertNode(ENode parent, AlertInfo info) : base(parent, info.ID)
		{
			AlertInfo = info;
		}

		public AlertClass AlertClass
		{
			get { return alertClass; }
		}

		/// <summary>
		/// Setting it (an update of the alert) formats the title, message and date again.
		/// </summary>
		public AlertInfo AlertInfo
		{
			get { return this["AlertInfo"] as AlertInfo; }
			set
			{
				alertClass = RootNode.Of(this).AlertsNode.LookupAlertClass(value.ClassID);
				this["AlertInfo"] = value;
				IconIndex = alertClass.IconIndex;
				DisplayName = Format(alertClass.TitleFormat, value);
				this["AlertSummary"] = DisplayName;
				this["Message"] = Format(alertClass.MessageFormat, value);
				this["Date"] = new SortableDate(value.Timestamp);
				UpdateShowBalloonText();
			}
		}

		public string Message
		{
			get { return this["Message"] as string; }
		}

		public SortableDate Date
		{
			get { return (SortableDate) this["Date"]; }
		}

		/// <summary>
		/// Whether alerts of this class pop up a balloon: a balloon class the user has not
		/// silenced. Setting it silences or restores the whole class.
		/// </summary>
		public bool ShowBalloon
		{
			get { return alertClass.IsBalloon && !alertClass.IsIDSuppressed; }
			set
			{
				alertClass.IsIDSuppressed = !value;
				UpdateShowBalloonText();
				if (Parent != null)
				{
					foreach (ENode node in Parent.Children)
					{
						AlertNode alert = node as AlertNode;
						if (alert != null && alert.AlertClass == alertClass)
							alert.UpdateShowBalloonText();
					}
				}
			}
		}

		public void Play(int msTimeout)
		{
			Play(msTimeout, true);
		}

		/// <summary>
		/// Shows the alert's balloon; with coalesce, alerts arriving close together share one.
		/// </summary>
		public void Play(int msTimeout, bool coalesce)
		{
			RootNode.Of(this).ShowBalloonOnUIThread(this, msTimeout, coalesce);
		}

		/// <summary>
		/// The balloon's "don't show again" box silences the class.
		/// </summary>
		public void balloon_BalloonEvent(AlertBalloon sender, AlertBalloon.BalloonEventArgs e)
		{
			ShowBalloon = (e.eventType == AlertBalloon.BalloonEventType.SuppressUnchecked);
		}

		private void UpdateShowBalloonText()
		{
			this["ShowBalloonText"] = Resources.GetString(ShowBalloon ? "Enabled.True" : "Enabled.False");
		}

		/// <summary>
		/// The format with {n} replaced by the alert's n-th argument; the format itself when the
		/// alert carries too few.
		/// </summary>
		private static string Format(string format, AlertInfo info)
		{
			try
			{
				return string.Format(format, info.Arguments.ToArray());
			}
			catch (FormatException)
			{
				return format;
			}
		}
	}
}
