using System.Windows.Forms;

namespace JalsaNo
{
	/// <summary>
	/// Asks for the quality of a saved JPEG on a scale of 0 to 12. The caller turns it into the
	/// encoder's percentage.
	/// </summary>
	public class JpegQuality : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lbQuality;
		private System.Windows.Forms.NumericUpDown numQuality;
		private System.Windows.Forms.Button btOK;

		/// <summary>
		/// The chosen quality, from 0 to 12.
		/// </summary>
		public int Quality
		{
			get { return (int)numQuality.Value; }
		}

		/// <summary>
		/// Constructor (create window)
		/// </summary>
		public JpegQuality()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lbQuality = new System.Windows.Forms.Label();
			this.numQuality = new System.Windows.Forms.NumericUpDown();
			this.btOK = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.numQuality)).BeginInit();
			this.SuspendLayout();
			// 
			// lbQuality
			// 
			this.lbQuality.Location = new System.Drawing.Point(8, 16);
			this.lbQuality.Name = "lbQuality";
			this.lbQuality.Size = new System.Drawing.Size(120, 20);
			this.lbQuality.TabIndex = 0;
			this.lbQuality.Text = "JPEG Quality (0-12)";
			this.lbQuality.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// numQuality
			// 
			this.numQuality.Location = new System.Drawing.Point(136, 16);
			this.numQuality.Maximum = new decimal(new int[] {
															12,
															0,
															0,
															0});
			this.numQuality.Name = "numQuality";
			this.numQuality.Size = new System.Drawing.Size(48, 20);
			this.numQuality.TabIndex = 1;
			this.numQuality.Value = new decimal(new int[] {
															10,
															0,
															0,
															0});
			// 
			// btOK
			// 
			this.btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btOK.Location = new System.Drawing.Point(64, 56);
			this.btOK.Name = "btOK";
			this.btOK.Size = new System.Drawing.Size(80, 24);
			this.btOK.TabIndex = 2;
			this.btOK.Text = "OK";
			// 
			// JpegQuality
			// 
			this.AcceptButton = this.btOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(208, 93);
			this.Controls.Add(this.btOK);
			this.Controls.Add(this.numQuality);
			this.Controls.Add(this.lbQuality);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "JpegQuality";
			this.Text = "JPEG Quality";
			((System.ComponentModel.ISupportInitialize)(this.numQuality)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
