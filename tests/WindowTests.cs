/*
 * Drives MainForm and DataSetSettings as a user would, all on the test thread. It pumps the
 * message loop so that the worker's Invoke calls can run. Complete sets the static ANNParameters
 * and opens the picture, optionally switches the form to a custom data-set folder, then waits
 * until the completed file is written.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace ImageCompletion.Tests
{
	public class WindowTests
	{
		/// <summary>
		/// DoEvents runs the delegates the worker posts with Invoke; without pumping, Invoke would
		/// block the worker forever. Gives up after 60 seconds and fails on the final assert.
		/// </summary>
		static void PumpUntil(Func<bool> done)
		{
			DateTime end = DateTime.Now.AddSeconds(60);
			while (!done() && DateTime.Now < end)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
			Assert.True(done());
		}

		/// <summary>
		/// Depth-first search through nested controls in Controls order; a null text matches any
		/// control of type T.
		/// </summary>
		static T Find<T>(Control parent, string text) where T : Control
		{
			foreach (Control control in parent.Controls)
			{
				if (control is T && (text == null || control.Text == text)) return (T)control;
				T found = Find<T>(control,text);
				if (found != null) return found;
			}
			return null;
		}

		// the window as its buttons run it, with the file and folder that the dialogs would set
		static ANNManager Complete(string fileName, string customFolder)
		{
			// These statics are read by form.Complete, so they must be set before it; results go
			// to a Results folder beside the picture.
			ANNParameters.TargetFolder = Path.Combine(Path.GetDirectoryName(fileName),"Results");
			ANNParameters.NumOfLevels = 2;
			ANNParameters.NumOfRounds = 2;
			string result = Path.Combine(ANNParameters.TargetFolder,Path.GetFileNameWithoutExtension(fileName) + "_completed.png");
			using (MainForm form = new MainForm())
			{
				form.Show();
				form.OpenImage(fileName);
				if (customFolder != null)
				{
					// The folder is set after choosing the custom option, because choosing the
					// default option clears it.
					Find<RadioButton>(form,"Use Custom Data Set Folder").PerformClick();
					Find<DataSetSettings>(form,null).CustomDSFolder = customFolder;
				}
				ANNManager manager = form.Complete();
				// The finish delegate runs wholly inside one DoEvents call, so once the file
				// exists the status label has already been set.
				PumpUntil(delegate { return File.Exists(result); });
				Assert.StartsWith("Completed",Find<Label>(form,null).Text);
				return manager;
			}
		}

		[Fact]
		public void CompletingWithTheDefaultDataSetSavesTheFilledPicture()
		{
			string fileName = Pictures.Save(Pictures.NewFolder(),"bands.png",40,40,Pictures.BandsWithHole);

			ANNManager manager = Complete(fileName,null);

			// With the default data set the data set's only picture is the source picture object
			// itself.
			Assert.Same(manager.OriginalSource,manager.OriginalDataSet.DsPictures[0]);
			using (Bitmap result = new Bitmap(Path.Combine(Path.GetDirectoryName(fileName),"Results/bands_completed.png")))
			{
				for (int row = 18; row < 24; row++)
					for (int col = 16; col < 24; col++)
					{
						Color colour = result.GetPixel(col,row);
						Assert.InRange(colour.R,Pictures.Band.R-3,Pictures.Band.R+3);
						Assert.InRange(colour.G,Pictures.Band.G-3,Pictures.Band.G+3);
						Assert.InRange(colour.B,Pictures.Band.B-3,Pictures.Band.B+3);
					}
			}
		}

		[Fact]
		public void CompletingWithACustomDataSetUsesEveryPictureOfItsFolder()
		{
			string fileName = Pictures.Save(Pictures.NewFolder(),"bands.png",40,40,Pictures.BandsWithHole);
			string dsFolder = Pictures.NewFolder();
			// Both a bmp and a png file are accepted, giving two data-set pictures.
			Pictures.Save(dsFolder,"green.bmp",20,20,delegate { return Pictures.Band; });
			Pictures.Save(dsFolder,"stripes.png",20,20,delegate(int row, int col) { return col % 4 < 2 ? Color.Red : Color.Blue; });

			ANNManager manager = Complete(fileName,dsFolder);

			Assert.Equal(2,manager.OriginalDataSet.DsPictures.Length);
		}

		[Fact]
		public void DataSetSettingsEnablesTheFolderOnlyForACustomDataSet()
		{
			using (DataSetSettings settings = new DataSetSettings())
			{
				Button selectFolder = Find<Button>(settings,"Select Folder...");
				Find<RadioButton>(settings,"Use Custom Data Set Folder").PerformClick();
				Assert.True(settings.UseCustomDS);
				Assert.True(selectFolder.Enabled);
				settings.CustomDSFolder = "pictures";

				Find<RadioButton>(settings,"Use selected masked image for data set").PerformClick();
				Assert.True(settings.UseDefaultDS);
				Assert.False(selectFolder.Enabled);
				// Switching back to the default data set clears the folder to an empty string and
				// disables its button.
				Assert.Equal("",settings.CustomDSFolder);
			}
		}
	}
}
