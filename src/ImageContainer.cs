/*
 * Holds one loaded picture in a window where the user outlines polygons with the mouse, and turns
 * those outlines into 3D triangles rotated by the picture's angle. Mouse and key handlers edit
 * groups, a list of point lists, and Refresh makes the Paint handler redraw every outline from
 * that list. In add mode, clicks append points to the last group, and a right click or Escape
 * closes it; in edit mode, a held point follows the mouse. getTriangles chains four steps: point
 * groups to 2D edges, centred 3D edges, triangles from a camera apex, then rotation about the
 * vertical axis.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.IO;

namespace SPStudio
{
	public class ImageContainer : System.Windows.Forms.Form
	{
		/// <summary>
		/// the file name of the image held here
		/// </summary>
		public string imageFile;
		/// <summary>
		/// the degree needed to rotate the camera to get to this image (in other words, degrees image center is from zero)
		/// </summary>
		public double degree;
		/// <summary>
		/// the polygon groups drawn on this image
		/// </summary>
		public ArrayList groups;
		/// <summary>
		/// if the creation of this instance was cancelled
		/// </summary>
		public bool  creationCanceled = false;
		/// <summary>
		/// if this instance has been marked for removal
		/// </summary>
		public bool removed = false;
		/// <summary>
		/// the image held in this encapsulation
		/// </summary>
		private Bitmap image;
		/// <summary>
		/// the workspace this instance is in
		/// </summary>
		public Workspace workspace = null;
		/// <summary>
		/// the biggest absolute value of X (only positive)
		/// </summary>
		public double greatestX = 0;
		/// <summary>
		/// the biggest absolute value of Y without the sign specified (only positive)
		/// </summary>
		public double greatestY = 0;
		/// <summary>
		/// the smallest value of Y (account for sign, but only positives are expected)
		/// </summary>
		public double smallestY = 0;

		/// <summary>
		/// Set by convert3DLinesTo3DTriangles on each getTriangles call to half the larger image
		/// side divided by the tangent of half the workspace field of view; it stays zero until
		/// then.
		/// </summary>
		public double distance_to_camera = 0;
		/// <summary>
		/// where the mouse was when it was pressed last
		/// </summary>
		private Point p0;
		/// <summary>
		/// where the mouse was when it was released last
		/// </summary>
		private Point p1;
		/// <summary>
		/// where the mouse currently is
		/// </summary>
		private Point p2;
		
		/// <summary>
		/// if we are in add mode or edit mode
		/// </summary>
		bool addMode = true;
		private System.Windows.Forms.PictureBox ScratchPad;
		/// <summary>
		/// if the new polygon is just starting
		/// </summary>
		bool firstPoint = true;
		/// <summary>
		/// if this is the first click of the new polygon
		/// </summary>
		bool firstClick = true;
		/// <summary>
		/// if the previewing line should be drawn
		/// </summary>
		bool trackMouse = false;
		/// <summary>
		/// if the current point should be moved as the mouse is moved (in edit mode)
		/// </summary>
		bool dragPoint = false;

		/// <summary>
		/// Group and point held in edit mode, or -1 when none is held; a hit in MouseDown sets
		/// them, and MouseUp and Escape reset them.
		/// </summary>
		int groupIndex = -1;
		int pointIndex = -1;

		/// <summary>
		/// where the mouse is currently at
		/// </summary>
		int mouseAtX = 0;
		int mouseAtY = 0;

		private System.Windows.Forms.MainMenu ImageMenu;
		private System.Windows.Forms.MenuItem EditMenu;
		private System.Windows.Forms.MenuItem RemoveEditItem;
		private System.Windows.Forms.MenuItem DegreeEditItem;
		private System.Windows.Forms.MenuItem ModeMenu;
		private System.Windows.Forms.MenuItem AddModeMenuItem;
		private System.Windows.Forms.MenuItem EditModeMenuItem;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Builds a container through the association dialog. A constructor cannot report failure
		/// by returning null, so creationCanceled is the only sign that the dialog was cancelled or
		/// the image was rejected; groups is created only on success.
		/// </summary>
		public ImageContainer(Workspace Parent)
		{
			InitializeComponent();
			workspace = Parent;
			ImageAssociator a= new ImageAssociator();
			a.ShowDialog();
			if(a.canceled)
			{
				a.Close();
				creationCanceled = true;
				return;
			}
			imageFile = a.imageFile.Trim();
			degree = a.degree;
			a.Close();
			try
			{
				// The picture must fit the working area of the screen holding the workspace
				// desktop and then pass the workspace size check, because the window shows it at
				// full size with ClientSize equal to the image size.
				image = new Bitmap(imageFile);
				Screen s = Screen.FromControl(workspace.desktop);
				int screenHeight = s.WorkingArea.Height;
				int screenWidth = s.WorkingArea.Width;
				if(screenHeight >= image.Size.Height && screenWidth >= image.Size.Width)
				{
					workspace.setImageSize(image.Size);
					if(workspace.verifySize(image.Size))
					{
						// greatestX and greatestY start negative and smallestY starts at the full
						// height, so the first edge measured in convert2DTo3DLines replaces each
						// of them.
						greatestX = (-1)*image.Size.Width;
						greatestY = (-1)*image.Size.Height;
						smallestY = image.Size.Height;
						ClientSize = image.Size;
						ScratchPad.Image = image;
						Text = degree.ToString()+":Add Mode";
						groups = new ArrayList(1);
					}
					else
					{
						MessageBox.Show("Image Size is not compatible with workspace");
						creationCanceled = true;
					}
				}
				else
				{
					MessageBox.Show("Image Size is too large for current screen resolution\r\nCurrent Screen Resolution: "+
						screenWidth.ToString()+"X"+screenHeight.ToString()+"\r\nImage Resolution: "+
						image.Size.Width.ToString()+"X"+image.Size.Height.ToString());
					creationCanceled = true;
				}
			}
			catch(ArgumentException)
			{
				MessageBox.Show("Invalid Image File: "+imageFile);
				a.Close();
				creationCanceled = true;
			}
		}

		/// <summary>
		/// Rebuilds a container from stored values with no dialog and no size checks, and uses the
		/// Groups list as given. A bad file throws from the Bitmap constructor instead of setting
		/// creationCanceled. Unlike the other constructor, this one also makes the form an MDI
		/// child of the workspace desktop.
		/// </summary>
		public ImageContainer(Workspace Parent, string ImageFile, double Degree, ArrayList Groups)
		{
			InitializeComponent();
			workspace = Parent;
			imageFile = ImageFile;
			image = new Bitmap(ImageFile);
			degree = Degree;
			greatestX = (-1)*image.Size.Width;
			greatestY = (-1)*image.Size.Height;
			smallestY = image.Size.Height;
			ClientSize = image.Size;
			ScratchPad.Image = image;
			Text = degree.ToString()+":Add Mode";
			groups = Groups;
			MdiParent = Parent.desktop;
		}

		public override string ToString()
		{
			return degree.ToString()+" Degrees : "+imageFile;
		}

		/// <summary>
		/// Closing the window only hides it unless the image was removed, its creation was
		/// cancelled or the workspace is closing, so the form and its groups live on and can be
		/// shown again from the image list.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(removed || creationCanceled || workspace.closing)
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
		private void InitializeComponent()
		{
			this.ScratchPad = new System.Windows.Forms.PictureBox();
			this.ImageMenu = new System.Windows.Forms.MainMenu();
			this.EditMenu = new System.Windows.Forms.MenuItem();
			this.RemoveEditItem = new System.Windows.Forms.MenuItem();
			this.DegreeEditItem = new System.Windows.Forms.MenuItem();
			this.ModeMenu = new System.Windows.Forms.MenuItem();
			this.AddModeMenuItem = new System.Windows.Forms.MenuItem();
			this.EditModeMenuItem = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// ScratchPad
			// 
			this.ScratchPad.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ScratchPad.Location = new System.Drawing.Point(0, 0);
			this.ScratchPad.Name = "ScratchPad";
			this.ScratchPad.Size = new System.Drawing.Size(292, 266);
			this.ScratchPad.TabIndex = 0;
			this.ScratchPad.TabStop = false;
			this.ScratchPad.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ScratchPad_MouseUp);
			this.ScratchPad.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ScratchPad_MouseMove);
			this.ScratchPad.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ScratchPad_MouseDown);
			this.ScratchPad.Paint += new System.Windows.Forms.PaintEventHandler(this.ScratchPad_Paint);
			// 
			// ImageMenu
			// 
			this.ImageMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.EditMenu,
																					  this.ModeMenu});
			// 
			// EditMenu
			// 
			this.EditMenu.Index = 0;
			this.EditMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.RemoveEditItem,
																					 this.DegreeEditItem});
			this.EditMenu.Text = "Edit";
			// 
			// RemoveEditItem
			// 
			this.RemoveEditItem.Index = 0;
			this.RemoveEditItem.Text = "Remove";
			this.RemoveEditItem.Click += new System.EventHandler(this.RemoveEditItem_Click);
			// 
			// DegreeEditItem
			// 
			this.DegreeEditItem.Index = 1;
			this.DegreeEditItem.Text = "Re-Associate";
			this.DegreeEditItem.Click += new System.EventHandler(this.DegreeEditItem_Click);
			// 
			// ModeMenu
			// 
			this.ModeMenu.Index = 1;
			this.ModeMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.AddModeMenuItem,
																					 this.EditModeMenuItem});
			this.ModeMenu.Text = "Mode";
			// 
			// AddModeMenuItem
			// 
			this.AddModeMenuItem.Index = 0;
			this.AddModeMenuItem.Text = "Add";
			this.AddModeMenuItem.Click += new System.EventHandler(this.AddModeMenuItem_Click);
			// 
			// EditModeMenuItem
			// 
			this.EditModeMenuItem.Index = 1;
			this.EditModeMenuItem.Text = "Edit";
			this.EditModeMenuItem.Click += new System.EventHandler(this.EditModeMenuItem_Click);
			// 
			// ImageContainer
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(292, 266);
			this.Controls.Add(this.ScratchPad);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Menu = this.ImageMenu;
			this.Name = "ImageContainer";
			this.Text = "ImageContainer";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ImageContainer_KeyDown);
			this.LocationChanged += new System.EventHandler(this.ImageContainer_LocationChanged);
			this.Enter += new System.EventHandler(this.ImageContainer_Enter);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The flag is set before Close so that Dispose really disposes instead of hiding.
		/// </summary>
		private void RemoveEditItem_Click(object sender, System.EventArgs e)
		{
			removed = true;
			workspace.removeImage(this);
			Close();
		}

		/// <summary>
		/// Clamps the position to the client area so neither a dragged point nor the preview line
		/// can leave the picture; for example, a drag to x = -15 stores x = 0.
		/// </summary>
		private void ScratchPad_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			mouseAtX = e.X;
			mouseAtY = e.Y;
			if(mouseAtX < 0)
				mouseAtX = 0;
			if(mouseAtX > ClientSize.Width)
				mouseAtX = ClientSize.Width;
			if(mouseAtY < 0)
				mouseAtY = 0;
			if(mouseAtY > ClientSize.Height)
				mouseAtY = ClientSize.Height;
			if(!addMode)
			{
				// Point is a value type, so moving a vertex means storing a new Point at its index
				// in its group.
				if(dragPoint)
				{
					((ArrayList)groups[groupIndex])[pointIndex] = new Point(mouseAtX, mouseAtY);
					Refresh();
				}
			}
			else if(trackMouse)
			{
				Refresh();
			}
		}

		private void ScratchPad_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Clamped as MouseMove clamps.
			p0 = new Point(Math.Min(Math.Max(e.X, 0), ClientSize.Width), Math.Min(Math.Max(e.Y, 0), ClientSize.Height));
			if(addMode)
			{
				if(e.Button == MouseButtons.Left)
				{
					// The first click of a polygon starts a new group, and the mode stays until
					// the polygon ends.
					if(firstClick)
					{
						groups.Add(new ArrayList(1));
						groups.Capacity += 1;
						ModeMenu.Enabled = false;
						firstClick = false;
					}
					ArrayList cur = (ArrayList)groups[groups.Count-1];
					cur.Add(p0);
					cur.Capacity += 1;
					firstPoint = false;
					p1 = p0;
					mouseAtX = p0.X;
					mouseAtY = p0.Y;
					// From here on, the Paint handler draws a dashed line from this point to the
					// mouse in place of the closing edge.
					trackMouse = true;
					Refresh();
				}
				else if(e.Button == MouseButtons.Right && !firstClick)
				{
					// Ends the polygon; one of fewer than three points is dropped, as Escape
					// drops it.
					trackMouse = false;
					firstClick = true;
					firstPoint = true;
					ModeMenu.Enabled = true;
					if(((ArrayList)groups[groups.Count-1]).Count < 3)
						groups.RemoveAt(groups.Count-1);
					Refresh();
				}
			}
			else if(e.Button == MouseButtons.Left)
			{
				// A press grabs a point when it lands within 4 pixels of it on both axes, a 9 by 9
				// square. Groups and points are searched in order, and the first match wins.
				for(int g = 0; g < groups.Count; g++)
				{
					ArrayList cur = (ArrayList)groups[g];
					for(int i = 0; i < cur.Count; i++)
					{
						Point pt = (Point)cur[i];
						if(Math.Abs(pt.X - p0.X) <= 4 && Math.Abs(pt.Y - p0.Y) <= 4)
						{
							groupIndex = g;
							pointIndex = i;
							dragPoint = true;
							ModeMenu.Enabled = false;
							return;
						}
					}
				}
			}
		}

		/// <summary>
		/// Ends a drag; in add mode a release does nothing, because points are placed on press.
		/// </summary>
		private void ScratchPad_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(!addMode)
			{
				dragPoint = false;
				groupIndex = -1;
				pointIndex = -1;
				ModeMenu.Enabled = true;
			}
		}

		/// <summary>
		/// Escape undoes the last point while a polygon is being drawn, or deletes the point held
		/// in edit mode.
		/// </summary>
		private void ImageContainer_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Escape)
			{
				if(addMode)
				{
					// With no polygon open, Escape in add mode does nothing.
					if(trackMouse)
					{
						((ArrayList)groups[groups.Count-1]).RemoveAt(((ArrayList)groups[groups.Count-1]).Count-1);
						((ArrayList)groups[groups.Count-1]).Capacity -= 1;
						// After the removal, every group with fewer than three points is dropped,
						// not just the open one, and any drop also ends drawing. For example, an
						// open polygon of 3 points falls to 2 and is discarded, while one of 4
						// falls to 3 and stays open.
						int count = 0;
						IEnumerator en = groups.GetEnumerator();
						while(en.MoveNext())
						{
							if(((ArrayList)en.Current).Count < 3)
							{
								ModeMenu.Enabled = true;
								firstClick = true;
								firstPoint = true;
								trackMouse = false;
								groups.RemoveAt(count);
								// ArrayList enumerators throw once the list changes, so the walk
								// restarts, index and all, after each removal.
								en = groups.GetEnumerator();
								count = 0;
								continue;
							}
							count++;
						}
						Refresh();
						// The preview line now starts from the new last point of the open group.
						if(groups.Count > 0)
						{
							ArrayList cur = (ArrayList)groups[groups.Count-1];
							p1 = (Point)cur[cur.Count-1];
						}
					}
				}
				else
				{
					// MouseUp resets both indexes, so this deletion works only while the mouse
					// button still holds a point.
					if(groupIndex > -1 && pointIndex > -1)
					{
						((ArrayList)groups[groupIndex]).RemoveAt(pointIndex);
						ModeMenu.Enabled = true;
						dragPoint = false;
						groupIndex = -1;
						pointIndex = -1;
						// A polygon cut below three points is dropped, as in add mode.
						int count = 0;
						IEnumerator en = groups.GetEnumerator();
						while(en.MoveNext())
						{
							if(((ArrayList)en.Current).Count < 3)
							{
								groups.RemoveAt(count);
								en = groups.GetEnumerator();
								count = 0;
								continue;
							}
							count++;
						}
						Refresh();
					}
				}
			}
		}

		/// <summary>
		/// Draws the outlines on every repaint of the picture, so Refresh shows them and no
		/// repaint loses them.
		/// </summary>
		private void ScratchPad_Paint(object sender, System.Windows.Forms.PaintEventArgs pe)
		{
			IEnumerator e = groups.GetEnumerator();
			Graphics g = pe.Graphics;
			Pen myLine = new Pen(Color.Turquoise);
			Pen myPoint = new Pen(Color.Red);
			myLine.Width = 2;
			myPoint.Width = 4;
			myLine.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			myPoint.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			// old, first and cur carry the previous, first and latest point of the group being
			// drawn.
			Point old = new Point(); Point first = new Point();  Point cur = new Point();

			int drawnGroups = 0;
			while(e.MoveNext())
			{
				drawnGroups++;
				IEnumerator f = ((ArrayList)e.Current).GetEnumerator();
				if(f.MoveNext())
				{
					cur = old = first = (Point)f.Current;
					// A 1 by 1 ellipse drawn with a 4 pixel pen marks each vertex as a dot.
					g.DrawEllipse(myPoint, cur.X, cur.Y,1,1);
				}
				while(f.MoveNext())
				{
					cur = (Point)f.Current;
					g.DrawLine(myLine, old.X, old.Y, cur.X, cur.Y);
					g.DrawEllipse(myPoint, cur.X, cur.Y, 1, 1);
					old = cur;
				}
				// Every group but the last is closed back to its first point. The last one is
				// closed only when no polygon is open; otherwise it gets the dashed preview to the
				// mouse.
				if(drawnGroups != groups.Count)
				{
					g.DrawLine(myLine, cur.X, cur.Y, first.X, first.Y);
				}
				else
				{
					if(!trackMouse)
						g.DrawLine(myLine, cur.X, cur.Y, first.X, first.Y);
					else
					{
						Pen track = new Pen(Color.Fuchsia);
						track.Width = 2;
						track.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
						g.DrawLine(track, cur.X, cur.Y, mouseAtX, mouseAtY);
						track.Dispose();
					}
				}
			}
			myLine.Dispose();
			myPoint.Dispose();
		}

		/// <summary>
		/// Redraws the outlines when the window moves and, below, when it gets focus.
		/// </summary>
		private void ImageContainer_LocationChanged(object sender, System.EventArgs e)
		{
			Refresh();
		}

		private void ImageContainer_Enter(object sender, System.EventArgs e)
		{
			Refresh();
		}

		/// <summary>
		/// Switching mode changes only the flag and the title; the Mode menu is disabled while a
		/// polygon is open or a point is held, so a switch cannot land mid-edit.
		/// </summary>
		private void AddModeMenuItem_Click(object sender, System.EventArgs e)
		{
			addMode = true;
			Text = degree.ToString()+":Add Mode";
		}

		private void EditModeMenuItem_Click(object sender, System.EventArgs e)
		{
			addMode = false;
			Text = degree.ToString()+":Edit Mode";
		}

		/// <summary>
		/// Each polygon edge yields one triangle between a camera point and the edge, turned by
		/// degree. As a side effect, the extent fields and distance_to_camera are updated.
		/// </summary>
		public ArrayList getTriangles()
		{
			return rotate3DTriangles(convert3DLinesTo3DTriangles(convert2DTo3DLines(convertPointGroupsTo2DLines())));
		}

		/// <summary>
		/// A group of n points gives n edges, the last joining the final point back to the first; a
		/// group with one point gives one edge from that point to itself.
		/// </summary>
		private ArrayList convertPointGroupsTo2DLines()
		{
			ArrayList Line2DArray = new ArrayList(1);
			for(int i = 0; i < groups.Count; i++)
			{
				Point p1, p2;
				ArrayList Current = (ArrayList)groups[i];
				for(int j = 1; j < Current.Count; j++)
				{
					p1 = (Point)Current[j-1];
					p2 = (Point)Current[j];
					Line2DArray.Add(new Line2D(p1, p2));
					Line2DArray.Capacity += 1;
				}
				Line2DArray.Add(new Line2D((Point)Current[Current.Count-1], (Point)Current[0]));
				Line2DArray.Capacity += 1;
			}
			return Line2DArray;
		}

		private ArrayList convert2DTo3DLines(ArrayList Line2DArray)
		{
			ArrayList Line3DArray = new ArrayList(1);
			for(int i = 0; i < Line2DArray.Count; i++)
			{
				// Extents here are only raised or lowered and never reset, so they hold the
				// extremes over every call since the image was last set.
				Line3D temp = ((Line2D)Line2DArray[i]).convertAndTranslate(image.Size);
				if(Math.Abs(temp.p1.x) > greatestX)
					greatestX = Math.Abs(temp.p1.x);
				if(Math.Abs(temp.p2.x) > greatestX)
					greatestX = Math.Abs (temp.p2.x);
				if(temp.p1.y > greatestY)
					greatestY = temp.p1.y;
				if(temp.p1.y < smallestY)
					smallestY = temp.p1.y;
				if(temp.p2.y > greatestY)
					greatestY = temp.p2.y;
				if(temp.p2.y < smallestY)
					smallestY = temp.p2.y;
				Line3DArray.Add(temp);
				Line3DArray.Capacity += 1;
			}
			return Line3DArray;
		}

		private ArrayList convert3DLinesTo3DTriangles(ArrayList Line3DArray)
		{
			ArrayList  Triangle3DArray = new ArrayList(1);
			// For a 640x480 image and a 90 degree view, distance is 320 and tan 45° is 1, so the
			// camera sits 320 units from the image plane. Integer division halves the sides, so
			// odd sizes round down.
			double tanHalfFOV = Math.Tan((workspace.cameraFOV/2)*(Math.PI/180.0));
			double distance = ((image.Size.Width/2));
			if(distance < (image.Size.Height/2))
				distance = (image.Size.Height/2);
			distance_to_camera = distance / tanHalfFOV;
			// A is the apex at +d on z. B and C double the edge ends and sit at -d, so each side
			// from A crosses z = 0 exactly at the edge's centred coordinates and runs as far again
			// beyond.
			Vector3D A = new Vector3D(0,0, distance_to_camera);
			for (int i = 0; i < Line3DArray.Count; i++)
			{
				Line3D temp = (Line3D)Line3DArray[i];
				Vector3D B = new Vector3D((temp.p1.x*2), (temp.p1.y*2), ((-1)*distance_to_camera));
				Vector3D C = new Vector3D((temp.p2.x*2), (temp.p2.y*2), ((-1)*distance_to_camera));
				Triangle3DArray.Add(new Triangle3D(A,B,C));
				Triangle3DArray.Capacity += 1;
			}
			return Triangle3DArray;
		}

		/// <summary>
		/// Rotates every vertex about the y axis by degree: x' = x cos + z sin, z' = -x sin + z
		/// cos, with y unchanged. At 90 degrees, the apex (0, 0, 320) goes to (320, 0, 0).
		/// </summary>
		private ArrayList rotate3DTriangles(ArrayList Triangle3DArray)
		{
			ArrayList rotatedTriangles = new ArrayList(1);
			double x; double z;
			foreach(Triangle3D p in Triangle3DArray)
			{
				Vector3D t1 = p.p1;
				Vector3D t2 = p.p2;
				Vector3D t3 = p.p3;

				x = t1.x; z = t1.z;
				t1.x = (x*Math.Cos(degree*(Math.PI/180.0)) + z*Math.Sin(degree*(Math.PI/180.0)));
				t1.z = (((-1)*x)*Math.Sin(degree*(Math.PI/180.0)) + z*Math.Cos(degree*(Math.PI/180.0)));

				x = t2.x; z = t2.z;
				t2.x = (x*Math.Cos(degree*(Math.PI/180.0)) + z*Math.Sin(degree*(Math.PI/180.0)));
				t2.z = (((-1)*x)*Math.Sin(degree*(Math.PI/180.0)) + z*Math.Cos(degree*(Math.PI/180.0)));

				x = t3.x; z = t3.z;
				t3.x = (x*Math.Cos(degree*(Math.PI/180.0)) + z*Math.Sin(degree*(Math.PI/180.0)));
				t3.z = (((-1)*x)*Math.Sin(degree*(Math.PI/180.0)) + z*Math.Cos(degree*(Math.PI/180.0)));

				rotatedTriangles.Add(new Triangle3D(t1,t2,t3));
				rotatedTriangles.Capacity += 1;
			}
			return rotatedTriangles;
		}

		/// <summary>
		/// Re-association replaces the image and clears all groups drawn so far. A rejected image
		/// changes nothing; an unreadable file takes the image out of the workspace.
		/// </summary>
		private void DegreeEditItem_Click(object sender, System.EventArgs e)
		{
			ImageAssociator a= new ImageAssociator(imageFile, degree);
			a.ShowDialog();
			if(a.canceled)
			{
				a.Close();
				return;
			}
			string newFile = a.imageFile.Trim();
			double newDegree = a.degree;
			a.Close();
			try
			{
				Bitmap newImage = new Bitmap(newFile);
				Screen s = Screen.FromControl(workspace.desktop);
				int screenHeight = s.WorkingArea.Height;
				int screenWidth = s.WorkingArea.Width;
				if(screenHeight >= newImage.Size.Height && screenWidth >= newImage.Size.Width)
				{
					workspace.setImageSize(newImage.Size);
					if(workspace.verifySize(newImage.Size))
					{
						imageFile = newFile;
						degree = newDegree;
						// The old bitmap keeps its file open until it is disposed.
						ScratchPad.Image = newImage;
						image.Dispose();
						image = newImage;
						greatestX = (-1)*image.Size.Width;
						greatestY = (-1)*image.Size.Height;
						smallestY = image.Size.Height;
						ClientSize = image.Size;
						Text = degree.ToString()+":Add Mode";
						groups = new ArrayList(1);
					}
					else
					{
						MessageBox.Show("Image Size is not compatible with workspace");
						newImage.Dispose();
					}
				}
				else
				{
					MessageBox.Show("Image Size is too large for current screen resolution\r\nCurrent Screen Resolution: "+
						screenWidth.ToString()+"X"+screenHeight.ToString()+"\r\nImage Resolution: "+
						newImage.Size.Width.ToString()+"X"+newImage.Size.Height.ToString());
					newImage.Dispose();
				}
			}
			catch(ArgumentException)
			{
				MessageBox.Show("Invalid Image File: "+newFile);
				a.Close();
				workspace.removeImage(this);
			}

		}
	}
}
