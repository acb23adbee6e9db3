namespace Lornevia.CommonAndInterfaces.Interop.StructuredParameterStorage
{
	/// <summary>
	/// The host's configuration: named string values.
	/// </summary>
	public interface IStructuredParameterStorage
	{
		string GetStrValue(string name);
	}
}
