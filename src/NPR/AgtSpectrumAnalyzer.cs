using System;
using System.Globalization;

namespace Agilent.SYVOTOR.NPR
{
	/// <summary>
	/// The spectrum analyzer that reads the levels in and beside the notch with its marker.
	/// </summary>
	public class AgtSpectrumAnalyzer : AgtInstrument
	{
		private static readonly string[] SupportedModels = { "E4440A", "E4443A", "E4445A", "E4446A", "E4448A" };
		private const string MinimumFirmware = "A.08.00";

		// How far the tone beside the notch may read from its expected level on a connected bench.
		private const double ConnectionTolerance = 20;

		private AgtSignalGenerator signalGenerator;
		private AgtNPRSignal signal;

		public AgtSpectrumAnalyzer(string address, AgtSignalGenerator signalGenerator, AgtNPRSignal signal) : base("Spectrum Analyzer", address, SupportedModels, MinimumFirmware)
		{
			this.signalGenerator = signalGenerator;
			this.signal = signal;
		}

		/// <summary>
		/// Plays the uncorrected signal and reads the tone just below the notch.
		/// </summary>
		public bool HasRFConnection()
		{
			signalGenerator.Play(signal, new double[signal.NotchWidth], new double[signal.NotchWidth]);
			double level = MeasureLevel(signal.GetToneFrequency(signal.NotchStart - 1));
			return Math.Abs(level - signal.ToneLevel) <= ConnectionTolerance;
		}

		/// <summary>
		/// Both instruments must run from the external reference.
		/// </summary>
		public bool HasRFReference()
		{
			return Query(":ROSC:SOUR?") == "EXT" && signalGenerator.Query(":ROSC:SOUR?") == "EXT";
		}

		/// <summary>
		/// The level at frequency f in dBm, read with the marker.
		/// </summary>
		public double MeasureLevel(double f)
		{
			Write(":CALC:MARK:X " + f.ToString("R", CultureInfo.InvariantCulture));
			return Double.Parse(Query(":CALC:MARK:Y?"), CultureInfo.InvariantCulture);
		}
	}
}
