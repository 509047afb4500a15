using System;
using System.Windows.Forms;

namespace SPStudio
{
	/// <summary>
	/// Represents a collection of images.
	/// </summary>
	public class Workspace
	{
		public bool			creationCanceled = false;

		public bool			closing = false;

		public double		cameraFOV = 0;
		public double		greatestX = 0;
		public double		greatestY = 0;
		public double		smallestY = 0;
		public double		distance_to_camera = 0;
		public int			vectorRows = 0;
		public int			vectorCols = 0;
		
		public Desktop		desktop;

		/// <summary>
		/// Contains all of the image containers that belong in this workspace
		/// </summary>
		public System.Collections.ArrayList imageContainers;
 
		public System.Collections.ArrayList	shiftVoxels = null;
		public System.Collections.ArrayList	finalizedVoxels = null;
		public Vector3D[,,]	vectors = null;
 
		private string				location;
		private string				name;
		private ImageList			imageList = null;
		private System.Drawing.Size	imageSize;
		private ShiftVoxelView		shiftView = null;
		private ShiftForm			shiftForm = null;

		System.Collections.ArrayList model;

		/// <summary>
		/// A new, empty workspace: asks for its name, folder and camera field of view.
		/// </summary>
		public Workspace(Desktop Parent)
		{
			desktop = Parent;
			WorkspaceCreator c = new WorkspaceCreator();
			c.ShowDialog();
			if(c.canceled)
			{
				c.Close();
				creationCanceled = true;
				return;
			}
			name = c.workspaceName;
			location = c.location;
			cameraFOV = c.cameraFOV;
			c.Close();
			createLists();
		}

		/// <summary>
		/// Opens a workspace that save wrote, with its shift grid where location\name.sft exists.
		/// </summary>
		public Workspace(Desktop Parent, string wksFile)
		{
			desktop = Parent;
			createLists();
			FileHandler fh = new FileHandler();
			try
			{
				fh.setReadFile(wksFile);
				location = fh.getLine();
				name = fh.getLine();
				cameraFOV = Convert.ToDouble(fh.getLine());
				distance_to_camera = Convert.ToDouble(fh.getLine());
				greatestX = Convert.ToDouble(fh.getLine());
				greatestY = Convert.ToDouble(fh.getLine());
				smallestY = Convert.ToDouble(fh.getLine());
				int width = Convert.ToInt32(fh.getLine());
				imageSize = new System.Drawing.Size(width, Convert.ToInt32(fh.getLine()));
				while(fh.isEndOfFile() == false && fh.getLine() == "BEGIN_IMAGE")
				{
					string imageFile = fh.getLine();
					double degree = Convert.ToDouble(fh.getLine());
					System.Collections.ArrayList groups = new System.Collections.ArrayList(1);
					string line = fh.getLine();
					while(line == "BEGIN_GROUP")
					{
						System.Collections.ArrayList group = new System.Collections.ArrayList(1);
						line = fh.getLine();
						while(line != "END_GROUP")
						{
							group.Add(new System.Drawing.Point(Convert.ToInt32(line), Convert.ToInt32(fh.getLine())));
							group.Capacity += 1;
							line = fh.getLine();
						}
						groups.Add(group);
						groups.Capacity += 1;
						line = fh.getLine();
					}
					ImageContainer ic = new ImageContainer(this, imageFile, degree, groups);
					imageContainers.Add(ic);
					imageContainers.Capacity += 1;
					ic.Show();
				}
				imageList.updateList(imageContainers);
				desktop.toggleViewMenu(imageContainers.Count > 0);
				updateRunAlgMenu();
				if(System.IO.File.Exists(location+"\\"+name+".sft"))
				{
					loadSft(fh);
					desktop.toggleShiftMenu(true);
					activateShift();
				}
			}
			catch(Exception e)
			{
				fh.closeReader();
				MessageBox.Show("Cannot open workspace "+wksFile+": "+e.Message);
				close();
				creationCanceled = true;
			}
		}

		private void createLists()
		{
			imageContainers = new System.Collections.ArrayList(1);
			shiftVoxels = new System.Collections.ArrayList(1);
			finalizedVoxels = new System.Collections.ArrayList(1);
			imageList = new ImageList(this);
			imageList.MdiParent = desktop;
		}

