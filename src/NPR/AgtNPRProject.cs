using System;
using System.Collections.Specialized;
using System.Globalization;

namespace Agilent.SYVOTOR.NPR
{
	/// <summary>
	/// The NPR bench as the settings describe it: the signal, the two instruments and the
	/// corrections that tie them together.
	/// </summary>
	public class AgtNPRProject
	{
		private AgtNPRSignal signal;
		private AgtSignalGenerator signalGenerator;
		private AgtSpectrumAnalyzer spectrumAnalyzer;
		private AgtNPRCorrections corrections;

		/// <summary>
		/// Settings are the appSettings of App.config; numbers are read in the invariant culture.
		/// </summary>
		public AgtNPRProject(NameValueCollection settings)
		{
			IFormatProvider invariant = CultureInfo.InvariantCulture;
			signal = new AgtNPRSignal(
				Double.Parse(settings["CenterFrequency"], invariant),
				Double.Parse(settings["Power"], invariant),
				Double.Parse(settings["ToneSpacing"], invariant),
				Int32.Parse(settings["ToneCount"], invariant),
				Int32.Parse(settings["NotchWidth"], invariant));
			signalGenerator = new AgtSignalGenerator(settings["SignalGeneratorAddress"]);
			spectrumAnalyzer = new AgtSpectrumAnalyzer(settings["SpectrumAnalyzerAddress"], signalGenerator, signal);
			corrections = new AgtNPRCorrections(signal, signalGenerator, spectrumAnalyzer,
				Double.Parse(settings["TargetNPR"], invariant),
				Int32.Parse(settings["MaxIterations"], invariant));
		}

		public AgtNPRSignal Signal
		{
			get { return signal; }
		}

		public AgtSignalGenerator SignalGenerator
		{
			get { return signalGenerator; }
		}

		public AgtSpectrumAnalyzer SpectrumAnalyzer
		{
			get { return spectrumAnalyzer; }
		}

		public AgtNPRCorrections Corrections
		{
			get { return corrections; }
		}
	}
}
