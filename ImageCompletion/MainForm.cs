/*
 * Lets the user open a picture whose hole is painted pure black, fills that hole on a background
 * thread, and shows the progress as it runs. OpenImage displays the picture and remembers its
 * path. Complete reloads the picture with its black-pixel mask and builds the data set, either
 * from that same picture or from every bmp, png, jpg or gif in the chosen folder. It then hands
 * both to an ANNManager started on a worker thread. That worker raises the manager's events, so
 * each handler uses Invoke to touch the controls on the UI thread; the finish handler saves the
 * result and re-enables Complete.
 */
using System;
using System.Collections;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using System.Windows.Forms;
namespace ImageCompletion
{
	public class MainForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Button mBTNOpen;
		private System.Windows.Forms.PictureBox mPBPicture;
		private ImageCompletion.DataSetSettings mDataSetSettings;
		private System.Windows.Forms.Button mBTNComplete;
		private System.Windows.Forms.Label mLBLStatus;
		private System.Windows.Forms.OpenFileDialog mOpenFileDialog;
		/// <summary>
		/// Path of the last image that opened successfully; Complete and SaveIntoTargetFolder both
		/// read it, and it stays null until OpenImage succeeds, which is why the Complete button
		/// starts disabled.
		/// </summary>
		private string mFileName;
		/// <summary>
		/// Worker of the latest run, kept only so that closing the window can abort it.
		/// </summary>
		private Thread mRunThread;

		public MainForm()
		{
			InitializeComponent();
		}

