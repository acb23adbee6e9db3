using System;
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	/// <summary>
	/// An object that follows the host's language.
	/// </summary>
	public interface ILanguageUser
	{
		string LocalID { get; set; }
		void OnLanguageChanged(object sender, EventArgs e);
	}

	/// <summary>
	/// The host's language, found as a service by this interface's GUID; tells its advised users of a change.
	/// </summary>
	[Guid("94D17962-F773-4FCB-81B9-3F89FB050456")]
	public interface ILanguageManager
	{
		void Advice(ILanguageUser user);
		string CultureName { get; }
	}
}
