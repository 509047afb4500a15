/*
 * Covers creating a workspace, saving, closing and reopening it, refusing files it cannot read,
 * and exiting, all through the Desktop menus and the Workspace constructor. newWorkspace and
 * addImage are shared helpers that the other test classes use to build their starting state; each
 * answers one modal dialog. A Workspace built from a file signals failure by setting
 * creationCanceled and showing one message box, and the tests check both.
 */
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace SPStudio.Tests
{
	public class WorkspaceTests : UiTest
	{
		/// <summary>
		/// A new workspace in dir through File > New Workspace.
		/// </summary>
		public static Desktop newWorkspace(string dir)
		{
			Desktop d = Ui.desktop();
			Ui.answering(() => Ui.click(d, "File", "New Workspace"),
				Ui.fill("OkayButton", "NameBox", "demo", "LocationBox", dir, "FOVBox", "60"));
			return d;
		}

		/// <summary>
		/// Image > Add Image with the file and degree given; returns the messages shown.
		/// </summary>
		public static ArrayList addImage(Desktop d, string file, string degree)
		{
			// Returns the messages shown, so callers can check refusals.
			return Ui.answering(() => Ui.click(d, "Image", "Add Image"),
				Ui.fill("OkayButton", "ImageFileBox", file, "DegreeBox", degree));
		}

		[Fact]
		public void NewWorkspaceRefusesBadValuesThenOpens()
		{
			string dir = Ui.tempDir();
			Desktop d = Ui.desktop();
			// Each answer goes to the dialog reopened after a refusal and sets only the boxes it
			// names. The empty name, the missing location and the field of view of 180 are refused
			// in turn, and the fourth answer is accepted.
			ArrayList messages = Ui.answering(() => Ui.click(d, "File", "New Workspace"),
				Ui.fill("OkayButton", "NameBox", "", "LocationBox", dir, "FOVBox", "60"),
				Ui.fill("OkayButton", "NameBox", "demo", "LocationBox", dir + "/none"),
				Ui.fill("OkayButton", "LocationBox", dir, "FOVBox", "180"),
				Ui.fill("OkayButton", "FOVBox", "60"));
			Assert.Equal(3, messages.Count);
			Assert.Equal("The workspace needs a name", messages[0]);
			Assert.NotNull(d.workspace);
			Assert.Equal(60, d.workspace.cameraFOV);
			Assert.True(Ui.item(d, "Image").Enabled);
			Assert.False(Ui.item(d, "Run Algorithm").Enabled);
		}

		[Fact]
		public void SaveCloseAndOpenBringBackImagesOutlinesAndShiftGrid()
		{
			string dir = Ui.tempDir();
			Desktop d = newWorkspace(dir);
			addImage(d, Ui.image(dir, "a.png", 40, 30), "10");
			addImage(d, Ui.image(dir, "b.png", 40, 30), "100");
			ImageContainer ic = (ImageContainer)d.workspace.imageContainers[1];
			ic.groups.Add(new ArrayList(new object[] { new Point(1,2), new Point(30,2), new Point(30,20) }));
			Workspace ws = d.workspace;
			// The grid is set by hand: index i goes to [i%2, i/2%2, i/4], so [1,0,1] is i = 5 with
			// x = 5.
			ws.vectors = new Vector3D[2,2,2];
			foreach(int i in new int[] { 0, 1, 2, 3, 4, 5, 6, 7 })
				ws.vectors[i % 2, i / 2 % 2, i / 4] = new Vector3D(i, -i, 2 * i);
			ws.vectors[1,0,1].in180to270 = false;
			ws.vectorCols = ws.vectorRows = 2;
			// A single null entry makes shiftVoxels non-empty; once reopened, the workspace holds
			// one voxel whose corners are the grid points.
			ws.shiftVoxels.Add(null);
			Ui.click(d, "File", "Save Workspace");
			Ui.click(d, "File", "Close Workspace");
			// Closing removes every child window and disables Save Workspace.
			Assert.Empty(d.MdiChildren);
			Assert.False(Ui.item(d, "File", "Save Workspace").Enabled);

			// Built directly, so the Desktop does not hold it until takeWorkspace is called below.
			Workspace back = new Workspace(d, Path.Combine(dir, "demo.wks"));
			Assert.False(back.creationCanceled);
			Assert.Equal(2, back.imageCount());
			ImageContainer b = (ImageContainer)back.imageContainers[1];
			Assert.Equal(100, b.degree);
			Assert.Equal(new object[] { new Point(1,2), new Point(30,2), new Point(30,20) }, ((ArrayList)b.groups[0]).ToArray());
			Assert.Equal(5, back.vectors[1,0,1].x);
			// The cleared flag comes back cleared, and the one left alone stays set.
			Assert.False(back.vectors[1,0,1].in180to270);
			Assert.True(back.vectors[1,0,1].in270to360);
			Assert.Single(back.shiftVoxels);
			Assert.Same(back.vectors[1,1,1], ((Voxel)back.shiftVoxels[0]).p7);
			Assert.True(Ui.item(d, "Shift").Enabled);

			// The opened workspace saves its grid again.
			string sft = File.ReadAllText(Path.Combine(dir, "demo.sft"));
			// takeWorkspace is private and makes the reopened workspace current, so Save writes
			// its grid, which must match the first file exactly.
			Ui.call(d, "takeWorkspace", back);
			Ui.click(d, "File", "Save Workspace");
			Assert.Equal(sft, File.ReadAllText(Path.Combine(dir, "demo.sft")));
		}

		[Fact]
		public void OpenShowsAMessageForAFileItCannotRead()
		{
			string dir = Ui.tempDir();
			Desktop d = Ui.desktop();
			string good = Ui.wks(dir, "good", 60, 40, 30, Ui.image(dir, "a.png", 40, 30), 0, new int[0]);
			// The field of view line is replaced by a word, so reading the number fails.
			File.WriteAllText(Path.Combine(dir, "badnumber.wks"), File.ReadAllText(good).Replace("\n60\n", "\nsixty\n"));
			// The image path named in this file does not exist.
			string gone = Ui.wks(dir, "gone", 60, 40, 30, Path.Combine(dir, "gone.png"), 0, new int[0]);
			foreach(string file in new string[] { Path.Combine(dir, "missing.wks"), Path.Combine(dir, "badnumber.wks"), gone })
			{
				Workspace ws = null;
				// The constructor runs inside answering, so the message box it raises is
				// collected; ws is assigned in the lambda.
				ArrayList messages = Ui.answering(() => ws = new Workspace(d, file));
				Assert.True(ws.creationCanceled);
				Assert.StartsWith("Cannot open workspace", (string)Assert.Single(messages));
			}
			Assert.False(new Workspace(d, good).creationCanceled);
		}

		[Fact]
		public void ExitClosesTheWorkspaceAndTheProgram()
		{
			string dir = Ui.tempDir();
			Desktop d = newWorkspace(dir);
			addImage(d, Ui.image(dir, "a.png", 40, 30), "0");
			Workspace ws = d.workspace;
			ImageContainer ic = (ImageContainer)ws.imageContainers[0];
			// Exit marks the workspace as closing and disposes its image window and the main
			// window.
			Ui.click(d, "File", "Exit");
			Assert.True(ws.closing);
			Assert.True(ic.IsDisposed);
			Assert.True(d.IsDisposed);
		}
	}
}
