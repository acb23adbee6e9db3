using System;

using Lornevia.CommonAndInterfaces.Interop.ComponentManagement;

namespace Lornevia.CommonAndInterfaces.Utility
{
	/// <summary>
	/// Finds a service of the run context by the GUID of its interface.
	/// </summary>
	public class ServiceLocator
	{
		private object runContext;

		public ServiceLocator(object runContext)
		{
			this.runContext = runContext;
		}

		/// <summary>
		/// Returns the run context's service for serviceType, or null where it has none.
		/// </summary>
		public object LocateService(Type serviceType)
		{
			object service = null;
			IComponentIntegrator componentIntegrator = this.runContext as IComponentIntegrator;
			if (componentIntegrator != null)
			{
				Guid iid = serviceType.GUID;
				componentIntegrator.QueryGlobalService(ref iid, ref service);
			}
			return service;
		}
	}
}