		[STAThread]
		static void Main()
		{
			Application.Run(new MainForm());
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mBTNOpen = new System.Windows.Forms.Button();
			this.mPBPicture = new System.Windows.Forms.PictureBox();
			this.mDataSetSettings = new ImageCompletion.DataSetSettings();
			this.mBTNComplete = new System.Windows.Forms.Button();
			this.mLBLStatus = new System.Windows.Forms.Label();
			this.mOpenFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.SuspendLayout();
			// 
			// mBTNOpen
			// 
			this.mBTNOpen.Location = new System.Drawing.Point(8, 8);
			this.mBTNOpen.Name = "mBTNOpen";
			this.mBTNOpen.Size = new System.Drawing.Size(104, 23);
			this.mBTNOpen.TabIndex = 0;
			this.mBTNOpen.Text = "Open Image...";
			this.mBTNOpen.Click += new System.EventHandler(this.mBTNOpen_Click);
			// 
			// mPBPicture
			// 
			this.mPBPicture.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.mPBPicture.Location = new System.Drawing.Point(392, 8);
			this.mPBPicture.Name = "mPBPicture";
			this.mPBPicture.Size = new System.Drawing.Size(320, 320);
			this.mPBPicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.mPBPicture.TabIndex = 4;
			this.mPBPicture.TabStop = false;
			// 
			// mDataSetSettings
			// 
			this.mDataSetSettings.Location = new System.Drawing.Point(8, 40);
			this.mDataSetSettings.Name = "mDataSetSettings";
			this.mDataSetSettings.Size = new System.Drawing.Size(376, 168);
			this.mDataSetSettings.TabIndex = 1;
			// 
			// mBTNComplete
			// 
			this.mBTNComplete.Enabled = false;
			this.mBTNComplete.Location = new System.Drawing.Point(8, 216);
			this.mBTNComplete.Name = "mBTNComplete";
			this.mBTNComplete.Size = new System.Drawing.Size(104, 23);
			this.mBTNComplete.TabIndex = 2;
			this.mBTNComplete.Text = "Complete";
			this.mBTNComplete.Click += new System.EventHandler(this.mBTNComplete_Click);
			// 
			// mLBLStatus
			// 
			this.mLBLStatus.Location = new System.Drawing.Point(8, 248);
			this.mLBLStatus.Name = "mLBLStatus";
			this.mLBLStatus.Size = new System.Drawing.Size(376, 80);
			this.mLBLStatus.TabIndex = 3;
			this.mLBLStatus.Text = "Open an image whose hole is painted pure black.";
			// 
			// mOpenFileDialog
			// 
			this.mOpenFileDialog.Filter = "Pictures (*.bmp;*.png;*.jpg;*.gif)|*.bmp;*.png;*.jpg;*.gif";
			// 
			// MainForm
			// 
			this.ClientSize = new System.Drawing.Size(720, 336);
			this.Controls.Add(this.mBTNOpen);
			this.Controls.Add(this.mPBPicture);
			this.Controls.Add(this.mDataSetSettings);
			this.Controls.Add(this.mBTNComplete);
			this.Controls.Add(this.mLBLStatus);
			this.Name = "MainForm";
			this.Text = "ANNate";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.MainForm_Closing);
			this.ResumeLayout(false);

		}
		#endregion

		public void OpenImage(string inFileName)
		{
			try
			{
				mPBPicture.Image = System.Drawing.Image.FromFile(inFileName);
				// The path is stored and the button enabled only after FromFile succeeds, so a
				// failed open leaves the previous file and button state untouched.
				mFileName = inFileName;
				mBTNComplete.Enabled = true;
			}
			catch (Exception ex)
			{
				MessageBox.Show(this,ex.Message,"ANNate");
			}
		}

		//the hole is the pixels of the hole colour (pure black)
		private static Picture LoadPicture(string inFileName)
		{
			// The mask is read from the file itself; it is true exactly at pure black pixels, and
			// PictureFromFile throws if its dimensions differ from the picture's.
			bool[,] mask = PictureProcessingUtils.MaskFromFile(PictureProcessingUtils.MaskFromPicFile(inFileName));
			return PictureProcessingUtils.PictureFromFile(inFileName,mask);
		}

		//starts the completion of the opened picture on a worker thread, returns its manager
		public ANNManager Complete()
		{
			try
			{
				Picture picture = LoadPicture(mFileName);
				ArrayList dsPictures = new ArrayList();
				if (mDataSetSettings.UseDefaultDS)
				{
					// With the default data set the source picture object itself is the only
					// data-set picture, so the patches come from the known part of the same image.
					dsPictures.Add(picture);
				}
				else
				{
					// Only the folder's top level is read; the lowercased extension lets ".PNG"
					// match too, other files are skipped, and each picture gets its own
					// black-pixel mask.
					foreach (string fileName in Directory.GetFiles(mDataSetSettings.CustomDSFolder))
					{
						string extension = Path.GetExtension(fileName).ToLower();
						if (extension == ".bmp" || extension == ".png" || extension == ".jpg" || extension == ".gif")
						{
							dsPictures.Add(LoadPicture(fileName));
						}
					}
				}
				// ArrayList.ToArray with the element type is what yields a typed Picture[] rather
				// than object[].
				ANNDataSet dataSet = new ANNDataSet((Picture[])dsPictures.ToArray(typeof(Picture)));
				ANNManager manager = new ANNManager(dataSet,picture,ANNParameters.NumOfLevels,ANNParameters.NumOfRounds);
				// All handlers are attached before the thread starts, so no event of the run can
				// be missed.
				manager.OnErrorOccured += new ANNManager.ErrorOccured(manager_OnErrorOccured);
				manager.OnMovedToNewLevel += new ANNManager.MovedToNewLevel(manager_OnMovedToNewLevel);
				manager.OnFinishedANNAlgorithm += new ANNManager.FinishedANNAlgorithm(manager_OnFinishedANNAlgorithm);
				// Disabled for the length of the run; only the finish and error handlers turn it
				// back on.
				mBTNComplete.Enabled = false;
				mLBLStatus.Text = "Completing...";
				mRunThread = new Thread(new ThreadStart(manager.StartRun));
				// A background thread does not keep the process alive once the window is gone.
				mRunThread.IsBackground = true;
				mRunThread.Start();
				return manager;
			}
			catch (Exception ex)
			{
				// Any failure while loading or building (missing folder, bad file) is shown and
				// null returned; no thread is started then.
				MessageBox.Show(this,ex.Message,"ANNate");
				return null;
			}
		}

		private void mBTNOpen_Click(object sender, System.EventArgs e)
		{
			if (mOpenFileDialog.ShowDialog() == DialogResult.OK)
			{
				OpenImage(mOpenFileDialog.FileName);
			}
		}

		private void mBTNComplete_Click(object sender, System.EventArgs e)
		{
			Complete();
		}

		//saves the bitmap as <picture name><suffix>.png into the target folder, made when missing
		private string SaveIntoTargetFolder(System.Drawing.Bitmap inBitmap, string inSuffix)
		{
			Directory.CreateDirectory(ANNParameters.TargetFolder);
			// For example "bands.png" with suffix "_completed" becomes
			// TargetFolder\bands_completed.png; the output is PNG whatever the source format.
			string fileName = Path.Combine(ANNParameters.TargetFolder,Path.GetFileNameWithoutExtension(mFileName) + inSuffix + ".png");
			inBitmap.Save(fileName,ImageFormat.Png);
			return fileName;
		}

		private void manager_OnMovedToNewLevel(object sender, ANNManager.RoundLevelEventArgs e)
		{
			// The bitmap is made on the worker before Invoke, and Invoke waits for the UI
			// delegate, so the worker does not go on while the display is updated.
			System.Drawing.Bitmap bitmap = PictureProcessingUtils.CreateBitmap(e.PyramidLevel.Pic);
			this.Invoke(new MethodInvoker(delegate
			{
				mPBPicture.Image = bitmap;
				mLBLStatus.Text = "Level " + e.PyramidLevel.LevelNumber + ", round " + e.Round;
				if (ANNParameters.SaveRounds)
				{
					SaveIntoTargetFolder(bitmap,"_level" + e.PyramidLevel.LevelNumber + "_round" + e.Round);
				}
			}));
		}

		private void manager_OnFinishedANNAlgorithm(object sender, EventArgs e)
		{
			System.Drawing.Bitmap bitmap = PictureProcessingUtils.CreateBitmap(((ANNManager)sender).CurrPyramidLevel.Pic);
			this.Invoke(new MethodInvoker(delegate
			{
				// Saving comes before the status update; the window tests wait for this file to
				// appear.
				string resultFile = SaveIntoTargetFolder(bitmap,"_completed");
				mPBPicture.Image = bitmap;
				mLBLStatus.Text = "Completed: saved " + resultFile;
				mBTNComplete.Enabled = true;
			}));
		}

		private void manager_OnErrorOccured(object sender, string error)
		{
			this.Invoke(new MethodInvoker(delegate
			{
				mLBLStatus.Text = "Stopped.";
				mBTNComplete.Enabled = true;
				MessageBox.Show(this,error,"ANNate");
			}));
		}

		//ends a run that is still going
		private void MainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Only a run that is still alive is aborted; a finished or never started run is left
			// alone.
			if (mRunThread != null && mRunThread.IsAlive)
			{
				mRunThread.Abort();
			}
		}
	}
}
