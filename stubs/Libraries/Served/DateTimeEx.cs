// Stands in for log4net.Core.DateTimeEx, an addition to log4net that the served log4net lacks: the current local time.
using System;

namespace log4net.Core
{
	public static class DateTimeEx
	{
		public static DateTime Now
		{
			get { return DateTime.Now; }
		}
	}
}
