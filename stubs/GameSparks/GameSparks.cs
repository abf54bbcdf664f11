// Stand-in for the GameSparks SDK (analytics requests); not the vendor's code. There is no server:
// sending a request records it in LogEventRequest.sent and logs it.
using System.Collections.Generic;
using GameSparks.Core;

namespace GameSparks.Core
{
	/// <summary>
	/// The named values a request carries.
	/// </summary>
	public class GSData
	{
		public readonly Dictionary<string, object> values = new Dictionary<string, object>();
	}
}

namespace GameSparks.Api.Requests
{
	/// <summary>
	/// An analytics event: a key and its attributes.
	/// </summary>
	public class LogEventRequest : GSData
	{
		/// <summary>
		/// Every request sent, oldest first (the stand-in's own record).
		/// </summary>
		public static readonly List<LogEventRequest> sent = new List<LogEventRequest>();

		public string eventKey;

		public LogEventRequest SetEventKey(string key)
		{
			eventKey = key;
			return this;
		}

		public LogEventRequest SetEventAttribute(string name, string value)
		{
			values[name] = value;
			return this;
		}

		public void Send()
		{
			sent.Add(this);
			UnityEngine.Debug.Log("GameSparks event " + eventKey + ": " + string.Join(", ", values));
		}
	}
}
