using System.Collections;
using System.Drawing;

namespace SPStudio
{
	/// <summary>
	/// Shows the shift voxels, each in the colour of every region that holds all eight of its
	/// corners: red 0-90, green 90-180, blue 180-270, orange 270-360.
	/// </summary>
	public class ShiftVoxelView : VoxelView
	{
		public ShiftVoxelView(Workspace Parent) : base(Parent, "Shift View", new Color[] {
			Color.FromArgb(60, Color.Red), Color.FromArgb(60, Color.Green), Color.FromArgb(60, Color.Blue), Color.FromArgb(60, Color.Orange) })
		{}

		protected override ArrayList getVoxels()
		{
			return workspace.shiftVoxels;
		}

		protected override bool inRegion(Voxel v, int region)
		{
			return v.inRegion(region);
		}
	}
}