		/// <summary>
		/// Reads the grid in save's order and builds the shift voxels from it as VRMCAlg does. The
		/// voxel list grows by doubling: one more slot per voxel would copy it once per voxel.
		/// </summary>
		private void loadSft(FileHandler fh)
		{
			fh.setReadFile(location+"\\"+name+".sft");
			vectorCols = Convert.ToInt32(fh.getLine());
			vectorRows = Convert.ToInt32(fh.getLine());
			vectors = new Vector3D[vectorCols,vectorRows,vectorCols];
			for(int z=0;z<vectorCols;z++)
			{
				for(int y=0;y<vectorRows;y++)
				{
					for(int x=0;x<vectorCols;x++)
					{
						Vector3D cV = new Vector3D(Convert.ToDouble(fh.getLine()), Convert.ToDouble(fh.getLine()), Convert.ToDouble(fh.getLine()));
						cV.in0to90 = Convert.ToBoolean(fh.getLine());
						cV.in90to180 = Convert.ToBoolean(fh.getLine());
						cV.in180to270 = Convert.ToBoolean(fh.getLine());
						cV.in270to360 = Convert.ToBoolean(fh.getLine());
						vectors[x,y,z] = cV;
					}
				}
			}
			fh.closeReader();
			for(int z=0;z<vectorCols-1;z++)
			{
				for(int y=0;y<vectorRows-1;y++)
				{
					for(int x=0;x<vectorCols-1;x++)
					{
						shiftVoxels.Add(new Voxel(vectors[x,y,z],vectors[x+1,y,z],vectors[x+1,y+1,z],vectors[x,y+1,z],vectors[x,y,z+1],vectors[x+1,y,z+1],vectors[x+1,y+1,z+1],vectors[x,y+1,z+1] ));
					}
				}
			}
		}

		/// <summary>
		/// Each voxel takes 24 lines: x, y and z for corners p1 to p8, in the order saveMdl writes
		/// them.
		/// </summary>
		public void loadMdl()
		{
			FileHandler fh = new FileHandler();
			int count = finalizedVoxels.Count;
			try
			{
				fh.setReadFile(location+"\\"+name+".mdl");
				while(fh.isEndOfFile() == false)
				{
					Vector3D p1 = new Vector3D(
							Convert.ToDouble(fh.getLine().Trim()),
							Convert.ToDouble(fh.getLine().Trim()),
							Convert.ToDouble(fh.getLine().Trim()));
					Vector3D p2 = new Vector3D(
							Convert.ToDouble(fh.getLine().Trim()),
							Convert.ToDouble(fh.getLine().Trim()),
							Convert.ToDouble(fh.getLine().Trim()));
					Vector3D p3 = new Vector3D(
							Convert.ToDouble(fh.getLine().Trim()),
							Convert.ToDouble(fh.getLine().Trim()),
							Convert.ToDouble(fh.getLine().Trim()));
					Vector3D p4 = new Vector3D(
							Convert.ToDouble(fh.getLine().Trim()),
							Convert.ToDouble(fh.getLine().Trim()),
							Convert.ToDouble(fh.getLine().Trim()));
					Vector3D p5 = new Vector3D(
							Convert.ToDouble(fh.getLine().Trim()),
							Convert.ToDouble(fh.getLine().Trim()),
							Convert.ToDouble(fh.getLine().Trim()));
					Vector3D p6 = new Vector3D(
							Convert.ToDouble(fh.getLine().Trim()),
							Convert.ToDouble(fh.getLine().Trim()),
							Convert.ToDouble(fh.getLine().Trim()));
					Vector3D p7 = new Vector3D(
							Convert.ToDouble(fh.getLine().Trim()),
							Convert.ToDouble(fh.getLine().Trim()),
							Convert.ToDouble(fh.getLine().Trim()));
					Vector3D p8 = new Vector3D(
							Convert.ToDouble(fh.getLine().Trim()),
							Convert.ToDouble(fh.getLine().Trim()),
							Convert.ToDouble(fh.getLine().Trim()));
					finalizedVoxels.Add(new Voxel(p1,p2,p3,p4,p5,p6,p7,p8));
					finalizedVoxels.Capacity+=1;
				}
				new VoxelView(this);
			}
			catch(Exception e)
			{
				fh.closeReader();
				// Voxels added before the failure are dropped again.
				finalizedVoxels.RemoveRange(count, finalizedVoxels.Count-count);
				if(e is System.IO.FileNotFoundException || e is System.IO.DirectoryNotFoundException)
					MessageBox.Show("Model file not found");
				else
					MessageBox.Show("Cannot read model file: "+e.Message);
			}
		}
		public void saveMdl()
		{
			FileHandler fh = new FileHandler();
			// The output is one value per line, 24 lines per voxel, and must stay in step with
			// loadMdl.
			fh.setWriteFile(location+"\\"+name+".mdl");
			System.Collections.IEnumerator eVoxels = finalizedVoxels.GetEnumerator();
			while(eVoxels.MoveNext())
			{
				Voxel output = (Voxel)eVoxels.Current;
				fh.writeLine(output.p1.x.ToString());
				fh.writeLine(output.p1.y.ToString());
				fh.writeLine(output.p1.z.ToString());

				fh.writeLine(output.p2.x.ToString());
				fh.writeLine(output.p2.y.ToString());
				fh.writeLine(output.p2.z.ToString());

				fh.writeLine(output.p3.x.ToString());
				fh.writeLine(output.p3.y.ToString());
				fh.writeLine(output.p3.z.ToString());
				
				fh.writeLine(output.p4.x.ToString());
				fh.writeLine(output.p4.y.ToString());
				fh.writeLine(output.p4.z.ToString());
				
				fh.writeLine(output.p5.x.ToString());
				fh.writeLine(output.p5.y.ToString());
				fh.writeLine(output.p5.z.ToString());
				
				fh.writeLine(output.p6.x.ToString());
				fh.writeLine(output.p6.y.ToString());
				fh.writeLine(output.p6.z.ToString());
				
				fh.writeLine(output.p7.x.ToString());
				fh.writeLine(output.p7.y.ToString());
				fh.writeLine(output.p7.z.ToString());
					
				fh.writeLine(output.p8.x.ToString());
				fh.writeLine(output.p8.y.ToString());
				fh.writeLine(output.p8.z.ToString());
			}
			fh.closeWriter();
		}

