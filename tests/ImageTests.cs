/*
 * Drives image handling the way a user does. The Add Image and Re-Associate dialogs are answered
 * through Ui.answering, which collects every message box so the test can check it. Outline drawing
 * calls the image window's private mouse and key handlers directly with made-up events, so no real
 * input is needed. Each test builds a fresh workspace in its own temp directory and adds 40x30
 * images, which makes any other size the mismatched case.
 */
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace SPStudio.Tests
{
	public class ImageTests : UiTest
	{
		[Fact]
		public void AddImageRefusesMissingUnreadableAndOtherSizedFiles()
		{
			string dir = Ui.tempDir();
			Desktop d = WorkspaceTests.newWorkspace(dir);
			string a = Ui.image(dir, "a.png", 40, 30);
			// The first answer names a missing file and the second a non-numeric degree. The third
			// changes only the degree, so it relies on the file box still holding a from the
			// second answer, as the list entry checked at the end shows.
			ArrayList messages = Ui.answering(() => Ui.click(d, "Image", "Add Image"),
				Ui.fill("OkayButton", "ImageFileBox", Path.Combine(dir, "none.png"), "DegreeBox", "0"),
				Ui.fill("OkayButton", "ImageFileBox", a, "DegreeBox", "north"),
				Ui.fill("OkayButton", "DegreeBox", "45"));
			// Only the first two answers are refused; the third adds the image.
			Assert.Equal(2, messages.Count);
			File.WriteAllText(Path.Combine(dir, "bad.png"), "not an image");
			messages.AddRange(WorkspaceTests.addImage(d, Path.Combine(dir, "bad.png"), "0"));
			messages.AddRange(WorkspaceTests.addImage(d, Ui.image(dir, "big.png", 50, 30), "0"));
			// The two refusals below are appended to the earlier list, so they land at indices 2
			// and 3.
			Assert.Equal("Invalid Image File: " + Path.Combine(dir, "bad.png"), messages[2]);
			Assert.Equal("Image Size is not compatible with workspace", messages[3]);
			Assert.Equal(1, d.workspace.imageCount());
			Assert.True(Ui.item(d, "View").Enabled);
			Ui.click(d, "View", "Images");
			// The image list window is a private field read by reflection.
			ListBox list = (ListBox)Ui.control((Form)Ui.field(d.workspace, "imageList"), "AvailableImages");
			Assert.Equal("45 Degrees : " + a, list.GetItemText(list.Items[0]));
		}

		[Fact]
		public void RunAlgorithmNeedsEachQuarterWhileImagesAreReassociatedAndRemoved()
		{
			string dir = Ui.tempDir();
			Desktop d = WorkspaceTests.newWorkspace(dir);
			string a = Ui.image(dir, "a.png", 40, 30);
			// These three degrees cover three of the four quarters, so Run Algorithm stays
			// disabled until 359 fills the 270 to 360 quarter.
			foreach(string degree in new string[] { "0", "90", "180" })
				WorkspaceTests.addImage(d, a, degree);
			Assert.False(Ui.item(d, "Run Algorithm").Enabled);
			WorkspaceTests.addImage(d, a, "359");
			Assert.True(Ui.item(d, "Run Algorithm").Enabled);

			ImageContainer first = (ImageContainer)d.workspace.imageContainers[0];
			Ui.answering(() => Ui.click(first, "Edit", "Re-Associate"), Ui.fill("OkayButton", "DegreeBox", "30"));
			// The window title takes the form degree:mode.
			Assert.Equal("30:Add Mode", first.Text);
			Assert.Equal("30 Degrees : " + a, first.ToString());

			// Index 2 is the 180 image; removing it leaves the 180 to 270 quarter empty again.
			Ui.click((ImageContainer)d.workspace.imageContainers[2], "Edit", "Remove");
			Assert.Equal(3, d.workspace.imageCount());
			Assert.False(Ui.item(d, "Run Algorithm").Enabled);

			// An image of another size keeps the file, degree and window; an unreadable one takes
			// the image out of the workspace.
			ArrayList messages = Ui.answering(() => Ui.click(first, "Edit", "Re-Associate"),
				Ui.fill("OkayButton", "ImageFileBox", Ui.image(dir, "big.png", 50, 30), "DegreeBox", "200"));
			Assert.Equal("Image Size is not compatible with workspace", Assert.Single(messages));
			Assert.Equal("30 Degrees : " + a, first.ToString());
			// Closing the window leaves it undisposed, so its Edit menu still works for the next
			// Re-Associate.
			first.Close();
			Assert.False(first.IsDisposed);
			string bad = Path.Combine(dir, "bad.png");
			File.WriteAllText(bad, "not an image");
			messages = Ui.answering(() => Ui.click(first, "Edit", "Re-Associate"), Ui.fill("OkayButton", "ImageFileBox", bad));
			Assert.Equal("Invalid Image File: " + bad, Assert.Single(messages));
			// A failed re-association takes the image out, so the count drops from 3 to 2.
			Assert.False(d.workspace.imageContainers.Contains(first));
			Assert.Equal(2, d.workspace.imageCount());
		}

		/// <summary>
		/// Invokes the named private handler by reflection with a single click, no wheel delta and
		/// a null sender.
		/// </summary>
		static void mouse(ImageContainer ic, string handler, MouseButtons button, int x, int y)
		{
			Ui.call(ic, handler, null, new MouseEventArgs(button, 1, x, y, 0));
		}

		static void escape(ImageContainer ic)
		{
			Ui.call(ic, "ImageContainer_KeyDown", null, new KeyEventArgs(Keys.Escape));
		}

		[Fact]
		public void OutlinesAreDrawnEndedDroppedAndEdited()
		{
			string dir = Ui.tempDir();
			Desktop d = WorkspaceTests.newWorkspace(dir);
			WorkspaceTests.addImage(d, Ui.image(dir, "a.png", 40, 30), "0");
			ImageContainer ic = (ImageContainer)d.workspace.imageContainers[0];
			MenuItem mode = Ui.item(ic, "Mode");

			foreach(Point p in new Point[] { new Point(5,5), new Point(20,5), new Point(20,20), new Point(5,20) })
				mouse(ic, "ScratchPad_MouseDown", MouseButtons.Left, p.X, p.Y);
			// While a polygon is still being drawn, the Mode menu is locked.
			Assert.False(mode.Enabled);
			// Escape takes back the last point placed, and the right-click ends the polygon,
			// leaving three points.
			escape(ic);
			mouse(ic, "ScratchPad_MouseDown", MouseButtons.Right, 0, 0);
			Assert.True(mode.Enabled);
			Assert.Equal(new object[] { new Point(5,5), new Point(20,5), new Point(20,20) }, ((ArrayList)ic.groups[0]).ToArray());

			// A polygon of two points is dropped; a click off the image is clamped to its edge.
			mouse(ic, "ScratchPad_MouseDown", MouseButtons.Left, 30, 5);
			// x = -7 lies left of the image and is stored as 0.
			mouse(ic, "ScratchPad_MouseDown", MouseButtons.Left, -7, 9);
			Assert.Equal(new Point(0, 9), ((ArrayList)ic.groups[1])[1]);
			// Ending a polygon of two points drops it, leaving only the first group.
			mouse(ic, "ScratchPad_MouseDown", MouseButtons.Right, 0, 0);
			Assert.Single(ic.groups);

			// Edit mode: a point a few pixels away is picked and dragged, one farther is not, and
			// Escape deletes the picked one, dropping a group left with two.
			Ui.click(ic, "Mode", "Edit");
			// (22,7) is within reach of (20,5), so that point is picked, and Mode stays locked
			// until the mouse is released.
			mouse(ic, "ScratchPad_MouseDown", MouseButtons.Left, 22, 7);
			Assert.False(mode.Enabled);
			mouse(ic, "ScratchPad_MouseMove", MouseButtons.Left, 25, 8);
			mouse(ic, "ScratchPad_MouseUp", MouseButtons.Left, 25, 8);
			Assert.True(mode.Enabled);
			Assert.Equal(new Point(25,8), ((ArrayList)ic.groups[0])[1]);
			// (10,10) is near no point, so nothing is picked and Mode stays enabled.
			mouse(ic, "ScratchPad_MouseDown", MouseButtons.Left, 10, 10);
			Assert.True(mode.Enabled);
			// This picks (5,5). Escape deletes it, leaving two points, so the whole group goes.
			mouse(ic, "ScratchPad_MouseDown", MouseButtons.Left, 5, 5);
			escape(ic);
			Assert.Empty(ic.groups);

			// Escape drops every group left with fewer than three points, a short one that a
			// workspace file brought among them, in both modes.
			ArrayList shortGroup = new ArrayList(new object[] { new Point(35,25), new Point(36,25) });
			// These groups are added directly, just as a loaded workspace would hold them.
			ic.groups.Add(shortGroup);
			ic.groups.Add(new ArrayList(new object[] { new Point(5,5), new Point(20,5), new Point(20,20) }));
			// Deleting the picked point leaves the triangle with two, and the pre-existing short
			// group is dropped along with it.
			mouse(ic, "ScratchPad_MouseDown", MouseButtons.Left, 5, 5);
			escape(ic);
			Assert.Empty(ic.groups);
			ic.groups.Add(shortGroup);
			Ui.click(ic, "Mode", "Add");
			// The Add-mode click places a point that Escape takes back, and the short group is
			// dropped here too.
			mouse(ic, "ScratchPad_MouseDown", MouseButtons.Left, 8, 8);
			escape(ic);
			Assert.Empty(ic.groups);
		}
	}
}
