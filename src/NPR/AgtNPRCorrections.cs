using System;

namespace Agilent.SYVOTOR.NPR
{
	/// <summary>
	/// Measures the notch and corrects the generator's waveform so that the distortion in the
	/// notch cancels: each notch tone carries a complex correction, relative to a tone of unit
	/// amplitude, that is played against the distortion there.
	/// </summary>
	public class AgtNPRCorrections
	{
		public delegate void TunedHandler(double f);
		public delegate void LevelUpdatedHandler(double f, double level);
		public delegate void MeasurementCompletedHandler();
		public delegate void IterationUpdatedHandler(int iteration);
		public delegate void StageUpdatedHandler(string stage);

		public static event TunedHandler Tuned;
		public static event LevelUpdatedHandler LevelUpdated;
		public static event MeasurementCompletedHandler MeasurementCompleted;
		public static event IterationUpdatedHandler IterationUpdated;
		public static event StageUpdatedHandler StageUpdated;

		// Amplitude of the probe added to each correction, relative to a tone.
		private const double ProbeAmplitude = 0.01;

		private AgtNPRSignal signal;
		private AgtSignalGenerator signalGenerator;
		private AgtSpectrumAnalyzer spectrumAnalyzer;
		private double targetNPR;
		private int maxIterations;
		private double[] correctionRe;
		private double[] correctionIm;
		private volatile bool aborting;

		public AgtNPRCorrections(AgtNPRSignal signal, AgtSignalGenerator signalGenerator, AgtSpectrumAnalyzer spectrumAnalyzer, double targetNPR, int maxIterations)
		{
			this.signal = signal;
			this.signalGenerator = signalGenerator;
			this.spectrumAnalyzer = spectrumAnalyzer;
			this.targetNPR = targetNPR;
			this.maxIterations = maxIterations;
			correctionRe = new double[signal.NotchWidth];
			correctionIm = new double[signal.NotchWidth];
		}

		/// <summary>
		/// Plays the signal with the present corrections and measures the notch.
		/// </summary>
		public AgtNPRPerformance Verify()
		{
			aborting = false;
			signalGenerator.Play(signal, correctionRe, correctionIm);
			AgtNPRPerformance performance = Measure();
			if (MeasurementCompleted != null)
			{
				MeasurementCompleted();
			}
			return performance;
		}

		/// <summary>
		/// Measures, probes and corrects until the NPR reaches the target or the iterations run out,
		/// and returns the last measurement.
		/// </summary>
		public AgtNPRPerformance Apply()
		{
			aborting = false;
			AgtNPRPerformance performance = null;
			int width = signal.NotchWidth;
			signalGenerator.Play(signal, correctionRe, correctionIm);

			for (int iteration = 1; iteration <= maxIterations && !aborting; iteration++)
			{
				if (IterationUpdated != null)
				{
					IterationUpdated(iteration);
				}

				RaiseStageUpdated("Measuring");
				performance = Measure();
				if (performance.Succeeded || aborting)
				{
					break;
				}

				// One tone's power, in mW: the mean of the two edge tones.
				double tonePower = (Math.Pow(10, performance.GetPower(0) / 10) + Math.Pow(10, performance.GetPower(width + 1) / 10)) / 2;

				// The notch tones' powers relative to one tone with the probe at 0, 90, 180 and 270
				// degrees on every correction.
				RaiseStageUpdated("Probing");
				double[,] p = new double[4, width];
				for (int k = 0; k < 4 && !aborting; k++)
				{
					double theta = k * Math.PI / 2;
					double[] probeRe = new double[width];
					double[] probeIm = new double[width];
					for (int i = 0; i < width; i++)
					{
						probeRe[i] = correctionRe[i] + ProbeAmplitude * Math.Cos(theta);
						probeIm[i] = correctionIm[i] + ProbeAmplitude * Math.Sin(theta);
					}
					signalGenerator.Play(signal, probeRe, probeIm);
					for (int i = 0; i < width && !aborting; i++)
					{
						double level = spectrumAnalyzer.MeasureLevel(signal.GetToneFrequency(signal.NotchStart + i));
						p[k, i] = Math.Pow(10, level / 10) / tonePower;
					}
				}
				if (aborting)
				{
					break;
				}

				// |r + a e^(j theta)|^2 = |r|^2 + a^2 + 2a Re(r e^(-j theta)), so the residual r
				// falls out of the differences of opposite probes.
				RaiseStageUpdated("Correcting");
				for (int i = 0; i < width; i++)
				{
					correctionRe[i] -= (p[0, i] - p[2, i]) / (4 * ProbeAmplitude);
					correctionIm[i] -= (p[1, i] - p[3, i]) / (4 * ProbeAmplitude);
				}
				signalGenerator.Play(signal, correctionRe, correctionIm);
			}

			if (MeasurementCompleted != null)
			{
				MeasurementCompleted();
			}
			return performance;
		}

		/// <summary>
		/// A running Apply or Verify stops before its next tone.
		/// </summary>
		public void Abort()
		{
			aborting = true;
		}

		/// <summary>
		/// Reads the tones from the one below the notch to the one above it. NPR is the mean of the
		/// two edge tones less the highest notch level.
		/// </summary>
		private AgtNPRPerformance Measure()
		{
			int count = signal.NotchWidth + 2;
			double[] frequencies = new double[count];
			double[] powers = new double[count];
			int measured = 0;
			while (measured < count && !aborting)
			{
				double f = signal.GetToneFrequency(signal.NotchStart - 1 + measured);
				if (Tuned != null)
				{
					Tuned(f);
				}
				double level = spectrumAnalyzer.MeasureLevel(f);
				frequencies[measured] = f;
				powers[measured] = level;
				measured++;
				if (LevelUpdated != null)
				{
					LevelUpdated(f, level);
				}
			}

			bool succeeded = false;
			if (measured == count)
			{
				double highestNotchLevel = Double.NegativeInfinity;
				for (int i = 1; i <= signal.NotchWidth; i++)
				{
					highestNotchLevel = Math.Max(highestNotchLevel, powers[i]);
				}
				double npr = (powers[0] + powers[count - 1]) / 2 - highestNotchLevel;
				succeeded = npr >= targetNPR;
			}
			return new AgtNPRPerformance(frequencies, powers, measured, succeeded);
		}

		private void RaiseStageUpdated(string stage)
		{
			if (StageUpdated != null)
			{
				StageUpdated(stage);
			}
		}
	}
}
