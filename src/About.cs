using System.Reflection;
using System.Windows.Forms;

namespace JalsaNo
{
	/// <summary>
	/// The Help > About box: the program's name and version as its assembly gives them.
	/// </summary>
	public class About : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lbName;
		private System.Windows.Forms.Button btOK;

		/// <summary>
		/// Constructor (create window)
		/// </summary>
		public About()
		{
			InitializeComponent();
			AssemblyName name = GetType().Assembly.GetName();
			lbName.Text = name.Name + " " + name.Version;
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lbName = new System.Windows.Forms.Label();
			this.btOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lbName
			// 
			this.lbName.Location = new System.Drawing.Point(16, 16);
			this.lbName.Name = "lbName";
			this.lbName.Size = new System.Drawing.Size(256, 24);
			this.lbName.TabIndex = 0;
			this.lbName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// btOK
			// 
			this.btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btOK.Location = new System.Drawing.Point(104, 56);
			this.btOK.Name = "btOK";
			this.btOK.Size = new System.Drawing.Size(80, 24);
			this.btOK.TabIndex = 1;
			this.btOK.Text = "OK";
			// 
			// About
			// 
			this.AcceptButton = this.btOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(288, 93);
			this.Controls.Add(this.btOK);
			this.Controls.Add(this.lbName);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "About";
			this.Text = "About";
			this.ResumeLayout(false);
		}
	}
}