		/// <summary>
		/// The .wks layout is location, name, FOV, distance, greatestX, greatestY, smallestY, width
		/// and height. Each image then follows as BEGIN_IMAGE, file, degree, and its groups of X/Y
		/// line pairs wrapped in BEGIN_GROUP/END_GROUP, ending with END_IMAGE.
		/// </summary>
		public void save()
		{
			FileHandler fh = new FileHandler();
			fh.setWriteFile(location+"\\"+name+".wks");
			fh.writeLine(location);
			fh.writeLine(name);
			fh.writeLine(cameraFOV.ToString());
			fh.writeLine(distance_to_camera.ToString());
			fh.writeLine(greatestX.ToString());
			fh.writeLine(greatestY.ToString());
			fh.writeLine(smallestY.ToString());
			fh.writeLine(imageSize.Width.ToString());
			fh.writeLine(imageSize.Height.ToString());
			System.Collections.IEnumerator eImageContainers = imageContainers.GetEnumerator();
			System.Collections.IEnumerator eGroups;
			System.Collections.IEnumerator ePoints;
			while(eImageContainers.MoveNext())
			{
				fh.writeLine("BEGIN_IMAGE");
				ImageContainer cIC = (ImageContainer)eImageContainers.Current;
				fh.writeLine(cIC.imageFile);
				fh.writeLine(cIC.degree.ToString());
				eGroups = cIC.groups.GetEnumerator();
				while(eGroups.MoveNext())
				{
					fh.writeLine("BEGIN_GROUP");
					ePoints = ((System.Collections.ArrayList)eGroups.Current).GetEnumerator();
					while(ePoints.MoveNext())
					{
						System.Drawing.Point pt = (System.Drawing.Point)ePoints.Current;
						fh.writeLine(pt.X.ToString());
						fh.writeLine(pt.Y.ToString());
					}
					fh.writeLine("END_GROUP");
				}
				fh.writeLine("END_IMAGE");
			}
			fh.closeWriter();
			if(shiftVoxels.Count > 0)
			{
				// The .sft file holds cols and rows, then 7 lines per point (x, y, z and the four
				// region flags), with z outermost and x innermost.
				fh.setWriteFile(location+"\\"+name+".sft");
				fh.writeLine(vectorCols.ToString());
				fh.writeLine(vectorRows.ToString());
				for(int z=0;z<vectorCols;z++)
				{
					for(int y=0;y<vectorRows;y++)
					{
						for(int x=0;x<vectorCols;x++)
						{
							Vector3D cV = vectors[x,y,z];
							fh.writeLine(cV.x.ToString());
							fh.writeLine(cV.y.ToString());
							fh.writeLine(cV.z.ToString());
							fh.writeLine(cV.in0to90.ToString());
							fh.writeLine(cV.in90to180.ToString());
							fh.writeLine(cV.in180to270.ToString());
							fh.writeLine(cV.in270to360.ToString());
						}
					}
				}
				fh.closeWriter();
			}
		}

