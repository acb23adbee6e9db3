// Stand-in for WPF's control type, which Mono lacks; no object is ever one.
namespace System.Windows.Controls
{
	/// <summary>
	/// Empty stand-in for the WPF control.
	/// </summary>
	public class Control
	{
	}
}
