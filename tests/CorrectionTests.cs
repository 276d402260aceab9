using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace Agilent.SYVOTOR.NPR.Tests
{
	public class CorrectionTests
	{
		/// <summary>
		/// Takes the mean of the first and last powers (the tones just outside the notch) and
		/// subtracts the highest power inside the notch. For example, outer tones at -10 and -12
		/// and a highest inner tone of -60 give -11 - (-60) = 49. With Count 2 the loop never runs
		/// and the result is positive infinity.
		/// </summary>
		private static double NPR(AgtNPRPerformance performance)
		{
			double highest = Double.NegativeInfinity;
			for (int i = 1; i < performance.Count - 1; i++)
			{
				highest = Math.Max(highest, performance.GetPower(i));
			}
			return (performance.GetPower(0) + performance.GetPower(performance.Count - 1)) / 2 - highest;
		}

		/// <summary>
		/// Runs a FeedbackForm to its end and returns its status bar's text.
		/// </summary>
		private static string RunFeedbackForm(FeedbackForm form)
		{
			// The measurement's thread may change no control: Mono then throws where it does.
			Control.CheckForIllegalCrossThreadCalls = true;
			form.Show();
			StatusBar statusBar = Bench.Field<StatusBar>(form, "statusBar");
			Button closeButton = Bench.Field<Button>(form, "closeButton");
			// The form is treated as finished only when the status bar has left its running prompt
			// and Close is enabled again. Pump fails the test if that takes longer than a minute.
			Bench.Pump(delegate { return statusBar.Text != "Press Abort to cancel." && closeButton.Enabled; });
			return statusBar.Text;
		}

		[Fact]
		public void VerifyMeasuresTheUncorrectedNotch()
		{
			using (Bench bench = new Bench())
			{
				AgtNPRProject project = new AgtNPRProject(bench.Settings);
				AgtNPRPerformance performance = project.Corrections.Verify();

				AgtNPRSignal signal = project.Signal;
				// The result holds the notch's tones plus one tone on each side, so entry i is
				// tone NotchStart - 1 + i. Entry 0 is the tone just below the notch.
				Assert.Equal(signal.NotchWidth + 2, performance.Count);
				for (int i = 0; i < performance.Count; i++)
				{
					Assert.Equal(signal.GetToneFrequency(signal.NotchStart - 1 + i), performance.GetFrequency(i));
				}
				// Without correction the notch depth lands in this range, and the result is not
				// marked a success.
				Assert.InRange(NPR(performance), 40, 55);
				Assert.False(performance.Succeeded);
			}
		}

		[Fact]
		public void ApplyReachesTheTargetAndVerifyConfirmsIt()
		{
			using (Bench bench = new Bench())
			{
				AgtNPRProject project = new AgtNPRProject(bench.Settings);
				string stages = "";
				int levels = 0;
				// Each stage name is appended with a trailing space, which is why the expected
				// string below ends in a space.
				AgtNPRCorrections.StageUpdatedHandler onStage = delegate(string stage) { stages += stage + " "; };
				AgtNPRCorrections.LevelUpdatedHandler onLevel = delegate(double f, double level) { levels++; };
				AgtNPRCorrections.StageUpdated += onStage;
				AgtNPRCorrections.LevelUpdated += onLevel;
				try
				{
					// Passing true runs the correction, and passing false runs only a
					// verification.
					using (FeedbackForm form = new FeedbackForm(project, true))
					{
						Assert.Equal("Correction completed successfully", RunFeedbackForm(form));
						Assert.Equal("2", Bench.Field<TextBox>(form, "iterationTextBox").Text);
						Assert.True(Bench.Field<Button>(form, "saveButton").Enabled);
						form.Close();
					}
					Assert.Equal("Measuring Probing Correcting Measuring ", stages);
					// One level is reported per tone for each of the two measuring passes named in
					// the stage list.
					Assert.Equal(2 * (project.Signal.NotchWidth + 2), levels);

					using (FeedbackForm form = new FeedbackForm(project, false))
					{
						Assert.Equal("Verification completed", RunFeedbackForm(form));
						string path = Path.GetTempFileName();
						form.SaveAsFile(path);
						string[] lines = File.ReadAllLines(path);
						File.Delete(path);
						form.Close();

						Assert.Equal(project.Signal.NotchWidth + 2, lines.Length);
						double[] powers = new double[lines.Length];
						for (int i = 0; i < lines.Length; i++)
						{
							// Each saved line is a frequency and a power separated by ", ".
							string[] pair = lines[i].Split(new string[] { ", " }, StringSplitOptions.None);
							Assert.Equal(project.Signal.GetToneFrequency(project.Signal.NotchStart - 1 + i), Double.Parse(pair[0]));
							powers[i] = Double.Parse(pair[1]);
						}
						// Entry 0 is the tone below the notch and entry 1 is the first tone inside
						// it, so this requires a notch at least 60 deep after correction.
						Assert.True(powers[0] - powers[1] >= 60);
					}
				}
				finally
				{
					// These handlers are removed because the events are static and would otherwise
					// keep counting in later tests.
					AgtNPRCorrections.StageUpdated -= onStage;
					AgtNPRCorrections.LevelUpdated -= onLevel;
				}
			}
		}

		[Fact]
		public void AbortEndsApplyAtTheNextTone()
		{
			using (Bench bench = new Bench())
			{
				AgtNPRProject project = new AgtNPRProject(bench.Settings);
				using (FeedbackForm form = new FeedbackForm(project, true))
				{
					Button abortButton = Bench.Field<Button>(form, "abortButton");
					// Clicks Abort on the very first level update, so the run stops after one
					// tone.
					AgtNPRCorrections.LevelUpdatedHandler onLevel = delegate(double f, double level) { abortButton.PerformClick(); };
					AgtNPRCorrections.LevelUpdated += onLevel;
					try
					{
						Assert.Equal("Correction aborted", RunFeedbackForm(form));
					}
					finally
					{
						AgtNPRCorrections.LevelUpdated -= onLevel;
					}
					Assert.False(Bench.Field<Button>(form, "saveButton").Enabled);
					form.Close();
				}

				// Straight from the corrections: what was measured before the abort comes back.
				bool completed = false;
				// The same abort on the first level update, without the form. Apply returns the
				// single tone measured so far, and it still raises MeasurementCompleted.
				AgtNPRCorrections.LevelUpdatedHandler abort = delegate(double f, double level) { project.Corrections.Abort(); };
				AgtNPRCorrections.MeasurementCompletedHandler onCompleted = delegate { completed = true; };
				AgtNPRCorrections.LevelUpdated += abort;
				AgtNPRCorrections.MeasurementCompleted += onCompleted;
				try
				{
					AgtNPRPerformance performance = project.Corrections.Apply();
					Assert.Equal(1, performance.Count);
					Assert.False(performance.Succeeded);
					Assert.True(completed);
				}
				finally
				{
					AgtNPRCorrections.LevelUpdated -= abort;
					AgtNPRCorrections.MeasurementCompleted -= onCompleted;
				}
			}
		}
	}
}
