/*
 * Tool window, shown as an MDI child of the desktop, for sliding one region's flags through the
 * workspace grid and then building the model. The region list's index, 0 to 3, is the region
 * number passed to Vector3D and Voxel. Each move button becomes a step of -1 or +1 along one axis,
 * and shiftRegion rewrites that region's flag on every grid point. Finalize filters shiftVoxels,
 * whose corners are the grid points themselves.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace SPStudio
{
	/// <summary>
	/// Moves one region's flags through the grid a step at a time, so the four regions can be
	/// brought into line, and finalizes the voxels that lie in all four.
	/// </summary>
	public class ShiftForm : System.Windows.Forms.Form
	{
		public Workspace workspace = null;

		private System.Windows.Forms.ComboBox RegionBox;
		private System.Windows.Forms.Button MinusXButton;
		private System.Windows.Forms.Button PlusXButton;
		private System.Windows.Forms.Button MinusYButton;
		private System.Windows.Forms.Button PlusYButton;
		private System.Windows.Forms.Button MinusZButton;
		private System.Windows.Forms.Button PlusZButton;
		private System.Windows.Forms.Button FinalizeButton;

		public ShiftForm(Workspace Parent)
		{
			InitializeComponent();
			workspace = Parent;
			// Selecting index 0 ensures a move always has a region to act on.
			RegionBox.SelectedIndex = 0;
			MdiParent = Parent.desktop;
			Show();
		}

		#region Designer generated code
		private void InitializeComponent()
		{
			this.RegionBox = new System.Windows.Forms.ComboBox();
			this.MinusXButton = new System.Windows.Forms.Button();
			this.PlusXButton = new System.Windows.Forms.Button();
			this.MinusYButton = new System.Windows.Forms.Button();
			this.PlusYButton = new System.Windows.Forms.Button();
			this.MinusZButton = new System.Windows.Forms.Button();
			this.PlusZButton = new System.Windows.Forms.Button();
			this.FinalizeButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// RegionBox
			// 
			this.RegionBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.RegionBox.Items.AddRange(new object[] {
														   "0-90",
														   "90-180",
														   "180-270",
														   "270-360"});
			this.RegionBox.Location = new System.Drawing.Point(8, 8);
			this.RegionBox.Name = "RegionBox";
			this.RegionBox.Size = new System.Drawing.Size(176, 21);
			this.RegionBox.TabIndex = 0;
			// 
			// MinusXButton
			// 
			this.MinusXButton.Location = new System.Drawing.Point(8, 40);
			this.MinusXButton.Name = "MinusXButton";
			this.MinusXButton.Size = new System.Drawing.Size(56, 24);
			this.MinusXButton.TabIndex = 1;
			this.MinusXButton.Text = "-X";
			this.MinusXButton.Click += new System.EventHandler(this.MoveButton_Click);
			// 
			// PlusXButton
			// 
			this.PlusXButton.Location = new System.Drawing.Point(8, 72);
			this.PlusXButton.Name = "PlusXButton";
			this.PlusXButton.Size = new System.Drawing.Size(56, 24);
			this.PlusXButton.TabIndex = 2;
			this.PlusXButton.Text = "+X";
			this.PlusXButton.Click += new System.EventHandler(this.MoveButton_Click);
			// 
			// MinusYButton
			// 
			this.MinusYButton.Location = new System.Drawing.Point(68, 40);
			this.MinusYButton.Name = "MinusYButton";
			this.MinusYButton.Size = new System.Drawing.Size(56, 24);
			this.MinusYButton.TabIndex = 3;
			this.MinusYButton.Text = "-Y";
			this.MinusYButton.Click += new System.EventHandler(this.MoveButton_Click);
			// 
			// PlusYButton
			// 
			this.PlusYButton.Location = new System.Drawing.Point(68, 72);
			this.PlusYButton.Name = "PlusYButton";
			this.PlusYButton.Size = new System.Drawing.Size(56, 24);
			this.PlusYButton.TabIndex = 4;
			this.PlusYButton.Text = "+Y";
			this.PlusYButton.Click += new System.EventHandler(this.MoveButton_Click);
			// 
			// MinusZButton
			// 
			this.MinusZButton.Location = new System.Drawing.Point(128, 40);
			this.MinusZButton.Name = "MinusZButton";
			this.MinusZButton.Size = new System.Drawing.Size(56, 24);
			this.MinusZButton.TabIndex = 5;
			this.MinusZButton.Text = "-Z";
			this.MinusZButton.Click += new System.EventHandler(this.MoveButton_Click);
			// 
			// PlusZButton
			// 
			this.PlusZButton.Location = new System.Drawing.Point(128, 72);
			this.PlusZButton.Name = "PlusZButton";
			this.PlusZButton.Size = new System.Drawing.Size(56, 24);
			this.PlusZButton.TabIndex = 6;
			this.PlusZButton.Text = "+Z";
			this.PlusZButton.Click += new System.EventHandler(this.MoveButton_Click);
			// 
			// FinalizeButton
			// 
			this.FinalizeButton.Location = new System.Drawing.Point(8, 104);
			this.FinalizeButton.Name = "FinalizeButton";
			this.FinalizeButton.Size = new System.Drawing.Size(176, 24);
			this.FinalizeButton.TabIndex = 7;
			this.FinalizeButton.Text = "Finalize";
			this.FinalizeButton.Click += new System.EventHandler(this.FinalizeButton_Click);
			// 
			// ShiftForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(192, 136);
			this.Controls.Add(this.RegionBox);
			this.Controls.Add(this.MinusXButton);
			this.Controls.Add(this.PlusXButton);
			this.Controls.Add(this.MinusYButton);
			this.Controls.Add(this.PlusYButton);
			this.Controls.Add(this.MinusZButton);
			this.Controls.Add(this.PlusZButton);
			this.Controls.Add(this.FinalizeButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "ShiftForm";
			this.Text = "Shift";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Moves the region's flags one grid step by (dx, dy, dz): each point takes the flag of its
		/// neighbour on the opposite side, and the points on the edge that the region leaves get
		/// false.
		/// </summary>
		private void shiftRegion(int region, int dx, int dy, int dz)
		{
			Vector3D[,,] v = workspace.vectors;
			int X = v.GetLength(0), Y = v.GetLength(1), Z = v.GetLength(2);
			// A snapshot is needed: shifting +X in place in this loop order would copy x=0's flag
			// along the whole row.
			bool[,,] old = new bool[X,Y,Z];
			for(int z=0;z<Z;z++)
				for(int y=0;y<Y;y++)
					for(int x=0;x<X;x++)
						old[x,y,z] = v[x,y,z].inRegion(region);
			for(int z=0;z<Z;z++)
			{
				for(int y=0;y<Y;y++)
				{
					for(int x=0;x<X;x++)
					{
						// For dx=1, point x reads old x-1; at x=0 the source is off the grid, so
						// the flag becomes false.
						int sx = x-dx, sy = y-dy, sz = z-dz;
						bool inside = sx >= 0 && sx < X && sy >= 0 && sy < Y && sz >= 0 && sz < Z && old[sx,sy,sz];
						v[x,y,z].setRegion(region, inside);
					}
				}
			}
			workspace.refreshShiftView();
		}

		private void MoveButton_Click(object sender, System.EventArgs e)
		{
			int dx = 0, dy = 0, dz = 0;
			if(sender == MinusXButton) dx = -1;
			if(sender == PlusXButton) dx = 1;
			if(sender == MinusYButton) dy = -1;
			if(sender == PlusYButton) dy = 1;
			if(sender == MinusZButton) dz = -1;
			if(sender == PlusZButton) dz = 1;
			shiftRegion(RegionBox.SelectedIndex, dx, dy, dz);
		}

		/// <summary>
		/// The model is the shift voxels whose eight corners lie in all four regions.
		/// </summary>
		private void FinalizeButton_Click(object sender, System.EventArgs e)
		{
			ArrayList model = new ArrayList(1);
			foreach(Voxel v in workspace.shiftVoxels)
			{
				if(v.inRegion(0) && v.inRegion(1) && v.inRegion(2) && v.inRegion(3))
				{
					model.Add(v);
				}
			}
			// Replaces any earlier model, and each click opens a further model window.
			workspace.finalizedVoxels = model;
			new VoxelView(workspace);
		}
	}
}
