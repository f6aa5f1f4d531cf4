/*
 * User control for choosing the data set source: the selected masked image by default, or a folder
 * picked through a dialog into a read-only text box. The host reads and sets the choice and the
 * folder through the three properties.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
namespace ImageCompletion
{
	public class DataSetSettings : System.Windows.Forms.UserControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.GroupBox mGBDataset;
		private System.Windows.Forms.RadioButton mRBCustomDS;
		private System.Windows.Forms.RadioButton mRBDefaultDS;
		private System.Windows.Forms.TextBox mTBDSFolder;
		private System.Windows.Forms.Button mBTNDS;
		private System.Windows.Forms.FolderBrowserDialog mOpenFolderDialog;
	
		public DataSetSettings()
		{
			InitializeComponent();
		}
		public bool UseDefaultDS
		{
			get{return mRBDefaultDS.Checked;}
			set{mRBDefaultDS.Checked = value;}
		}
		public bool UseCustomDS
		{
			get{return mRBCustomDS.Checked;}
			set{mRBCustomDS.Checked = value;}
		}
		public string CustomDSFolder
		{
			get{return mTBDSFolder.Text;}
			set{mTBDSFolder.Text = value;}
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

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mGBDataset = new System.Windows.Forms.GroupBox();
			this.mRBCustomDS = new System.Windows.Forms.RadioButton();
			this.mRBDefaultDS = new System.Windows.Forms.RadioButton();
			this.mTBDSFolder = new System.Windows.Forms.TextBox();
			this.mBTNDS = new System.Windows.Forms.Button();
			this.mOpenFolderDialog = new System.Windows.Forms.FolderBrowserDialog();
			this.mGBDataset.SuspendLayout();
			this.SuspendLayout();
			// 
			// mGBDataset
			// 
			this.mGBDataset.Controls.Add(this.mRBCustomDS);
			this.mGBDataset.Controls.Add(this.mRBDefaultDS);
			this.mGBDataset.Controls.Add(this.mTBDSFolder);
			this.mGBDataset.Controls.Add(this.mBTNDS);
			this.mGBDataset.Location = new System.Drawing.Point(0, 0);
			this.mGBDataset.Name = "mGBDataset";
			this.mGBDataset.Size = new System.Drawing.Size(376, 168);
			this.mGBDataset.TabIndex = 6;
			this.mGBDataset.TabStop = false;
			this.mGBDataset.Text = "Data Set";
			// 
			// mRBCustomDS
			// 
			this.mRBCustomDS.Location = new System.Drawing.Point(32, 64);
			this.mRBCustomDS.Name = "mRBCustomDS";
			this.mRBCustomDS.Size = new System.Drawing.Size(168, 24);
			this.mRBCustomDS.TabIndex = 3;
			this.mRBCustomDS.Text = "Use Custom Data Set Folder";
			this.mRBCustomDS.CheckedChanged += new System.EventHandler(this.mRBCustomDS_CheckedChanged);
			// 
			// mRBDefaultDS
			// 
			this.mRBDefaultDS.Checked = true;
			this.mRBDefaultDS.Location = new System.Drawing.Point(32, 24);
			this.mRBDefaultDS.Name = "mRBDefaultDS";
			this.mRBDefaultDS.Size = new System.Drawing.Size(232, 24);
			this.mRBDefaultDS.TabIndex = 2;
			this.mRBDefaultDS.TabStop = true;
			this.mRBDefaultDS.Text = "Use selected masked image for data set";
			this.mRBDefaultDS.CheckedChanged += new System.EventHandler(this.mRBDefaultDS_CheckedChanged);
			// 
			// mTBDSFolder
			// 
			this.mTBDSFolder.Location = new System.Drawing.Point(136, 112);
			this.mTBDSFolder.Name = "mTBDSFolder";
			this.mTBDSFolder.ReadOnly = true;
			this.mTBDSFolder.Size = new System.Drawing.Size(216, 20);
			this.mTBDSFolder.TabIndex = 0;
			this.mTBDSFolder.Text = "";
			// 
			// mBTNDS
			// 
			this.mBTNDS.Enabled = false;
			this.mBTNDS.Location = new System.Drawing.Point(32, 112);
			this.mBTNDS.Name = "mBTNDS";
			this.mBTNDS.Size = new System.Drawing.Size(88, 23);
			this.mBTNDS.TabIndex = 1;
			this.mBTNDS.Text = "Select Folder...";
			this.mBTNDS.Click += new System.EventHandler(this.mBTNDS_Click);
			// 
			// DataSetSettings
			// 
			this.Controls.Add(this.mGBDataset);
			this.Name = "DataSetSettings";
			this.Size = new System.Drawing.Size(376, 168);
			this.mGBDataset.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The path changes only when the dialog returns OK, so cancelling keeps the previous
		/// folder.
		/// </summary>
		private void mBTNDS_Click(object sender, System.EventArgs e)
		{
			if (mOpenFolderDialog.ShowDialog() == DialogResult.OK)
			{
				mTBDSFolder.Text = mOpenFolderDialog.SelectedPath;
			}
		}

		/// <summary>
		/// Runs whenever this button's Checked value changes, on or off, and does not read the new
		/// value; it disables folder selection and clears the path.
		/// </summary>
		private void mRBDefaultDS_CheckedChanged(object sender, System.EventArgs e)
		{
			mBTNDS.Enabled = false;
			mTBDSFolder.Text = string.Empty;
		}

		private void mRBCustomDS_CheckedChanged(object sender, System.EventArgs e)
		{
			// Likewise runs on any change of the custom button's Checked value.
			mBTNDS.Enabled = true;
		}
	}
}
