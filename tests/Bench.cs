using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Xunit;

// The program's events are static and its forms share one display: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Agilent.SYVOTOR.NPR.Tests
{
	/// <summary>
	/// The bench stand-in, started on free loopback ports with the given flags; Settings are the
	/// program's settings pointed at it.
	/// </summary>
	class Bench : IDisposable
	{
		private Process process;
		public NameValueCollection Settings = new NameValueCollection(ConfigurationSettings.AppSettings);

		public Bench(params string[] flags)
		{
			string standIn = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BenchStandIn.exe");
			ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + standIn + "\" --sg-port 0 --sa-port 0 " + String.Join(" ", flags));
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			process = Process.Start(info);

			// "Signal generator on 127.0.0.1:P, spectrum analyzer on 127.0.0.1:Q"
			string[] words = process.StandardOutput.ReadLine().Split(' ');
			Settings["SignalGeneratorAddress"] = words[3].TrimEnd(',');
			Settings["SpectrumAnalyzerAddress"] = words[7];
		}

		public void Dispose()
		{
			process.Kill();
			process.WaitForExit();
		}

		/// <summary>
		/// Runs the message loop until done holds, for a minute at most.
		/// </summary>
		public static void Pump(Func<bool> done)
		{
			DateTime end = DateTime.Now.AddMinutes(1);
			while (!done() && DateTime.Now < end)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(10);
			}
			Assert.True(done());
		}

		/// <summary>
		/// A private field of a form, as the form's own code sees it.
		/// </summary>
		public static T Field<T>(object form, string name)
		{
			return (T) form.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form);
		}
	}
}