		public void close()
		{
			// Set before anything is closed.
			closing = true;
			if(imageList != null)
				imageList.Close();
			if(shiftView != null)
				shiftView.Close();
			if(shiftForm != null)
				shiftForm.Close();
			System.Collections.IEnumerator ics = imageContainers.GetEnumerator();
			while(ics.MoveNext())
			{
				// removeImage changes the list, so the enumerator is fetched again after each
				// removal. The loop ends when the list is empty.
				removeImage((ImageContainer)ics.Current);
				ics = imageContainers.GetEnumerator();
			}
		}

		public void viewMenu()
		{
			imageList.Show();
			// Under Mono, Focus alone leaves an MDI child where it is.
			imageList.Activate();
			imageList.Focus();
		}

		/// <summary>
		/// Find out how many images are in this workspace
		/// </summary>
		/// <returns>integer number of images</returns>
		public int imageCount()
		{
			return imageContainers.Count;
		}

		public void setImageSize( System.Drawing.Size ImageSize )
		{
			// Only the first nonzero size is taken. The bounds are set inverted, so any real
			// outline point replaces them in runAlgorithm. For 640x480 this gives greatestX -640,
			// greatestY -480 and smallestY 480.
			if(imageSize.Height == 0 || imageSize.Width == 0)
			{
				greatestX = (-1) * ImageSize.Width;
				greatestY = (-1) * ImageSize.Height;
				smallestY = ImageSize.Height;
				imageSize = ImageSize;
			}
		}
		/// <summary>
		/// Verifies that the height and width of a size structure are the same as this workspace's image size
		/// </summary>
		/// <param name="inputSize">size structure to be verified</param>
		/// <returns>true for verified, false for not equal</returns>
		public bool verifySize(System.Drawing.Size inputSize)
		{
			if( inputSize.Height == imageSize.Height && inputSize.Width == imageSize.Width )
				return true;
			return false;
		}

		/// <summary>
		/// Gets the size of the currently attached image
		/// </summary>
		/// <returns>size structure which defines the height and width of the current image attached</returns>
		public System.Drawing.Size getSize()
		{
			// If either side is zero, 0x0 is returned.
			if(imageSize.Height == 0 || imageSize.Width == 0)
				return new System.Drawing.Size(0,0);
			return imageSize;
		}



		public void addImage()
		{
			ImageContainer ic = new ImageContainer(this);
			// An image whose creation was canceled is disposed and never added.
			if(ic.creationCanceled)
			{
				ic.Dispose();
				return;
			}
			desktop.toggleViewMenu(true);
			imageContainers.Add(ic);
			imageContainers.Capacity += 1;
			imageList.updateList(imageContainers);
			ic.MdiParent = desktop;
			ic.Show();
			updateRunAlgMenu();
		}

		/// <summary>
		/// The Run Algorithm menu is enabled only when each 90-degree quarter has at least one
		/// image. Degrees below 0 or at 360 and above count toward none.
		/// </summary>
		private void updateRunAlgMenu()
		{
			bool hasA = false;
			bool hasB  = false;
			bool hasC = false;
			bool hasD = false;
			for(int x=0;x<imageContainers.Count;x++)
			{
				ImageContainer cIm = (ImageContainer) imageContainers[x];
				double degree = cIm.degree;
				if(degree>=0 && degree<90 || degree == 0)
					hasA = true;
				if(degree>=90 && degree<180)
					hasB = true;
				if(degree>=180 && degree<270)
					hasC = true;
				if(degree>=270 && degree<360)
					hasD = true;
			}
			if(hasA && hasB && hasC && hasD)
				desktop.toggleRunAlgMenu(true);
			else
				desktop.toggleRunAlgMenu(false);
		}

