using System.Collections;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace SPStudio.Tests
{
	public class ModelTests : UiTest
	{
		static readonly int[] square = { 12,12, 18,12, 18,18, 12,18 };

		/// <summary>
		/// Opens, as File > Open Workspace does, a workspace of 30x30 images at 0, 90, 180 and 270
		/// degrees, each outlined by the same small square but the last, which gets lastOutline.
		/// </summary>
		static Desktop open(string dir, int[] lastOutline)
		{
			string a = Ui.image(dir, "a.png", 30, 30);
			Desktop d = Ui.desktop();
			Ui.call(d, "takeWorkspace", new Workspace(d, Ui.wks(dir, "demo", 60, 30, 30,
				a, 0, square, a, 90, square, a, 180, square, a, 270, lastOutline)));
			return d;
		}

		static Form child(Desktop d, System.Type type)
		{
			foreach(Form f in d.MdiChildren)
				if(f.GetType() == type && !f.IsDisposed)
					return f;
			return null;
		}

		static int[] range(int count)
		{
			int[] r = new int[count];
			for(int i = 0; i < count; i++)
				r[i] = i;
			return r;
		}

		static void press(Form f, string button)
		{
			((Button)Ui.control(f, button)).PerformClick();
		}

		[Fact]
		public void RunAlgorithmThenShiftARegionAndFinalize()
		{
			Desktop d = open(Ui.tempDir(), square);
			int shown = 0, needed = 1;
			Ui.answering(() => Ui.click(d, "Run Algorithm"), f =>
			{
				shown = f.ClientSize.Height;
				needed = Ui.control(f, "ButtonPanel").Bottom;
				press(f, "OkayButton");
			});
			Assert.True(shown >= needed, "the buttons lie outside the dialog");
			Workspace ws = d.workspace;
			int n = ws.vectorCols, rows = ws.vectorRows;
			// Cancel on a second run keeps the grid of the first.
			Ui.answering(() => Ui.click(d, "Run Algorithm"), f => press(f, "Cancel_Button"));
			Assert.Equal(new int[] { n, rows }, new int[] { ws.vectorCols, ws.vectorRows });
			Assert.Equal((n-1)*(rows-1)*(n-1), ws.shiftVoxels.Count);
			// The voxels keep the grid points themselves, so they see the flags set afterwards.
			Assert.Same(ws.vectors[0,0,0], ((Voxel)ws.shiftVoxels[0]).p1);
			Assert.True(Ui.item(d, "Shift").Enabled);
			Assert.NotNull(child(d, typeof(ShiftVoxelView)));
			// The middle of the grid is inside every outline; a corner is outside some.
			Vector3D mid = ws.vectors[n/2, rows/2, n/2];
			Assert.True(mid.in0to90 && mid.in90to180 && mid.in180to270 && mid.in270to360);
			Vector3D corner = ws.vectors[0,0,0];
			Assert.False(corner.in0to90 && corner.in90to180 && corner.in180to270 && corner.in270to360);

			// Region 90-180 moves one step along +Y: each point takes the flag of the one below
			// it, and the bottom row, which the region leaves, is cleared.
			Form shift = child(d, typeof(ShiftForm));
			bool[,,] before = new bool[n,rows,n];
			foreach(int x in range(n)) foreach(int y in range(rows)) foreach(int z in range(n))
				before[x,y,z] = ws.vectors[x,y,z].in90to180;
			((ComboBox)Ui.control(shift, "RegionBox")).SelectedIndex = 1;
			press(shift, "PlusYButton");
			foreach(int x in range(n)) foreach(int y in range(rows)) foreach(int z in range(n))
				Assert.Equal(y > 0 && before[x,y-1,z], ws.vectors[x,y,z].in90to180);

			// The model is the grid cells whose eight corners lie in all four regions.
			int inAll = 0;
			foreach(int x in range(n-1)) foreach(int y in range(rows-1)) foreach(int z in range(n-1))
			{
				bool all = true;
				foreach(int i in range(8))
				{
					Vector3D p = ws.vectors[x + i % 2, y + i / 2 % 2, z + i / 4];
					all = all && p.in0to90 && p.in90to180 && p.in180to270 && p.in270to360;
				}
				if(all)
					inAll++;
			}
			press(shift, "FinalizeButton");
			Assert.True(inAll > 0);
			Assert.Equal(inAll, ws.finalizedVoxels.Count);
			Assert.NotNull(child(d, typeof(VoxelView)));
		}

		[Fact]
		public void SaveModelThenLoadItAfterCloseAndOpen()
		{
			string dir = Ui.tempDir();
			Desktop d = open(dir, square);
			Vector3D[] c = new Vector3D[9];
			for(int i = 0; i < 9; i++)
				c[i] = new Vector3D(i / 3.0, -i, 0.125 * i);
			d.workspace.finalizedVoxels.Add(new Voxel(c[0],c[1],c[2],c[3],c[4],c[5],c[6],c[7]));
			d.workspace.finalizedVoxels.Add(new Voxel(c[8],c[7],c[6],c[5],c[4],c[3],c[2],c[1]));
			Ui.click(d, "File", "Save Model");
			Ui.click(d, "File", "Close Workspace");
			Ui.call(d, "takeWorkspace", new Workspace(d, Path.Combine(dir, "demo.wks")));
			Ui.click(d, "File", "Load Model");
			ArrayList model = d.workspace.finalizedVoxels;
			Assert.Equal(2, model.Count);
			Voxel second = (Voxel)model[1];
			Assert.Equal(8.0 / 3, second.p1.x, 9);
			Assert.Equal(-7, second.p2.y);
			Assert.Equal(0.125, second.p8.z);
			Assert.NotNull(child(d, typeof(VoxelView)));

			// After a cut-off file fails to load, Save Model writes the model it had.
			string mdl = Path.Combine(dir, "demo.mdl");
			string saved = File.ReadAllText(mdl);
			File.WriteAllText(mdl, saved.Substring(0, saved.TrimEnd().LastIndexOf('\n') + 1));
			Ui.answering(() => Ui.click(d, "File", "Load Model"));
			Ui.click(d, "File", "Save Model");
			Assert.Equal(saved, File.ReadAllText(mdl));
		}

		[Fact]
		public void RunAlgorithmAndLoadModelReportWhatIsMissing()
		{
			Desktop d = open(Ui.tempDir(), new int[0]);
			ArrayList messages = Ui.answering(() => Ui.click(d, "Run Algorithm"));
			Assert.StartsWith("The following images are missing data", (string)Assert.Single(messages));

			((ImageContainer)d.workspace.imageContainers[3]).groups.Add(new ArrayList(new object[] {
				new System.Drawing.Point(12,12), new System.Drawing.Point(18,12), new System.Drawing.Point(18,18) }));
			messages = Ui.answering(() => Ui.click(d, "Run Algorithm"), f => press(f, "Cancel_Button"));
			Assert.Equal(new object[] { "No shift voxels were generated." }, messages.ToArray());
			Assert.False(Ui.item(d, "Shift").Enabled);

			messages = Ui.answering(() => Ui.click(d, "File", "Load Model"));
			Assert.Equal(new object[] { "Model file not found" }, messages.ToArray());
		}
	}
}
