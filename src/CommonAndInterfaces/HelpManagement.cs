namespace Lornevia.CommonAndInterfaces.Interop.HelpManagement
{
	/// <summary>
	/// Shows help for a topic.
	/// </summary>
	public interface IHelpMgr
	{
		void ShowHelp(object punkParent, string helpTopic);
	}
}
