/*
 * Wraps a DateTime so that a list column can sort by it and show it in a friendly form. Equality
 * and hashing use the DateTime value. CompareTo orders dates chronologically and treats any other
 * type as equal. The static ToString shows nothing for an unset date, "Today" or "Yesterday" plus
 * a short time for recent dates, and the culture's short date and time for anything older.
 */
using System;

using Renbelix.Res;

namespace Renbelix.Client.Doc
{
	[Serializable]
	public class SortableDate : IComparable
	{
		private readonly DateTime _dateTime;

		public SortableDate(DateTime date)
		{
			_dateTime = date;
		}

		public override string ToString()
		{
			return ToString(this.DateTime);
		}

		public override bool Equals(object obj)
		{
			SortableDate obj2 = obj as SortableDate;

			if (obj2 != null)
			{
				return (obj2.DateTime == this.DateTime);
			}
			
			return base.Equals(obj);
		}

		public override int GetHashCode()
		{
			return this.DateTime.GetHashCode();
		}

		public static string ToString(DateTime date)
		{
			// MinValue is treated as "no date" and shows as empty.
			if (date == DateTime.MinValue)
			{
				return string.Empty;
			}

			if (DateTime.Today.Date == date.Date)
			{
				// if the date corresponds to today, the only use the time
				return Resources.GetString("DateTime.Today") + ", " +
					date.ToString(Resources.Culture.DateTimeFormat.ShortTimePattern);
			}
			else if ((DateTime.Today - (new TimeSpan(1,0,0,0))).Date == date.Date)
			{
				// if the date corresponds to yesterday, the only use yesterday and the time
				return Resources.GetString("DateTime.Yesterday") + ", " +
					date.ToString(Resources.Culture.DateTimeFormat.ShortTimePattern);
			}
			else
			{
				// otherwise use them both
				return date.ToString(string.Format("{0} {1}", Resources.Culture.DateTimeFormat.ShortDatePattern, Resources.Culture.DateTimeFormat.ShortTimePattern));
			}
		}

		public int CompareTo(object obj)
		{
			if (obj is SortableDate)
			{
				return this.DateTime.CompareTo(((SortableDate)obj).DateTime);
			}

			// Non-SortableDate values compare as equal.
			return 0;
		}

		public DateTime DateTime
		{
			get { return _dateTime; }
		}
	}
}
