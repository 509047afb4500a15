/*
 * Shows the workspace's image containers in a list box and brings the clicked one to the front;
 * the list box labels each entry with the container's ToString, which gives its degree and file.
 * Closing this window only hides it until the workspace is closing, and updateList replaces the
 * entries wholesale.
 */
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace SPStudio
{
	public class ImageList : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListBox AvailableImages;
		public Workspace workspace = null;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ImageList(Workspace Parent)
		{
			InitializeComponent();
			workspace = Parent;
			AvailableImages.Items.AddRange(Parent.imageContainers.ToArray());
		}

		protected override void Dispose(bool disposing)
		{
			if(workspace.closing)
			{
				if( disposing )
				{
					if(components != null)
					{
						components.Dispose();
					}
				}
				base.Dispose( disposing );
			}
			else
			{
				Hide();
			}
		}

		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.AvailableImages = new System.Windows.Forms.ListBox();
			this.SuspendLayout();
			// 
			// AvailableImages
			// 
			this.AvailableImages.Dock = System.Windows.Forms.DockStyle.Fill;
			this.AvailableImages.Location = new System.Drawing.Point(0, 0);
			this.AvailableImages.Name = "AvailableImages";
			this.AvailableImages.Size = new System.Drawing.Size(292, 264);
			this.AvailableImages.TabIndex = 0;
			this.AvailableImages.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AvailableImages_MouseDown);
			// 
			// ImageList
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(292, 266);
			this.Controls.Add(this.AvailableImages);
			this.Name = "ImageList";
			this.Text = "Images";
			this.ResumeLayout(false);

		}
		#endregion

		private void AvailableImages_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			int selectedIndex = AvailableImages.IndexFromPoint(e.X,e.Y);
			// IndexFromPoint gives -1 for a click below the last entry, which is ignored. Show is
			// needed because a closed container is only hidden.
			if(selectedIndex >= 0)
			{
				ImageContainer nextToTop = (ImageContainer)AvailableImages.Items[selectedIndex];
				nextToTop.Show();
				// Under Mono, Focus alone leaves an MDI child where it is.
				nextToTop.Activate();
				nextToTop.Refresh();
				nextToTop.Focus();
			}
		}


		public void updateList(ArrayList Images)
		{
			AvailableImages.Items.Clear();
			AvailableImages.Items.AddRange(Images.ToArray());
		}
	}
}