		/// <summary>
		/// The same quarter check as addImage runs after removal, so the menu is disabled once a
		/// quarter is left empty.
		/// </summary>
		public void removeImage( ImageContainer ic )
		{
			imageContainers.Remove(ic);
			ic.removed = true;
			ic.Close();
			imageContainers.Capacity -= 1;
			imageList.updateList(imageContainers);
			if(imageContainers.Count == 0)
				desktop.toggleViewMenu(false);
			updateRunAlgMenu();
		}

		public void refreshShiftView()
		{
			if(shiftView != null)
				shiftView.Refresh();
		}

		/// <summary>
		/// This function creates instances of the ShiftVoxelView and ShiftForm classes.
		/// These are shown after the Visual Reconstruction by Multiple Constraints Algorithm
		/// is run and shiftVoxels are generated.
		/// </summary>
		public void activateShift()
		{
			// Existing views are closed first, so only one ShiftVoxelView/ShiftForm pair is open
			// at a time.
			if(shiftView != null)
				shiftView.Close();
			if(shiftForm != null)
				shiftForm.Close();
			shiftView = new ShiftVoxelView(this);
			shiftForm = new ShiftForm(this);
		}

		/// <summary>
		/// This is the function that ultimately generates shiftVoxels, which are used to perform
		/// 3D reconstruction.
		/// </summary>
		public void runAlgorithm()
		{
			//The 4 lists of regions.  These contain 3D versions of all points in the image - in the form of 
			//triangles and arraylists.
			System.Collections.ArrayList region1 = new System.Collections.ArrayList(1);
			System.Collections.ArrayList region2 = new System.Collections.ArrayList(1);
			System.Collections.ArrayList region3 = new System.Collections.ArrayList(1);
			System.Collections.ArrayList region4 = new System.Collections.ArrayList(1);
			bool missingdata = false;
			string misseddata = "";
			// An image with no triangles stops the whole run, and all such images are listed
			// together.
			for(int x=0;x<imageContainers.Count;x++)
			{
				ImageContainer cIm = (ImageContainer)imageContainers[x];
				System.Collections.ArrayList triangles = cIm.getTriangles();
				if(triangles.Count > 0)
				{
					// The distance is taken from the first image that has triangles, and only
					// while it is still zero.
					if(distance_to_camera == 0)
						distance_to_camera = cIm.distance_to_camera;
					//if the image is in this region, add all of its triangles to the correct arraylist
					if( cIm.degree >= 0 && cIm.degree <= 90)
					{
						region1.Add(triangles);
						region1.Capacity += 1;
					}
					if( cIm.degree >= 90 && cIm.degree <= 180)
					{
						region2.Add(triangles);
						region2.Capacity += 1;
					}
					if( cIm.degree >= 180 && cIm.degree <= 270)
					{
						region3.Add(triangles);
						region3.Capacity += 1;
					}
					if( ( cIm.degree >= 270 && cIm.degree <= 360) || cIm.degree == 0 )
					{
						region4.Add(triangles);
						region4.Capacity += 1;
					}
					//Record the greatest and smallest points (used in the shift algorithm)
					if( cIm.greatestX > greatestX )
						greatestX = cIm.greatestX;
					if( cIm.greatestY > greatestY )
						greatestY = cIm.greatestY;
					if( cIm.smallestY < smallestY )
						smallestY = cIm.smallestY;
				}
				//load an error screen for missing data
				else
				{
					misseddata += cIm.ToString() + "\r\n";
					missingdata = true;
				}
			}
			if(!missingdata)
			{
				//create a new popup form
				VRMCAlg algorithm = new VRMCAlg(this, region1, region2, region3, region4);

				// ShowDialog blocks until the popup closes, either from makeShiftVoxels finishing
				// or from Cancel. After a cancel, the list returned is the one the popup took from
				// this workspace when it was built; so are the grid and its size, unless OK had
				// started the worker.
				algorithm.ShowDialog(); //Wait until popup is done...
				shiftVoxels = algorithm.getShiftVoxels(); //Retrieve shift voxels
				vectors = algorithm.getVectors();
				vectorRows = algorithm.getVectorRows();
				vectorCols = algorithm.getVectorCols();
				algorithm.Close();
				
				//add a shift menu to the desktop.
				if(shiftVoxels.Count > 0)
				{
					desktop.toggleShiftMenu(true);
					activateShift();
				}
				else
					MessageBox.Show("No shift voxels were generated.");
			}
			else
				MessageBox.Show("The following images are missing data \r\n" + misseddata );
		}
	}
}
