/*
 * Exception for a failed device connection; carries the target IP address, which is null when no
 * port was set.
 */
using System;
using System.Net;

namespace ALRINOR.Zeno.Disto.Devices
{
	public class ConnectionErrorException : Exception
	{
		public IPAddress IpAdress { get; set; }

		internal ConnectionErrorException(string message, IPAddress ipAdress, Exception inner)
			: base(message, inner)
		{
			IpAdress = ipAdress;
		}
	}
}
