using System;
using System.Net.Sockets;
using System.Text;

namespace Agilent.SYVOTOR.NPR
{
	/// <summary>
	/// An instrument on the LAN, driven with SCPI text over its raw-socket port. The address is
	/// host:port; the connection opens on first use and stays open.
	/// </summary>
	public abstract class AgtInstrument
	{
		private string name;
		private string address;
		private string[] supportedModels;
		private string minimumFirmware;
		private TcpClient client;
		private NetworkStream stream;

		protected AgtInstrument(string name, string address, string[] supportedModels, string minimumFirmware)
		{
			this.name = name;
			this.address = address;
			this.supportedModels = supportedModels;
			this.minimumFirmware = minimumFirmware;
		}

		/// <summary>
		/// Connects anew and asks *IDN?; any failure is thrown again with the instrument's name and
		/// address in the message.
		/// </summary>
		public void TestIO()
		{
			try
			{
				Close();
				Query("*IDN?");
			}
			catch (Exception exception)
			{
				Close();
				throw new ApplicationException(name + " at " + address + " does not answer: " + exception.Message, exception);
			}
		}

		/// <summary>
		/// *IDN? answers maker,model,serial,firmware.
		/// </summary>
		public bool IsModelSupported()
		{
			string model = Query("*IDN?").Split(',')[1].Trim();
			return Array.IndexOf(supportedModels, model) >= 0;
		}

		public bool HasCompatibleFirmware()
		{
			string firmware = Query("*IDN?").Split(',')[3].Trim();
			return String.CompareOrdinal(firmware, minimumFirmware) >= 0;
		}

		public void Write(string command)
		{
			Send(Encoding.ASCII.GetBytes(command + "\n"));
		}

		public string Query(string command)
		{
			Write(command);
			StringBuilder answer = new StringBuilder();
			int b;
			while ((b = stream.ReadByte()) != '\n')
			{
				if (b < 0)
				{
					throw new ApplicationException(name + " at " + address + " closed the connection");
				}
				answer.Append((char) b);
			}
			return answer.ToString().Trim();
		}

		/// <summary>
		/// Writes header followed by data as an IEEE 488.2 definite-length block: #, the number of
		/// length digits, the length, the bytes.
		/// </summary>
		protected void WriteBlock(string header, byte[] data)
		{
			string length = data.Length.ToString();
			Send(Encoding.ASCII.GetBytes(header + "#" + length.Length + length));
			Send(data);
			Send(Encoding.ASCII.GetBytes("\n"));
		}

		private void Send(byte[] bytes)
		{
			if (client == null)
			{
				int colon = address.LastIndexOf(':');
				TcpClient newClient = new TcpClient();
				newClient.ReceiveTimeout = 10000;
				newClient.Connect(address.Substring(0, colon), Int32.Parse(address.Substring(colon + 1)));
				client = newClient;
				stream = client.GetStream();
			}
			stream.Write(bytes, 0, bytes.Length);
		}

		private void Close()
		{
			if (client != null)
			{
				client.Close();
				client = null;
				stream = null;
			}
		}
	}
}
