/*
 * Dialog that collects an image file path and a camera angle; the caller reads canceled, imageFile
 * and degree once it closes. OK keeps the dialog open with a message until the file exists and the
 * angle parses, and only then clears canceled.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace SPStudio
{
	/// <summary>
	/// Asks for an image file and the camera angle, in degrees, that it was taken at.
	/// </summary>
	public class ImageAssociator : System.Windows.Forms.Form
	{
		/// <summary>
		/// true unless OK closed the dialog with valid values
		/// </summary>
		public bool canceled = true;
		public string imageFile = "";
		public double degree = 0;

		private System.Windows.Forms.Label ImageFileLabel;
		private System.Windows.Forms.TextBox ImageFileBox;
		private System.Windows.Forms.Button BrowseButton;
		private System.Windows.Forms.Label DegreeLabel;
		private System.Windows.Forms.TextBox DegreeBox;
		private System.Windows.Forms.Button OkayButton;
		private System.Windows.Forms.Button Cancel_Button;

		public ImageAssociator()
		{
			InitializeComponent();
		}

		public ImageAssociator(string ImageFile, double Degree)
		{
			InitializeComponent();
			ImageFileBox.Text = ImageFile;
			DegreeBox.Text = Degree.ToString();
		}

		#region Designer generated code
		private void InitializeComponent()
		{
			this.ImageFileLabel = new System.Windows.Forms.Label();
			this.ImageFileBox = new System.Windows.Forms.TextBox();
			this.BrowseButton = new System.Windows.Forms.Button();
			this.DegreeLabel = new System.Windows.Forms.Label();
			this.DegreeBox = new System.Windows.Forms.TextBox();
			this.OkayButton = new System.Windows.Forms.Button();
			this.Cancel_Button = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// ImageFileLabel
			// 
			this.ImageFileLabel.Location = new System.Drawing.Point(8, 12);
			this.ImageFileLabel.Name = "ImageFileLabel";
			this.ImageFileLabel.Size = new System.Drawing.Size(64, 16);
			this.ImageFileLabel.Text = "Image File";
			// 
			// ImageFileBox
			// 
			this.ImageFileBox.Location = new System.Drawing.Point(80, 8);
			this.ImageFileBox.Name = "ImageFileBox";
			this.ImageFileBox.Size = new System.Drawing.Size(232, 20);
			this.ImageFileBox.TabIndex = 0;
			// 
			// BrowseButton
			// 
			this.BrowseButton.Location = new System.Drawing.Point(320, 8);
			this.BrowseButton.Name = "BrowseButton";
			this.BrowseButton.Size = new System.Drawing.Size(72, 22);
			this.BrowseButton.TabIndex = 1;
			this.BrowseButton.Text = "Browse...";
			this.BrowseButton.Click += new System.EventHandler(this.BrowseButton_Click);
			// 
			// DegreeLabel
			// 
			this.DegreeLabel.Location = new System.Drawing.Point(8, 44);
			this.DegreeLabel.Name = "DegreeLabel";
			this.DegreeLabel.Size = new System.Drawing.Size(64, 16);
			this.DegreeLabel.Text = "Degree";
			// 
			// DegreeBox
			// 
			this.DegreeBox.Location = new System.Drawing.Point(80, 40);
			this.DegreeBox.Name = "DegreeBox";
			this.DegreeBox.Size = new System.Drawing.Size(80, 20);
			this.DegreeBox.TabIndex = 2;
			this.DegreeBox.Text = "0";
			// 
			// OkayButton
			// 
			this.OkayButton.Location = new System.Drawing.Point(232, 72);
			this.OkayButton.Name = "OkayButton";
			this.OkayButton.Size = new System.Drawing.Size(75, 24);
			this.OkayButton.TabIndex = 3;
			this.OkayButton.Text = "OK";
			this.OkayButton.Click += new System.EventHandler(this.OkayButton_Click);
			// 
			// Cancel_Button
			// 
			this.Cancel_Button.Location = new System.Drawing.Point(317, 72);
			this.Cancel_Button.Name = "Cancel_Button";
			this.Cancel_Button.Size = new System.Drawing.Size(75, 24);
			this.Cancel_Button.TabIndex = 4;
			this.Cancel_Button.Text = "Cancel";
			this.Cancel_Button.Click += new System.EventHandler(this.Cancel_Button_Click);
			// 
			// ImageAssociator
			// 
			this.AcceptButton = this.OkayButton;
			this.CancelButton = this.Cancel_Button;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(400, 104);
			this.Controls.Add(this.ImageFileLabel);
			this.Controls.Add(this.ImageFileBox);
			this.Controls.Add(this.BrowseButton);
			this.Controls.Add(this.DegreeLabel);
			this.Controls.Add(this.DegreeBox);
			this.Controls.Add(this.OkayButton);
			this.Controls.Add(this.Cancel_Button);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ImageAssociator";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Associate Image";
			this.ResumeLayout(false);

		}
		#endregion

		private void BrowseButton_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog open = new OpenFileDialog();
			open.Filter = "Images (*.bmp;*.jpg;*.jpeg;*.png;*.gif;*.tif)|*.bmp;*.jpg;*.jpeg;*.png;*.gif;*.tif|All files (*.*)|*.*";
			if(open.ShowDialog() == DialogResult.OK)
				ImageFileBox.Text = open.FileName;
		}

		private void OkayButton_Click(object sender, System.EventArgs e)
		{
			// Empty text fails File.Exists, so an empty box stops here.
			if(!File.Exists(ImageFileBox.Text.Trim()))
			{
				MessageBox.Show("Image file not found: "+ImageFileBox.Text);
				return;
			}
			try
			{
				// On a parse failure, such as "abc", degree keeps its earlier value and canceled
				// stays true.
				degree = Convert.ToDouble(DegreeBox.Text.Trim());
			}
			catch(Exception)
			{
				MessageBox.Show("The degree must be a number");
				return;
			}
			imageFile = ImageFileBox.Text;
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
