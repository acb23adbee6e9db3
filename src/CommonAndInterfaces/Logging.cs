/*
 * Routes log messages to one static sink: Initialize sets it, and both Log methods format their
 * text and pass it to Post, which falls back to Trace while no sink is set.
 */
using System;
using System.Diagnostics;

using Lornevia.CommonAndInterfaces.Interop.StatusMessageManagement;

namespace Lornevia.CommonAndInterfaces.Utility.Logging
{
	/// <summary>
	/// Posts messages to the host's status message sink, or to Trace while there is none.
	/// </summary>
	public static class MsgLog
	{
		private static IStatusMessageSink3 sink;

		public static void Initialize(object sink)
		{
			// A null or non-sink object leaves sink null, sending later messages to Trace.
			MsgLog.sink = sink as IStatusMessageSink3;
		}

		public static void LogExMessage(string text, Exception exception, MessageType type, bool withStackTrace)
		{
			Post(type, text + ": " + (withStackTrace ? exception.ToString() : exception.Message));
		}

		public static void LogWarningMessage(string text)
		{
			Post(MessageType.MSG_WARNING, text);
		}

		private static void Post(MessageType type, string message)
		{
			if (MsgLog.sink != null)
				MsgLog.sink.PostMessage(type, message);
			else
				Trace.WriteLine(type + ": " + message);
		}
	}
}
