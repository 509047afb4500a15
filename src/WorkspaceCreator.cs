/*
 * Dialog that collects a workspace name, an existing folder and a camera field of view in degrees;
 * callers read canceled, workspaceName, location and cameraFOV after it closes. OK checks the
 * three in order, stopping at the first failure with a message, and stores trimmed values only
 * when all pass.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace SPStudio
{
	/// <summary>
	/// Asks for a new workspace's name, the folder it is kept in and the camera's field of view.
	/// </summary>
	public class WorkspaceCreator : System.Windows.Forms.Form
	{
		/// <summary>
		/// true unless OK closed the dialog with valid values
		/// </summary>
		public bool canceled = true;
		public string workspaceName = "";
		public string location = "";
		public double cameraFOV = 0;

		private System.Windows.Forms.Label NameLabel;
		private System.Windows.Forms.TextBox NameBox;
		private System.Windows.Forms.Label LocationLabel;
		private System.Windows.Forms.TextBox LocationBox;
		private System.Windows.Forms.Button BrowseButton;
		private System.Windows.Forms.Label FOVLabel;
		private System.Windows.Forms.TextBox FOVBox;
		private System.Windows.Forms.Button OkayButton;
		private System.Windows.Forms.Button Cancel_Button;

		public WorkspaceCreator()
		{
			InitializeComponent();
		}

		#region Designer generated code
		private void InitializeComponent()
		{
			this.NameLabel = new System.Windows.Forms.Label();
			this.NameBox = new System.Windows.Forms.TextBox();
			this.LocationLabel = new System.Windows.Forms.Label();
			this.LocationBox = new System.Windows.Forms.TextBox();
			this.BrowseButton = new System.Windows.Forms.Button();
			this.FOVLabel = new System.Windows.Forms.Label();
			this.FOVBox = new System.Windows.Forms.TextBox();
			this.OkayButton = new System.Windows.Forms.Button();
			this.Cancel_Button = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// NameLabel
			// 
			this.NameLabel.Location = new System.Drawing.Point(8, 12);
			this.NameLabel.Name = "NameLabel";
			this.NameLabel.Size = new System.Drawing.Size(88, 16);
			this.NameLabel.Text = "Name";
			// 
			// NameBox
			// 
			this.NameBox.Location = new System.Drawing.Point(104, 8);
			this.NameBox.Name = "NameBox";
			this.NameBox.Size = new System.Drawing.Size(208, 20);
			this.NameBox.TabIndex = 0;
			// 
			// LocationLabel
			// 
			this.LocationLabel.Location = new System.Drawing.Point(8, 44);
			this.LocationLabel.Name = "LocationLabel";
			this.LocationLabel.Size = new System.Drawing.Size(88, 16);
			this.LocationLabel.Text = "Location";
			// 
			// LocationBox
			// 
			this.LocationBox.Location = new System.Drawing.Point(104, 40);
			this.LocationBox.Name = "LocationBox";
			this.LocationBox.Size = new System.Drawing.Size(208, 20);
			this.LocationBox.TabIndex = 1;
			// 
			// BrowseButton
			// 
			this.BrowseButton.Location = new System.Drawing.Point(320, 40);
			this.BrowseButton.Name = "BrowseButton";
			this.BrowseButton.Size = new System.Drawing.Size(72, 22);
			this.BrowseButton.TabIndex = 2;
			this.BrowseButton.Text = "Browse...";
			this.BrowseButton.Click += new System.EventHandler(this.BrowseButton_Click);
			// 
			// FOVLabel
			// 
			this.FOVLabel.Location = new System.Drawing.Point(8, 76);
			this.FOVLabel.Name = "FOVLabel";
			this.FOVLabel.Size = new System.Drawing.Size(96, 16);
			this.FOVLabel.Text = "Field of View";
			// 
			// FOVBox
			// 
			this.FOVBox.Location = new System.Drawing.Point(104, 72);
			this.FOVBox.Name = "FOVBox";
			this.FOVBox.Size = new System.Drawing.Size(80, 20);
			this.FOVBox.TabIndex = 3;
			this.FOVBox.Text = "45";
			// 
			// OkayButton
			// 
			this.OkayButton.Location = new System.Drawing.Point(232, 104);
			this.OkayButton.Name = "OkayButton";
			this.OkayButton.Size = new System.Drawing.Size(75, 24);
			this.OkayButton.TabIndex = 4;
			this.OkayButton.Text = "OK";
			this.OkayButton.Click += new System.EventHandler(this.OkayButton_Click);
			// 
			// Cancel_Button
			// 
			this.Cancel_Button.Location = new System.Drawing.Point(317, 104);
			this.Cancel_Button.Name = "Cancel_Button";
			this.Cancel_Button.Size = new System.Drawing.Size(75, 24);
			this.Cancel_Button.TabIndex = 5;
			this.Cancel_Button.Text = "Cancel";
			this.Cancel_Button.Click += new System.EventHandler(this.Cancel_Button_Click);
			// 
			// WorkspaceCreator
			// 
			this.AcceptButton = this.OkayButton;
			this.CancelButton = this.Cancel_Button;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(400, 136);
			this.Controls.Add(this.NameLabel);
			this.Controls.Add(this.NameBox);
			this.Controls.Add(this.LocationLabel);
			this.Controls.Add(this.LocationBox);
			this.Controls.Add(this.BrowseButton);
			this.Controls.Add(this.FOVLabel);
			this.Controls.Add(this.FOVBox);
			this.Controls.Add(this.OkayButton);
			this.Controls.Add(this.Cancel_Button);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "WorkspaceCreator";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "New Workspace";
			this.ResumeLayout(false);

		}
		#endregion

		private void BrowseButton_Click(object sender, System.EventArgs e)
		{
			FolderBrowserDialog browse = new FolderBrowserDialog();
			if(browse.ShowDialog() == DialogResult.OK)
				LocationBox.Text = browse.SelectedPath;
		}

		private void OkayButton_Click(object sender, System.EventArgs e)
		{
			if(NameBox.Text.Trim() == "")
			{
				MessageBox.Show("The workspace needs a name");
				return;
			}
			if(!Directory.Exists(LocationBox.Text.Trim()))
			{
				MessageBox.Show("Folder not found: "+LocationBox.Text);
				return;
			}
			// Starting at 0 lets a parse failure fall through to the range check, so one message
			// covers text that is not a number and numbers out of range.
			double fov = 0;
			try
			{
				fov = Convert.ToDouble(FOVBox.Text.Trim());
			}
			catch(Exception)
			{}
			// Written as a negation so NaN also fails; for example 45 passes while 0 and 180 are
			// rejected.
			if(!(fov > 0 && fov < 180))
			{
				MessageBox.Show("The field of view must be a number of degrees above 0 and below 180");
				return;
			}
			workspaceName = NameBox.Text.Trim();
			location = LocationBox.Text.Trim();
			cameraFOV = fov;
			canceled = false;
			Close();
		}

		private void Cancel_Button_Click(object sender, System.EventArgs e)
		{
			canceled = true;
			Close();
		}
	}
}
