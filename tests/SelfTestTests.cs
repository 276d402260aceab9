using System;
using System.Drawing;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using Xunit;

namespace Agilent.SYVOTOR.NPR.Tests
{
	public class SelfTestTests
	{
		/// <summary>
		/// Each name is the prefix of a label field "&lt;name&gt;PassFailLabel". Tests look up a
		/// check's position here with Array.IndexOf.
		/// </summary>
		private static readonly string[] Checks = {
			"sgTestIO", "sgModelSupport", "sgFirmwareCompatibility", "sgARB", "sgSoftwareOption",
			"saTestIO", "saModelSupport", "saFirmwareCompatibility", "saRFConnection", "saRFReference" };

		/// <summary>
		/// Runs Self Test against the stand-in started with flags; returns each check's icon
		/// ("pass", "fail" or "" when it did not run) and the status bar's last text.
		/// </summary>
		private static string[] RunSelfTest(out string status, params string[] flags)
		{
			using (Bench bench = new Bench(flags))
			using (SelfTestForm form = new SelfTestForm(new AgtNPRProject(bench.Settings)))
			{
				// The checks' thread may change no control: Mono then throws where it does.
				Control.CheckForIllegalCrossThreadCalls = true;
				form.Show();
				StatusBar statusBar = Bench.Field<StatusBar>(form, "statusBar");
				Button closeButton = Bench.Field<Button>(form, "closeButton");
				// Finished means the status bar has some text and Close is enabled again.
				Bench.Pump(delegate { return statusBar.Text != "" && closeButton.Enabled; });

				string[] icons = new string[Checks.Length];
				for (int i = 0; i < Checks.Length; i++)
				{
					Image image = Bench.Field<Label>(form, Checks[i] + "PassFailLabel").Image;
					// A null image means the check never ran. Otherwise a green channel above 128
					// at pixel (8, 8) reads as pass, because the pass icon is pure green and the
					// fail icon has no green.
					icons[i] = image == null ? "" : ((Bitmap) image).GetPixel(8, 8).G > 128 ? "pass" : "fail";
				}
				status = statusBar.Text;
				form.Close();
				return icons;
			}
		}

		[Fact]
		public void AllButTheSoftwareOptionPassOnTheBench()
		{
			string status;
			string[] icons = RunSelfTest(out status);
			for (int i = 0; i < Checks.Length; i++)
			{
				// Even on a fault-free bench, sgSoftwareOption fails, and the status names it.
				Assert.Equal(Checks[i] == "sgSoftwareOption" ? "fail" : "pass", icons[i]);
			}
			Assert.Equal("Signal Generator does not have the required software option", status);
		}

		/// <summary>
		/// Each flag makes the named check fail. When skipped is not null, that later check must
		/// not have run at all, so its icon is empty.
		/// </summary>
		[Theory]
		[InlineData("--sg-model E4400B", "sgModelSupport", "sgFirmwareCompatibility", "Signal Generator model is not supported")]
		[InlineData("--sg-firmware B.01.00", "sgFirmwareCompatibility", "sgARB", "Signal Generator does not have compatible firmware")]
		[InlineData("--no-arb", "sgARB", null, "Signal Generator does not have the required software option")]
		[InlineData("--sa-model E4411B", "saModelSupport", "saRFConnection", "Spectrum Analyzer model is not supported")]
		[InlineData("--sa-firmware A.01.00", "saFirmwareCompatibility", null, "Spectrum Analyzer does not have compatible firmware")]
		[InlineData("--no-cable", "saRFConnection", "saRFReference", "Spectrum Analyzer does not have an RF connection to the Signal Generator")]
		[InlineData("--internal-reference", "saRFReference", null, "Spectrum Analyzer does not share an RF reference with the Signal Generator")]
		public void EachCheckFailsOnItsFault(string flags, string failing, string skipped, string expectedStatus)
		{
			string status;
			string[] icons = RunSelfTest(out status, flags.Split(' '));
			Assert.Equal("fail", icons[Array.IndexOf(Checks, failing)]);
			if (skipped != null)
			{
				Assert.Equal("", icons[Array.IndexOf(Checks, skipped)]);
			}
			Assert.Equal(expectedStatus, status);
		}

		[Fact]
		public void TestIONamesTheAddressNothingAnswersAt()
		{
			// Port 0 picks a free port. Stopping the listener leaves that address with nothing
			// answering, so TestIO must throw an exception whose message names the address.
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			string address = "127.0.0.1:" + ((IPEndPoint) listener.LocalEndpoint).Port;
			listener.Stop();

			Exception exception = Assert.ThrowsAny<Exception>(delegate { new AgtSignalGenerator(address).TestIO(); });
			Assert.Contains("Signal Generator at " + address, exception.Message);
		}
	}
}
