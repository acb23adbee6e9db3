using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.Interop.StatusMessageManagement
{
	/// <summary>
	/// The kind of a status message.
	/// </summary>
	public enum MessageType
	{
		MSG_ERROR,
		MSG_WARNING
	}

	/// <summary>
	/// The host's message log, found as a service by this interface's GUID.
	/// </summary>
	[Guid("466F6488-FEAE-451D-8207-64C476712AA6")]
	public interface IStatusMessageSink3
	{
		void PostMessage(MessageType type, string message);
	}
}
