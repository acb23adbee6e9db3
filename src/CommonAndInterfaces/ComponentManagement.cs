using System;

namespace Lornevia.CommonAndInterfaces.Interop.ComponentManagement
{
	/// <summary>
	/// The host's run context: hands out its services by interface GUID, leaving punk null for one it lacks.
	/// </summary>
	public interface IComponentIntegrator
	{
		void QueryGlobalService(ref Guid iid, ref object punk);
	}

	/// <summary>
	/// Where the host program is installed.
	/// </summary>
	public interface IInstallationInfo
	{
		string InstallationRootCatalog { get; }
	}
}
