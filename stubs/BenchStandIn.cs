// The bench stand-in: not an instrument driver and not part of the program. A small console
// program that stands in for the NPR bench (a signal generator and a spectrum analyzer on the
// LAN), so that the program can be run and tested without the instruments. It listens on
// 127.0.0.1, the signal generator on one port and the spectrum analyzer on another, and answers
// the SCPI commands the program sends. The analyzer's levels are computed from the waveform the
// generator was last given, passed through a third-order distortion. The generator never lists
// the program's licence option.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace BenchStandIn
{
	class BenchStandIn
	{
		// y = x (1 - k |x|^2) on the waveform scaled to unit mean power: this k puts the
		// uncorrected notch about 50 dB under the tones.
		private const double Distortion = 0.0017;

		// What the analyzer reads with no signal at the marker, in dBm.
		private const double NoiseFloor = -130;

		private int signalGeneratorPort = 5025;
		private int spectrumAnalyzerPort = 5026;
		private string signalGeneratorModel = "E4438C";
		private string signalGeneratorFirmware = "C.05.00";
		private string spectrumAnalyzerModel = "E4440A";
		private string spectrumAnalyzerFirmware = "A.11.00";
		private bool arb = true;
		private bool cable = true;
		private string reference = "EXT";

		// The generator's state.
		private Hashtable waveforms = new Hashtable();
		private double sampleRate = 1;
		private double frequency;
		private double power;
		private bool arbOn;
		private bool outputOn;
		private double[] outputRe;
		private double[] outputIm;

		// The analyzer's marker.
		private double markerFrequency;

		static int Main(string[] args)
		{
			BenchStandIn bench = new BenchStandIn();
			for (int i = 0; i < args.Length; i++)
			{
				switch (args[i])
				{
					case "--sg-port": bench.signalGeneratorPort = Int32.Parse(args[++i]); break;
					case "--sa-port": bench.spectrumAnalyzerPort = Int32.Parse(args[++i]); break;
					case "--sg-model": bench.signalGeneratorModel = args[++i]; break;
					case "--sg-firmware": bench.signalGeneratorFirmware = args[++i]; break;
					case "--sa-model": bench.spectrumAnalyzerModel = args[++i]; break;
					case "--sa-firmware": bench.spectrumAnalyzerFirmware = args[++i]; break;
					case "--no-arb": bench.arb = false; break;
					case "--no-cable": bench.cable = false; break;
					case "--internal-reference": bench.reference = "INT"; break;
					default:
						Console.Error.WriteLine("usage: BenchStandIn [--sg-port N] [--sa-port N] [--sg-model M] [--sg-firmware F] [--sa-model M] [--sa-firmware F] [--no-arb] [--no-cable] [--internal-reference]");
						return 2;
				}
			}

			TcpListener signalGenerator = new TcpListener(IPAddress.Loopback, bench.signalGeneratorPort);
			TcpListener spectrumAnalyzer = new TcpListener(IPAddress.Loopback, bench.spectrumAnalyzerPort);
			signalGenerator.Start();
			spectrumAnalyzer.Start();
			// Port 0 picks a free port; this line tells which.
			Console.WriteLine("Signal generator on 127.0.0.1:{0}, spectrum analyzer on 127.0.0.1:{1}",
				((IPEndPoint) signalGenerator.LocalEndpoint).Port, ((IPEndPoint) spectrumAnalyzer.LocalEndpoint).Port);
			Console.Out.Flush();

			new Thread(delegate() { bench.Listen(signalGenerator, true); }).Start();
			bench.Listen(spectrumAnalyzer, false);
			return 0;
		}

		private void Listen(TcpListener listener, bool generator)
		{
			while (true)
			{
				TcpClient client = listener.AcceptTcpClient();
				Thread session = new Thread(delegate() { Serve(client, generator); });
				session.IsBackground = true;
				session.Start();
			}
		}

		private void Serve(TcpClient client, bool generator)
		{
			Stream stream = client.GetStream();
			try
			{
				byte[] block;
				string command;
				while ((command = ReadCommand(stream, out block)) != null)
				{
					// A command is a header and, after a space, its argument.
					string header = command;
					string argument = "";
					int space = command.IndexOf(' ');
					if (space > 0)
					{
						header = command.Substring(0, space);
						argument = command.Substring(space + 1).Trim();
					}

					string answer;
					lock (this)
					{
						answer = generator ? SignalGenerator(header.ToUpper(), argument, block) : SpectrumAnalyzer(header.ToUpper(), argument);
					}
					if (answer != null)
					{
						byte[] bytes = Encoding.ASCII.GetBytes(answer + "\n");
						stream.Write(bytes, 0, bytes.Length);
					}
				}
			}
			catch (IOException)
			{
			}
			client.Close();
		}

		/// <summary>
		/// Reads one command up to its newline; a definite-length block (#, digit count, length,
		/// bytes) is taken out whole into block.
		/// </summary>
		private static string ReadCommand(Stream stream, out byte[] block)
		{
			block = null;
			StringBuilder command = new StringBuilder();
			int b;
			while ((b = stream.ReadByte()) != '\n')
			{
				if (b < 0)
				{
					return null;
				}
				if (b == '#')
				{
					int digits = stream.ReadByte() - '0';
					StringBuilder length = new StringBuilder();
					for (int i = 0; i < digits; i++)
					{
						length.Append((char) stream.ReadByte());
					}
					block = new byte[Int32.Parse(length.ToString())];
					int read = 0;
					while (read < block.Length)
					{
						int n = stream.Read(block, read, block.Length - read);
						if (n <= 0)
						{
							return null;
						}
						read += n;
					}
					continue;
				}
				command.Append((char) b);
			}
			return command.ToString().Trim();
		}

		private string SignalGenerator(string header, string argument, byte[] block)
		{
			switch (header)
			{
				case "*IDN?": return "Agilent Technologies," + signalGeneratorModel + ",US00000001," + signalGeneratorFirmware;
				case "*OPT?": return arb ? "601,UNT,1E5" : "UNT,1E5";
				case "*OPC?": return "1";
				case ":ROSC:SOUR?": return reference;
				case ":RAD:ARB:SCL:RATE": sampleRate = Double.Parse(argument, CultureInfo.InvariantCulture); break;
				case ":FREQ": frequency = Double.Parse(argument, CultureInfo.InvariantCulture); break;
				case ":POW": power = Double.Parse(argument, CultureInfo.InvariantCulture); break;
				case ":RAD:ARB": arbOn = argument == "ON"; break;
				case ":OUTP": outputOn = argument == "ON"; break;
				case ":MMEM:DATA": waveforms[argument.TrimEnd(',')] = block; break;
				case ":RAD:ARB:WAV": Select((byte[]) waveforms[argument]); break;
			}
			return null;
		}

		private string SpectrumAnalyzer(string header, string argument)
		{
			switch (header)
			{
				case "*IDN?": return "Agilent Technologies," + spectrumAnalyzerModel + ",US00000002," + spectrumAnalyzerFirmware;
				case ":ROSC:SOUR?": return reference;
				case ":CALC:MARK:X": markerFrequency = Double.Parse(argument, CultureInfo.InvariantCulture); break;
				case ":CALC:MARK:Y?": return Level(markerFrequency).ToString("R", CultureInfo.InvariantCulture);
			}
			return null;
		}

		/// <summary>
		/// Makes the waveform the one playing: big-endian int16 I,Q pairs, scaled to unit mean
		/// power and distorted.
		/// </summary>
		private void Select(byte[] data)
		{
			if (data == null)
			{
				return;
			}
			int length = data.Length / 4;
			outputRe = new double[length];
			outputIm = new double[length];
			double meanPower = 0;
			for (int n = 0; n < length; n++)
			{
				outputRe[n] = (short) ((data[4 * n] << 8) | data[4 * n + 1]);
				outputIm[n] = (short) ((data[4 * n + 2] << 8) | data[4 * n + 3]);
				meanPower += (outputRe[n] * outputRe[n] + outputIm[n] * outputIm[n]) / length;
			}
			double scale = 1 / Math.Sqrt(meanPower);
			for (int n = 0; n < length; n++)
			{
				double re = outputRe[n] * scale;
				double im = outputIm[n] * scale;
				double gain = 1 - Distortion * (re * re + im * im);
				outputRe[n] = re * gain;
				outputIm[n] = im * gain;
			}
		}

		/// <summary>
		/// The level at f in dBm: the DFT bin of the playing waveform nearest f, scaled to the
		/// generator's power, plus the noise floor.
		/// </summary>
		private double Level(double f)
		{
			double floor = Math.Pow(10, NoiseFloor / 10);
			if (!cable || !arbOn || !outputOn || outputRe == null)
			{
				return NoiseFloor;
			}
			int length = outputRe.Length;
			double bin = Math.Round((f - frequency) / sampleRate * length);
			if (Math.Abs(bin) >= length / 2)
			{
				return NoiseFloor;
			}

			double re = 0;
			double im = 0;
			for (int n = 0; n < length; n++)
			{
				double phase = -2 * Math.PI * ((bin * n) % length) / length;
				re += outputRe[n] * Math.Cos(phase) - outputIm[n] * Math.Sin(phase);
				im += outputRe[n] * Math.Sin(phase) + outputIm[n] * Math.Cos(phase);
			}
			re /= length;
			im /= length;
			return 10 * Math.Log10(Math.Pow(10, power / 10) * (re * re + im * im) + floor);
		}
	}
}
