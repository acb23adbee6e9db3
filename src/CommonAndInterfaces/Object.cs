namespace Lornevia.CommonAndInterfaces.Interop.Object
{
	/// <summary>
	/// The steps by which a host runs a component: configure, hand over services, start and stop.
	/// </summary>
	public interface IObjectRunControl
	{
		void Start();
		void LoadConfiguration(object pUnkConfigManager);
		void AcquireServices(object pUnkRunContext);
		void ReleaseServices();
		void Stop();
	}
}
