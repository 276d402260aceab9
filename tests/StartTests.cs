/*
 * Startup checks that need no bench. One builds the main window from the program's own settings
 * and checks the CCDF curve it shows. The other opens the About, splash and Self Test forms and
 * checks their images, icon and version label.
 */
using System;
using System.Configuration;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace Agilent.SYVOTOR.NPR.Tests
{
	public class StartTests
	{
		[Fact]
		public void MainWindowShowsTheSignalsCCDF()
		{
			AgtNPRProject project = new AgtNPRProject(ConfigurationSettings.AppSettings);
			using (MainForm form = new MainForm(project, new SplashForm()))
			{
				// The CCDF view is expected to be the main form's first control.
				double[] ccdf = ((CCDFView) form.Controls[0]).Data;

				// The curve has 151 points: it starts between 0.3 and 0.45, never rises, and ends
				// at exactly 0.
				Assert.Equal(151, ccdf.Length);
				Assert.InRange(ccdf[0], 0.3, 0.45);
				for (int i = 1; i < ccdf.Length; i++)
				{
					Assert.True(ccdf[i] <= ccdf[i - 1]);
				}
				Assert.Equal(0, ccdf[150]);
			}
		}

		[Fact]
		public void FormsOpenWithTheirResources()
		{
			using (AboutForm about = new AboutForm())
			{
				about.Show();
				Application.DoEvents();
				Assert.Equal("Version: 1.0.43.0", Bench.Field<Label>(about, "txtAppInfo").Text);
				Assert.Equal(new Size(388, 291), about.BackgroundImage.Size);
				Assert.Equal(new Size(16, 16), about.Icon.Size);
				about.Close();
			}

			using (SplashForm splash = new SplashForm())
			{
				splash.Show();
				Application.DoEvents();
				Assert.Equal(new Size(432, 272), splash.BackgroundImage.Size);
				splash.Close();
			}

			// Running, pass and fail, in that order.
			using (SelfTestForm selfTest = new SelfTestForm(null))
			{
				// Colours are compared through ToArgb so that only the pixel values count, not how
				// each Color was created.
				ImageList.ImageCollection images = Bench.Field<ImageList>(selfTest, "statusImageList").Images;
				Assert.Equal(3, images.Count);
				Assert.Equal(Color.FromArgb(255, 255, 0).ToArgb(), ((Bitmap) images[0]).GetPixel(8, 8).ToArgb());
				Assert.Equal(Color.FromArgb(0, 255, 0).ToArgb(), ((Bitmap) images[1]).GetPixel(8, 8).ToArgb());
				Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), ((Bitmap) images[2]).GetPixel(8, 8).ToArgb());
			}
		}
	}
}
