/*
 * Runs the main MDI window, whose menus pass each command to the one open Workspace. The
 * constructor disables everything that needs a workspace and hooks an idle handler. New and Open
 * close any current workspace before taking the next one. Closing a workspace also closes every
 * MDI child window and disables its menus again. When the program is idle, the Enabled state of
 * this window's menus is copied into the merged menus of children that have menus of their own.
 */
using System;
using System.Windows.Forms;

namespace SPStudio
{
	/// <summary>
	/// The main window: the MDI parent of every image, list and view, holding one workspace at a
	/// time.
	/// </summary>
	public class Desktop : System.Windows.Forms.Form
	{
		/// <summary>
		/// the open workspace, or null
		/// </summary>
		public Workspace workspace = null;

		private System.Windows.Forms.MainMenu DesktopMenu;
		private System.Windows.Forms.MenuItem FileMenu;
		private System.Windows.Forms.MenuItem NewWorkspaceItem;
		private System.Windows.Forms.MenuItem OpenWorkspaceItem;
		private System.Windows.Forms.MenuItem SaveWorkspaceItem;
		private System.Windows.Forms.MenuItem CloseWorkspaceItem;
		private System.Windows.Forms.MenuItem SaveModelItem;
		private System.Windows.Forms.MenuItem LoadModelItem;
		private System.Windows.Forms.MenuItem ExitItem;
		private System.Windows.Forms.MenuItem ImageMenu;
		private System.Windows.Forms.MenuItem AddImageItem;
		private System.Windows.Forms.MenuItem ViewMenu;
		private System.Windows.Forms.MenuItem ImagesViewItem;
		private System.Windows.Forms.MenuItem RunAlgMenu;
		private System.Windows.Forms.MenuItem ShiftMenu;

		public Desktop()
		{
			InitializeComponent();
			// No workspace is open at start, so the items that would call into one begin disabled.
			toggleWorkspaceMenus(false);
			// Unsubscribed in Desktop_Closing; the new delegate there still matches, as delegates
			// compare equal by target and method.
			Application.Idle += new EventHandler(Desktop_Idle);
		}

		[STAThread]
		static void Main()
		{
			Application.Run(new Desktop());
		}

