using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace SPStudio
{
	/// <summary>
	/// Shows the finalized model in a fixed isometric projection, scaled to fit the window.
	/// ShiftVoxelView paints the shift voxels with the same code.
	/// </summary>
	public class VoxelView : System.Windows.Forms.Form
	{
		public Workspace workspace = null;
		/// <summary>
		/// one colour for each region a voxel can be drawn in
		/// </summary>
		protected Color[] colours;

		public VoxelView(Workspace Parent) : this(Parent, "Model", new Color[] { Color.FromArgb(160, Color.SteelBlue) })
		{}

		protected VoxelView(Workspace Parent, string Title, Color[] Colours)
		{
			InitializeComponent();
			workspace = Parent;
			colours = Colours;
			Text = Title;
			MdiParent = Parent.desktop;
			Show();
		}

		#region Designer generated code
		private void InitializeComponent()
		{
			// 
			// VoxelView
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(400, 400);
			this.Name = "VoxelView";
			this.ResizeRedraw = true;
		}
		#endregion

		protected virtual ArrayList getVoxels()
		{
			return workspace.finalizedVoxels;
		}

		/// <summary>
		/// Whether the voxel is drawn in the colour of this region.
		/// </summary>
		protected virtual bool inRegion(Voxel v, int region)
		{
			return true;
		}

		/// <summary>
		/// The voxel's outline in a fixed isometric projection: x and z run down to the right and
		/// left at 30 degrees, y runs up. Seen along (1,1,1), a cube's outline is the hexagon of
		/// the six corners other than p1 and p7.
		/// </summary>
		private static PointF[] outline(Voxel v)
		{
			Vector3D[] corners = { v.p2, v.p3, v.p4, v.p8, v.p5, v.p6 };
			PointF[] hexagon = new PointF[6];
			for(int i = 0; i < 6; i++)
			{
				Vector3D p = corners[i];
				hexagon[i] = new PointF((float)((p.x - p.z) * 0.8660254), (float)((p.x + p.z) * 0.5 - p.y));
			}
			return hexagon;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			ArrayList voxels = getVoxels();
			if(voxels == null || voxels.Count == 0)
				return;
			float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
			foreach(Voxel v in voxels)
			{
				foreach(PointF q in outline(v))
				{
					minX = Math.Min(minX, q.X); maxX = Math.Max(maxX, q.X);
					minY = Math.Min(minY, q.Y); maxY = Math.Max(maxY, q.Y);
				}
			}
			float scale = Math.Min((ClientSize.Width - 8) / Math.Max(maxX - minX, 1), (ClientSize.Height - 8) / Math.Max(maxY - minY, 1));
			SolidBrush[] brushes = new SolidBrush[colours.Length];
			for(int r = 0; r < colours.Length; r++)
				brushes[r] = new SolidBrush(colours[r]);
			foreach(Voxel v in voxels)
			{
				PointF[] hexagon = outline(v);
				for(int i = 0; i < 6; i++)
					hexagon[i] = new PointF(4 + (hexagon[i].X - minX) * scale, 4 + (hexagon[i].Y - minY) * scale);
				for(int r = 0; r < colours.Length; r++)
				{
					if(inRegion(v, r))
						e.Graphics.FillPolygon(brushes[r], hexagon);
				}
			}
		}
	}
}
