using System;

namespace Agilent.SYVOTOR.NPR
{
	/// <summary>
	/// The NPR test signal: ToneCount tones ToneSpacing apart around CenterFrequency, tone m at
	/// CenterFrequency + m * ToneSpacing for m = -ToneCount/2 .. ToneCount/2 - 1, with the middle
	/// NotchWidth tones off (the notch). The tones have fixed, seeded random phases, so the signal
	/// is noise-like and the same on every run.
	/// </summary>
	public class AgtNPRSignal
	{
		private double centerFrequency;
		private double power;
		private double toneSpacing;
		private int toneCount;
		private int notchWidth;

		// Waveform length in samples and the tones' phases.
		private int length;
		private double[] phases;

		public AgtNPRSignal(double centerFrequency, double power, double toneSpacing, int toneCount, int notchWidth)
		{
			this.centerFrequency = centerFrequency;
			this.power = power;
			this.toneSpacing = toneSpacing;
			this.toneCount = toneCount;
			this.notchWidth = notchWidth;

			// A power of two at least eight times the tone count: third-order products reach 1.5
			// times the band on either side, so with this many samples none of them alias into
			// the notch.
			length = 1;
			while (length < 8 * toneCount)
			{
				length *= 2;
			}

			Random random = new Random(1);
			phases = new double[toneCount];
			for (int i = 0; i < toneCount; i++)
			{
				phases[i] = 2 * Math.PI * random.NextDouble();
			}
		}

		public double CenterFrequency
		{
			get { return centerFrequency; }
		}

		/// <summary>
		/// Total power of the signal in dBm.
		/// </summary>
		public double Power
		{
			get { return power; }
		}

		public double ToneSpacing
		{
			get { return toneSpacing; }
		}

		public int NotchWidth
		{
			get { return notchWidth; }
		}

		/// <summary>
		/// Index of the lowest notch tone; the notch runs from here to NotchStart + NotchWidth - 1.
		/// </summary>
		public int NotchStart
		{
			get { return -notchWidth / 2; }
		}

		/// <summary>
		/// The ARB sample rate: the waveform holds exactly one period of the tone spacing.
		/// </summary>
		public double SampleRate
		{
			get { return length * toneSpacing; }
		}

		/// <summary>
		/// The level of one tone that is on, in dBm: the power shared by the tones outside the notch.
		/// </summary>
		public double ToneLevel
		{
			get { return power - 10 * Math.Log10(toneCount - notchWidth); }
		}

		public double GetToneFrequency(int m)
		{
			return centerFrequency + m * toneSpacing;
		}

		/// <summary>
		/// The complex baseband waveform as int16 I,Q pairs (I at even indexes),
		/// scaled so that the largest component nearly fills the range. Notch tone NotchStart + i
		/// carries the complex correction (correctionRe[i], correctionIm[i]) relative to a tone of
		/// unit amplitude.
		/// </summary>
		public short[] BuildWaveform(double[] correctionRe, double[] correctionIm)
		{
			double[] re;
			double[] im;
			Synthesize(correctionRe, correctionIm, out re, out im);

			double peak = 0;
			for (int n = 0; n < length; n++)
			{
				peak = Math.Max(peak, Math.Max(Math.Abs(re[n]), Math.Abs(im[n])));
			}
			double scale = 32000 / peak;
			short[] iq = new short[2 * length];
			for (int n = 0; n < length; n++)
			{
				iq[2 * n] = (short) Math.Round(re[n] * scale);
				iq[2 * n + 1] = (short) Math.Round(im[n] * scale);
			}
			return iq;
		}

		/// <summary>
		/// The complementary cumulative distribution of the uncorrected signal's power: entry i is
		/// the fraction of samples whose power is at least i * 0.1 dB above the mean, for 0 to 15 dB.
		/// </summary>
		public double[] ComputeCCDF()
		{
			double[] re;
			double[] im;
			Synthesize(new double[notchWidth], new double[notchWidth], out re, out im);

			double[] samplePower = new double[length];
			double mean = 0;
			for (int n = 0; n < length; n++)
			{
				samplePower[n] = re[n] * re[n] + im[n] * im[n];
				mean += samplePower[n] / length;
			}

			double[] ccdf = new double[151];
			for (int i = 0; i < ccdf.Length; i++)
			{
				double threshold = mean * Math.Pow(10, i * 0.1 / 10);
				int count = 0;
				for (int n = 0; n < length; n++)
				{
					if (samplePower[n] >= threshold)
					{
						count++;
					}
				}
				ccdf[i] = (double) count / length;
			}
			return ccdf;
		}

		/// <summary>
		/// Sums the tones (and the notch corrections) into one period of complex samples.
		/// </summary>
		private void Synthesize(double[] correctionRe, double[] correctionIm, out double[] re, out double[] im)
		{
			double[] cosTable = new double[length];
			double[] sinTable = new double[length];
			for (int n = 0; n < length; n++)
			{
				cosTable[n] = Math.Cos(2 * Math.PI * n / length);
				sinTable[n] = Math.Sin(2 * Math.PI * n / length);
			}

			re = new double[length];
			im = new double[length];
			for (int i = 0; i < toneCount; i++)
			{
				int m = i - toneCount / 2;
				double a;
				double b;
				if (m >= NotchStart && m < NotchStart + notchWidth)
				{
					a = correctionRe[m - NotchStart];
					b = correctionIm[m - NotchStart];
				}
				else
				{
					a = Math.Cos(phases[i]);
					b = Math.Sin(phases[i]);
				}

				// Tone m turns by m / length of a cycle per sample.
				int step = ((m % length) + length) % length;
				int index = 0;
				for (int n = 0; n < length; n++)
				{
					re[n] += a * cosTable[index] - b * sinTable[index];
					im[n] += a * sinTable[index] + b * cosTable[index];
					index = (index + step) % length;
				}
			}
		}
	}
}