		#region Designer generated code
		private void InitializeComponent()
		{
			this.DesktopMenu = new System.Windows.Forms.MainMenu();
			this.FileMenu = new System.Windows.Forms.MenuItem();
			this.NewWorkspaceItem = new System.Windows.Forms.MenuItem();
			this.OpenWorkspaceItem = new System.Windows.Forms.MenuItem();
			this.SaveWorkspaceItem = new System.Windows.Forms.MenuItem();
			this.CloseWorkspaceItem = new System.Windows.Forms.MenuItem();
			this.SaveModelItem = new System.Windows.Forms.MenuItem();
			this.LoadModelItem = new System.Windows.Forms.MenuItem();
			this.ExitItem = new System.Windows.Forms.MenuItem();
			this.ImageMenu = new System.Windows.Forms.MenuItem();
			this.AddImageItem = new System.Windows.Forms.MenuItem();
			this.ViewMenu = new System.Windows.Forms.MenuItem();
			this.ImagesViewItem = new System.Windows.Forms.MenuItem();
			this.RunAlgMenu = new System.Windows.Forms.MenuItem();
			this.ShiftMenu = new System.Windows.Forms.MenuItem();
			// 
			// DesktopMenu
			// 
			this.DesktopMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						this.FileMenu,
																						this.ImageMenu,
																						this.ViewMenu,
																						this.RunAlgMenu,
																						this.ShiftMenu});
			// 
			// FileMenu
			// 
			this.FileMenu.Index = 0;
			this.FileMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.NewWorkspaceItem,
																					 this.OpenWorkspaceItem,
																					 this.SaveWorkspaceItem,
																					 this.CloseWorkspaceItem,
																					 this.SaveModelItem,
																					 this.LoadModelItem,
																					 this.ExitItem});
			this.FileMenu.Text = "File";
			// 
			// NewWorkspaceItem
			// 
			this.NewWorkspaceItem.Index = 0;
			this.NewWorkspaceItem.Text = "New Workspace";
			this.NewWorkspaceItem.Click += new System.EventHandler(this.NewWorkspaceItem_Click);
			// 
			// OpenWorkspaceItem
			// 
			this.OpenWorkspaceItem.Index = 1;
			this.OpenWorkspaceItem.Text = "Open Workspace";
			this.OpenWorkspaceItem.Click += new System.EventHandler(this.OpenWorkspaceItem_Click);
			// 
			// SaveWorkspaceItem
			// 
			this.SaveWorkspaceItem.Index = 2;
			this.SaveWorkspaceItem.Text = "Save Workspace";
			this.SaveWorkspaceItem.Click += new System.EventHandler(this.SaveWorkspaceItem_Click);
			// 
			// CloseWorkspaceItem
			// 
			this.CloseWorkspaceItem.Index = 3;
			this.CloseWorkspaceItem.Text = "Close Workspace";
			this.CloseWorkspaceItem.Click += new System.EventHandler(this.CloseWorkspaceItem_Click);
			// 
			// SaveModelItem
			// 
			this.SaveModelItem.Index = 4;
			this.SaveModelItem.Text = "Save Model";
			this.SaveModelItem.Click += new System.EventHandler(this.SaveModelItem_Click);
			// 
			// LoadModelItem
			// 
			this.LoadModelItem.Index = 5;
			this.LoadModelItem.Text = "Load Model";
			this.LoadModelItem.Click += new System.EventHandler(this.LoadModelItem_Click);
			// 
			// ExitItem
			// 
			this.ExitItem.Index = 6;
			this.ExitItem.Text = "Exit";
			this.ExitItem.Click += new System.EventHandler(this.ExitItem_Click);
			// 
			// ImageMenu
			// 
			this.ImageMenu.Index = 1;
			this.ImageMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.AddImageItem});
			this.ImageMenu.Text = "Image";
			// 
			// AddImageItem
			// 
			this.AddImageItem.Index = 0;
			this.AddImageItem.Text = "Add Image";
			this.AddImageItem.Click += new System.EventHandler(this.AddImageItem_Click);
			// 
			// ViewMenu
			// 
			this.ViewMenu.Index = 2;
			this.ViewMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.ImagesViewItem});
			this.ViewMenu.Text = "View";
			// 
			// ImagesViewItem
			// 
			this.ImagesViewItem.Index = 0;
			this.ImagesViewItem.Text = "Images";
			this.ImagesViewItem.Click += new System.EventHandler(this.ImagesViewItem_Click);
			// 
			// RunAlgMenu
			// 
			this.RunAlgMenu.Index = 3;
			this.RunAlgMenu.Text = "Run Algorithm";
			this.RunAlgMenu.Click += new System.EventHandler(this.RunAlgMenu_Click);
			// 
			// ShiftMenu
			// 
			this.ShiftMenu.Index = 4;
			this.ShiftMenu.Text = "Shift";
			this.ShiftMenu.Click += new System.EventHandler(this.ShiftMenu_Click);
			// 
			// Desktop
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(1000, 700);
			this.IsMdiContainer = true;
			this.Menu = this.DesktopMenu;
			this.Name = "Desktop";
			this.Text = "SPStudio";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.Desktop_Closing);

		}
		#endregion

		public void toggleViewMenu(bool enabled)
		{
			ViewMenu.Enabled = enabled;
		}

		public void toggleRunAlgMenu(bool enabled)
		{
			RunAlgMenu.Enabled = enabled;
		}

		public void toggleShiftMenu(bool enabled)
		{
			ShiftMenu.Enabled = enabled;
		}

		/// <summary>
		/// Enables the items that need a workspace; with false, the View, Run Algorithm and Shift
		/// menus are disabled too, as a closed workspace has nothing for them.
		/// </summary>
		private void toggleWorkspaceMenus(bool open)
		{
			SaveWorkspaceItem.Enabled = open;
			CloseWorkspaceItem.Enabled = open;
			SaveModelItem.Enabled = open;
			LoadModelItem.Enabled = open;
			ImageMenu.Enabled = open;
			if(!open)
			{
				toggleViewMenu(false);
				toggleRunAlgMenu(false);
				toggleShiftMenu(false);
			}
		}

		private void closeWorkspace()
		{
			// Returning on null lets New, Open and the window's closing call this when nothing is
			// open.
			if(workspace == null)
				return;
			workspace.close();
			workspace = null;
			// The model views are the workspace's too, though it does not keep them.
			foreach(Form child in MdiChildren)
				child.Close();
			toggleWorkspaceMenus(false);
		}

		/// <summary>
		/// Keeps a workspace unless its creation was canceled.
		/// </summary>
		private void takeWorkspace(Workspace ws)
		{
			// closeWorkspace has already run by now, so a canceled New or Open leaves no workspace
			// open and the menus disabled.
			if(ws.creationCanceled)
				return;
			workspace = ws;
			toggleWorkspaceMenus(true);
		}

		private void NewWorkspaceItem_Click(object sender, System.EventArgs e)
		{
			closeWorkspace();
			takeWorkspace(new Workspace(this));
		}

		private void OpenWorkspaceItem_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog open = new OpenFileDialog();
			open.Filter = "Workspaces (*.wks)|*.wks";
			// A canceled file dialog returns before closeWorkspace, so the current workspace stays
			// open.
			if(open.ShowDialog() != DialogResult.OK)
				return;
			closeWorkspace();
			takeWorkspace(new Workspace(this, open.FileName));
		}

		private void SaveWorkspaceItem_Click(object sender, System.EventArgs e)
		{
			// Reached only while a workspace is open, since toggleWorkspaceMenus enables this item
			// only then.
			workspace.save();
		}

		private void CloseWorkspaceItem_Click(object sender, System.EventArgs e)
		{
			closeWorkspace();
		}

		private void SaveModelItem_Click(object sender, System.EventArgs e)
		{
			workspace.saveMdl();
		}

		private void LoadModelItem_Click(object sender, System.EventArgs e)
		{
			workspace.loadMdl();
		}

		private void ExitItem_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void AddImageItem_Click(object sender, System.EventArgs e)
		{
			workspace.addImage();
		}

		private void ImagesViewItem_Click(object sender, System.EventArgs e)
		{
			// View, Run Algorithm and Shift are enabled only through the public toggles; nothing
			// in this class turns them on.
			workspace.viewMenu();
		}

		private void RunAlgMenu_Click(object sender, System.EventArgs e)
		{
			workspace.runAlgorithm();
		}

		private void ShiftMenu_Click(object sender, System.EventArgs e)
		{
			workspace.activateShift();
		}

		private void Desktop_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			closeWorkspace();
			Application.Idle -= new EventHandler(Desktop_Idle);
		}

		/// <summary>
		/// Under Mono, an MDI child with a menu of its own shows a copy of this menu merged with
		/// its own, made when the child is first activated, which later changes to either menu do
		/// not reach; the copies are brought in line whenever the program is idle.
		/// </summary>
		private void Desktop_Idle(object sender, EventArgs e)
		{
			foreach(Form child in MdiChildren)
			{
				if(child.Menu == null || child.MergedMenu == null)
					continue;
				// The merged menu lists this window's items first, then the child's own: with five
				// desktop menus, merged index 5 maps to the child's item 0.
				Menu.MenuItemCollection merged = child.MergedMenu.MenuItems;
				int own = DesktopMenu.MenuItems.Count;
				for(int i = 0; i < merged.Count; i++)
					copyEnabled(i < own ? DesktopMenu.MenuItems[i] : child.Menu.MenuItems[i-own], merged[i]);
			}
		}

		private static void copyEnabled(MenuItem from, MenuItem to)
		{
			// Writes only on a difference, so an idle pass with nothing changed leaves the items
			// untouched.
			if(to.Enabled != from.Enabled)
				to.Enabled = from.Enabled;
			// Pairs submenu items by position up to the shorter list; extra items on either side
			// are left as they are.
			for(int i = 0; i < from.MenuItems.Count && i < to.MenuItems.Count; i++)
				copyEnabled(from.MenuItems[i], to.MenuItems[i]);
		}
	}
}
