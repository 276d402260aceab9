using System;
using System.Globalization;

namespace Agilent.SYVOTOR.NPR
{
	/// <summary>
	/// The vector signal generator that plays the NPR waveform from its ARB.
	/// </summary>
	public class AgtSignalGenerator : AgtInstrument
	{
		private static readonly string[] SupportedModels = { "E4438C", "E8267D" };
		private const string MinimumFirmware = "C.04.00";

		// Baseband generator (ARB) options.
		private static readonly string[] ARBOptions = { "601", "602" };

		// This program's licence option.
		private const string SoftwareOption = "4NP";

		private const string WaveformName = "\"WFM1:NPR\"";

		public AgtSignalGenerator(string address) : base("Signal Generator", address, SupportedModels, MinimumFirmware)
		{
		}

		public bool HasARB()
		{
			foreach (string option in ARBOptions)
			{
				if (HasOption(option))
				{
					return true;
				}
			}
			return false;
		}

		public bool HasSoftwareOption()
		{
			return HasOption(SoftwareOption);
		}

		/// <summary>
		/// Loads the signal's waveform with the given notch corrections into the ARB and plays it
		/// at the signal's frequency and power.
		/// </summary>
		public void Play(AgtNPRSignal signal, double[] correctionRe, double[] correctionIm)
		{
			short[] iq = signal.BuildWaveform(correctionRe, correctionIm);
			byte[] data = new byte[2 * iq.Length];
			for (int i = 0; i < iq.Length; i++)
			{
				data[2 * i] = (byte) (iq[i] >> 8);
				data[2 * i + 1] = (byte) iq[i];
			}

			Write(":RAD:ARB:SCL:RATE " + signal.SampleRate.ToString("R", CultureInfo.InvariantCulture));
			WriteBlock(":MMEM:DATA " + WaveformName + ",", data);
			Write(":RAD:ARB:WAV " + WaveformName);
			Write(":FREQ " + signal.CenterFrequency.ToString("R", CultureInfo.InvariantCulture));
			Write(":POW " + signal.Power.ToString("R", CultureInfo.InvariantCulture));
			Write(":RAD:ARB ON");
			Write(":OUTP ON");

			// Waits until the generator has taken all of the above.
			Query("*OPC?");
		}

		private bool HasOption(string option)
		{
			foreach (string installed in Query("*OPT?").Split(','))
			{
				if (installed.Trim() == option)
				{
					return true;
				}
			}
			return false;
		}
	}
}
