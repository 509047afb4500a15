/*
 * Runs a dialog that, once OK is pressed, builds a grid of points around the image bounds on a
 * worker thread. It groups every cube of eight neighbouring points into a voxel, then tests each
 * point against the triangle sets of four angle regions. The worker only writes state, steps,
 * maxSteps and finished, and the form's timer reads them, updates the controls and closes the form
 * when finished is set. The caller reads the results through the getters after ShowDialog returns.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;

namespace SPStudio
{
	/// <summary>
	/// Summary description for VRMCAlg.
	/// </summary>
	public class VRMCAlg : System.Windows.Forms.Form
	{
		public Workspace workspace = null;
		public ArrayList region1Triangles = null;
		public ArrayList region2Triangles = null;
		public ArrayList region3Triangles = null;
		public ArrayList region4Triangles = null;
		public ArrayList shiftVoxels;
		/// <summary>
		/// Indexed [x,y,z], with the first and third dimensions the same length; vectorRows counts
		/// y and vectorCols counts both x and z.
		/// </summary>
		public Vector3D[,,] vectors;
		public int vectorRows = 0;
		public int vectorCols = 0;

		private System.Threading.Thread runAlg;
		// The worker thread leaves the controls to the form's own thread: it only sets these, and
		// ProgressTimer shows them.
		private volatile string state = "Waiting...";
		private volatile int steps = 0;
		private volatile int maxSteps = 1;
		private volatile bool finished = false;
		private System.Windows.Forms.Timer ProgressTimer;
		private System.Windows.Forms.ProgressBar ProgressBar;
		private System.Windows.Forms.Label StateLabel;
		private System.Windows.Forms.Panel ButtonPanel;
		private System.Windows.Forms.Button OkayButton;
		private System.Windows.Forms.Button Cancel_Button;

		// Required designer variable.
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The workspace's current voxels and grid are copied in so the getters have something to
		/// return if the run is cancelled before it replaces them.
		/// </summary>
		public VRMCAlg( Workspace Parent, ArrayList Region1Triangles, ArrayList Region2Triangles, ArrayList Region3Triangles, ArrayList Region4Triangles)
		{
			workspace = Parent;
			region1Triangles = Region1Triangles;
			region2Triangles = Region2Triangles;
			region3Triangles = Region3Triangles;
			region4Triangles = Region4Triangles;
			shiftVoxels = Parent.shiftVoxels;
			vectors = Parent.vectors;
			vectorRows = Parent.vectorRows;
			vectorCols = Parent.vectorCols;

			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.ProgressTimer = new System.Windows.Forms.Timer(this.components);
			this.ProgressBar = new System.Windows.Forms.ProgressBar();
			this.StateLabel = new System.Windows.Forms.Label();
			this.ButtonPanel = new System.Windows.Forms.Panel();
			this.Cancel_Button = new System.Windows.Forms.Button();
			this.OkayButton = new System.Windows.Forms.Button();
			this.ButtonPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// ProgressTimer
			// 
			this.ProgressTimer.Tick += new System.EventHandler(this.ProgressTimer_Tick);
			// 
			// ProgressBar
			// 
			this.ProgressBar.Dock = System.Windows.Forms.DockStyle.Top;
			this.ProgressBar.Enabled = false;
			this.ProgressBar.Location = new System.Drawing.Point(0, 32);
			this.ProgressBar.Name = "ProgressBar";
			this.ProgressBar.Size = new System.Drawing.Size(456, 24);
			this.ProgressBar.TabIndex = 1;
			// 
			// StateLabel
			// 
			this.StateLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.StateLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.StateLabel.Enabled = false;
			this.StateLabel.Location = new System.Drawing.Point(0, 0);
			this.StateLabel.Name = "StateLabel";
			this.StateLabel.Size = new System.Drawing.Size(456, 32);
			this.StateLabel.TabIndex = 2;
			this.StateLabel.Text = "Waiting...";
			this.StateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// ButtonPanel
			// 
			this.ButtonPanel.Controls.Add(this.Cancel_Button);
			this.ButtonPanel.Controls.Add(this.OkayButton);
			this.ButtonPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.ButtonPanel.Location = new System.Drawing.Point(0, 56);
			this.ButtonPanel.Name = "ButtonPanel";
			this.ButtonPanel.Size = new System.Drawing.Size(456, 32);
			this.ButtonPanel.TabIndex = 3;
			// 
			// Cancel_Button
			// 
			this.Cancel_Button.Dock = System.Windows.Forms.DockStyle.Right;
			this.Cancel_Button.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.Cancel_Button.Location = new System.Drawing.Point(232, 0);
			this.Cancel_Button.Name = "Cancel_Button";
			this.Cancel_Button.Size = new System.Drawing.Size(224, 32);
			this.Cancel_Button.TabIndex = 1;
			this.Cancel_Button.Text = "Cancel";
			this.Cancel_Button.Click += new System.EventHandler(this.Cancel_Button_Click);
			// 
			// OkayButton
			// 
			this.OkayButton.Dock = System.Windows.Forms.DockStyle.Left;
			this.OkayButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.OkayButton.Location = new System.Drawing.Point(0, 0);
			this.OkayButton.Name = "OkayButton";
			this.OkayButton.Size = new System.Drawing.Size(232, 32);
			this.OkayButton.TabIndex = 0;
			this.OkayButton.Text = "OK";
			this.OkayButton.Click += new System.EventHandler(this.OkayButton_Click);
			// 
			// VRMCAlg
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(456, 86);
			this.ControlBox = false;
			this.Controls.Add(this.ButtonPanel);
			this.Controls.Add(this.ProgressBar);
			this.Controls.Add(this.StateLabel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.Name = "VRMCAlg";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "VRMC Algorithm";
			this.Load += new System.EventHandler(this.VRMCAlg_Load);
			this.ButtonPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		/// <summary>
		/// Runs on the worker thread. Both the lowest x and the lowest z come from greatestX, so
		/// the grid spans the same range on those two axes, and Z is simply set equal to X.
		/// </summary>
		private void makeShiftVoxels()
		{
			//Initial greatest / smallest values
			double greatestX = workspace.greatestX;
			double greatestY = workspace.greatestY;
			double smallestNegX = -1 * workspace.greatestX;
			double smallestY = workspace.smallestY;
			double smallestNegZ = -1 * workspace.greatestX;
			//Spacing for line grid and voxel grid
			double spacing = 0;
			// The grid step is the larger image side divided by 90; a 640 by 480 image gives a
			// spacing of about 7.11.
			if(workspace.getSize().Width > workspace.getSize().Height)
				spacing = workspace.getSize().Width/90d;
			else
				spacing = workspace.getSize().Height/90d;
			greatestX += spacing;
			smallestNegX -= spacing;
			greatestY += spacing;
			smallestY -= spacing;
			smallestNegZ -= spacing;
			//Calculate # vectors / voxels along each axis
			int X = (int)Math.Ceiling( ( Math.Abs( greatestX ) + Math.Abs( smallestNegX ) ) / spacing);
			int Y = (int)Math.Ceiling( ( Math.Abs( greatestY ) + Math.Abs( smallestY ) ) / spacing);
			int Z = X;
			vectorRows = Y;
			vectorCols = X;
			//Declare the vector array
			vectors = new Vector3D[X,Y,Z];
			int x;
			int y;
			int z;
			//Declare position variables
			double currentX;
			double currentY;
			double currentZ = smallestNegZ;
			//Make vectors
			state = "Creating Vectors";
			steps = 0;
			maxSteps = (X)*(Y)*(Z);
			
			// Points start at the lowest corner and step by spacing, so the last x is smallestNegX
			// + (X - 1) * spacing, whether or not that reaches greatestX.
			for(z=0;z<Z;z++)
			{
				currentY = smallestY;
				for(y=0;y<Y;y++)
				{
					currentX = smallestNegX;
					for(x=0;x<X;x++)
					{
						vectors[x,y,z] = new Vector3D(currentX, currentY, currentZ);
						steps++;
						currentX += spacing;
					}
					currentY += spacing;
				}
				currentZ += spacing;
			}
			steps = 0;
			// Turns point counts into voxel counts: 22 points per axis give 21 voxels, and the
			// x+1, y+1 and z+1 indexes below stay in bounds.
			X -= 1;
			Y -= 1;
			Z -= 1;
			ArrayList voxels = new ArrayList(1);
			state = "Creating Voxels";
			maxSteps = (X)*(Y)*(Z);
			for(z=0;z<Z;z++)
			{
				for(y=0;y<Y;y++)
				{
					for(x=0;x<X;x++)
					{
						// Corners go around the z face as (x,y), (x+1,y), (x+1,y+1), (x,y+1), then
						// the same around the z+1 face.
						voxels.Add(new Voxel(vectors[x,y,z],vectors[x+1,y,z],vectors[x+1,y+1,z],vectors[x,y+1,z],vectors[x,y,z+1],vectors[x+1,y,z+1],vectors[x+1,y+1,z+1],vectors[x,y+1,z+1] ));
						voxels.Capacity+=1;
						steps++;
					}
				}
			}
			steps = 0;
			state = "Calculating Intersections";
			

			// Goes back to the point count, because X, Y and Z were reduced by one for the voxel
			// pass.
			maxSteps = (X+1)*(Y+1)*(Z+1);
			System.Collections.IEnumerator cVectors = vectors.GetEnumerator();
			while( cVectors.MoveNext() )
			{
				Vector3D cVect = (Vector3D)cVectors.Current;
				// Every point is tested along a line to one fixed point on the y axis, twice
				// greatestY up.
				Vector3D lpoint = new Vector3D(0, greatestY * 2, 0);
				Line3D test = new Line3D(cVect, lpoint );
				IEnumerator regions;
				regions = region1Triangles.GetEnumerator();
				// Each entry is one image's triangle list. An odd crossing count leaves the flag
				// as it was, and any even count, zero included, clears it. The loop stops at the
				// first image that clears the flag.
				while( regions.MoveNext() && cVect.in0to90 )
				{
					int intersections=0;
					ArrayList cRegion = (ArrayList)regions.Current;
					IEnumerator cTri = cRegion.GetEnumerator();
					while(cTri.MoveNext())
					{
						Triangle3D triangle = (Triangle3D)cTri.Current;
						if( test.intersectsTriangle(triangle) )
						{
							intersections += 1;
						}
					}
					if( intersections == 0 || ( ( intersections % 2) == 0 ) )
					{
						cVect.in0to90 = false;
					}
				}

				// The other three regions are tested the same way against their own flags, so a
				// point can keep any combination of the four.
				regions = region2Triangles.GetEnumerator();
				while( regions.MoveNext()  && cVect.in90to180 )
				{
					int intersections=0;
					ArrayList cRegion = (ArrayList)regions.Current;
					IEnumerator cTri = cRegion.GetEnumerator();
					while(cTri.MoveNext())
					{
						Triangle3D triangle = (Triangle3D)cTri.Current;

						if( test.intersectsTriangle(triangle) )
						{
							intersections += 1;
						}
					}
					if( intersections == 0 || ( ( intersections % 2) == 0 ) )
					{
						cVect.in90to180 = false;
					}
				}

				regions = region3Triangles.GetEnumerator();
				while( regions.MoveNext()  && cVect.in180to270 )
				{
					int intersections=0;
					ArrayList cRegion = (ArrayList)regions.Current;
					IEnumerator cTri = cRegion.GetEnumerator();
					while(cTri.MoveNext())
					{
						Triangle3D triangle = (Triangle3D)cTri.Current;

						if( test.intersectsTriangle(triangle) )
						{
							intersections += 1;
						}
					}
					if( intersections == 0 || ( ( intersections % 2) == 0 ) )
					{
						cVect.in180to270 = false;
					}
				}

				regions = region4Triangles.GetEnumerator();
				while( regions.MoveNext()  && cVect.in270to360 )
				{
					int intersections=0;
					ArrayList cRegion = (ArrayList)regions.Current;
					IEnumerator cTri = cRegion.GetEnumerator();
					while(cTri.MoveNext())
					{
						Triangle3D triangle = (Triangle3D)cTri.Current;

						if( test.intersectsTriangle(triangle) )
						{
							intersections += 1;
						}
					}
					if( intersections == 0 || ( ( intersections % 2) == 0 ) )
					{
						cVect.in270to360 = false;
					}
				}
				steps++;
				// Gives up the rest of the time slice so other threads, such as the form's, get to
				// run during this long loop.
				Thread.Sleep(0);
			}
			steps = 0;
			// The voxel list is handed over only after every point has been tested. The timer then
			// closes the form, which ends the ShowDialog that runAlgorithm is waiting on.
			shiftVoxels = voxels;
			// Set only after shiftVoxels is assigned, so the form never closes before the result
			// is in place.
			finished = true;
		}

		/// <summary>
		/// After a cancel these return a mix: vectors and the row and column counts may already be
		/// the new grid while shiftVoxels is still the list copied in.
		/// </summary>
		public ArrayList getShiftVoxels()
		{
			return shiftVoxels;
		}
		public Vector3D[,,] getVectors()
		{
			return vectors;
		}
		public int getVectorRows()
		{
			return vectorRows;
		}
		public int getVectorCols()
		{
			return vectorCols;
		}

		private void OkayButton_Click(object sender, System.EventArgs e)
		{
			// Disabled so that a second click cannot start another worker over the same fields.
			OkayButton.Enabled = false;
			runAlg = new Thread( new ThreadStart(makeShiftVoxels));
			runAlg.Start();
			ProgressTimer.Start();
			
		}

		private void VRMCAlg_Load(object sender, System.EventArgs e)
		{
			// Mono sizes a form without a control box as if it had no caption, which then covers
			// the bottom of the client area, buttons included; the height is set again once shown.
			ClientSize = new System.Drawing.Size(ClientSize.Width, ButtonPanel.Bottom);
		}

		private void ProgressTimer_Tick(object sender, System.EventArgs e)
		{
			StateLabel.Text = state;
			// Maximum is kept at least 1, and Value is clamped to it, because steps and maxSteps
			// change on the worker between ticks.
			ProgressBar.Maximum = Math.Max(maxSteps, 1);
			ProgressBar.Value = Math.Min(steps, ProgressBar.Maximum);
			if(finished)
			{
				ProgressTimer.Stop();
				Close();
			}
		}

		private void Cancel_Button_Click(object sender, System.EventArgs e)
		{
			try
			{
				// runAlg is still null if OK was never pressed, and the catch lets Close run
				// anyway.
				runAlg.Abort();
			}
			catch(NullReferenceException){}
			Close();
		}
	}
}
