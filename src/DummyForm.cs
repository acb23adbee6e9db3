using System.Windows.Forms;

namespace Lornevia.FormsAndControls.HelpMgr.HelpMgr
{
	/// <summary>
	/// The plain modal dialog that AcquireServices shows when showDummyDialog is set; its OK button closes it.
	/// </summary>
	public class DummyForm : Form
	{
		public DummyForm()
		{
			Button okButton = new Button();
			okButton.Text = "OK";
			okButton.DialogResult = DialogResult.OK;
			this.Controls.Add(okButton);
			this.AcceptButton = okButton;
			this.Text = "DummyForm";
		}
	}
}
