using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Threading;
using LordeZo;
using NorbeRo;
using Xunit;
using static Tests.TestUtil;

namespace Tests.Devices
{
	public class SerialTests
	{
		// socat's pseudo-terminal pair is the cable: the program opens a, the device sits on b.
		// Mono opens a pseudo-terminal only with stubs/native/obj/libptyshim.so in LD_PRELOAD.
		static Process StartPtyPair(out string a, out string b)
		{
			string dir = NewTempDir();
			string ptyA = a = Path.Combine(dir, "ttyA"), ptyB = b = Path.Combine(dir, "ttyB");
			Process socat = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=" + ptyA + " pty,raw,echo=0,link=" + ptyB) { UseShellExecute = false });
			// socat makes the links a moment after it starts; the caller must kill it.
			WaitFor(() => File.Exists(ptyA) && File.Exists(ptyB));
			return socat;
		}

		// WaitFor asks once more after seeing true, so a call that takes something is not repeated.
		internal static void WaitToTake(Func<bool> take)
		{
			bool taken = false;
			// Once taken is true, take is not called again.
			WaitFor(() => taken = taken || take());
		}

		[Fact]
		public void SerialPortChat_exchangesLines_countsThem_sendsModbusFrames_andLogs()
		{
			Globals.m_platformType = Globals.PLATFORM_TYPE.winforms;
			Process socat = StartPtyPair(out string a, out string b);
			var chat = new SerialPortChat();
			// A 20 s timeout makes a lost line fail the test instead of hanging it.
			var device = new SerialPort(b, 9600) { ReadTimeout = 20000 };
			try
			{
				string logDir = NewTempDir();
				Assert.True(chat.InitSerialPortChat(a, 9600, logDir), "cannot open the pty: is libptyshim.so in LD_PRELOAD?");
				device.Open();

				Assert.True(chat.AddToOutgoingSerialMessages("hello\n", 10));
				// ReadLine drops the newline.
				Assert.Equal("hello", device.ReadLine());
				device.Write("world\n");
				string text = null;
				WaitToTake(() => chat.GetNewReceivedSerialText(ref text));
				Assert.Equal("world", text);
				// The rates are averaged over time, so this waits until both have counted
				// something.
				WaitFor(() =>
				{
					chat.GetSentMessagesPerSec(out double sent, out double sentAverage);
					chat.GetReceivedMessagesPerSec(out double received, out double receivedAverage);
					return sentAverage > 0 && receivedAverage > 0;
				});

				// Modbus RTU: a frame is the bytes before a silence, whichever way it goes.
				chat.Set_Modbus_RTU_mode(true);
				Thread.Sleep(1000);     // the reader leaves the ReadLine it was in
				byte[] frame = { 1, 3, 0, 0, 0, 1, 0x84, 0x0A };
				device.Write(frame, 0, frame.Length);
				SerialMessageWithTime mess = null;
				WaitToTake(() => chat.GetNewReceivedSerialMessage(out mess));
				Assert.Equal(frame, mess.m_bytes);
				chat.WriteByteArray_directly(frame);
				byte[] got = new byte[frame.Length];
				// Read may give fewer bytes than asked for, so it loops until the frame is whole.
				for (int n = 0; n < got.Length; )
					n += device.Read(got, n, got.Length - n);
				Assert.Equal(frame, got);

				// Called again in finally, so a second call must do no harm.
				chat.DestroySerialPortAndThreads();
				Assert.False(Field<SerialPort>(chat, "m_serialPort").IsOpen);
				string log = Path.Combine(logDir, "SerialLog.rtf");
				// The log is written in the background, so this waits for both lines.
				WaitFor(() => File.Exists(log) && File.ReadAllText(log).Contains("out: hello") && File.ReadAllText(log).Contains("in: world"));
			}
			finally
			{
				chat.DestroySerialPortAndThreads();
				device.Close();
				socat.Kill();
				socat.WaitForExit();
			}
		}

		[Fact]
		public void SerialPortHelper_waitsForTheDevicesReply_orGivesUp()
		{
			Assert.Equal(SerialPort.GetPortNames(), SerialPortHelper.GetSerialPortNames());
			// ScanCommPortsAndConnect opens every port listed, here the machine's console too:
			// its wait for a reply is tried on the pty.
			Process socat = StartPtyPair(out string a, out string b);
			var chat = new SerialPortChat();
			var device = new SerialPort(b, 9600) { ReadTimeout = 20000 };
			try
			{
				Assert.True(chat.InitSerialPortChat(a, 9600, ""));
				device.Open();
				var reply = new SerialMessageWithTime();
				// Nothing has been sent yet, so 300 ms passes with no reply.
				Assert.False(SerialPortHelper.KeepTryingForReceivedReply_orTimeout(chat, ref reply, 300));
				chat.AddToOutgoingSerialMessages("ID?\n", 10);
				Assert.Equal("ID?", device.ReadLine());
				device.Write("DEVICE 1\n");
				Assert.True(SerialPortHelper.KeepTryingForReceivedReply_orTimeout(chat, ref reply, 20000));
				Assert.Equal("DEVICE 1", reply.m_text);
			}
			finally
			{
				chat.DestroySerialPortAndThreads();
				device.Close();
				socat.Kill();
				socat.WaitForExit();
			}
		}

		[Fact]
		public void Simulator_echoesWhatIsSent_andGivesOneMessagePerLine()
		{
			var sim = new SimSerialPortChat();
			Assert.True(sim.InitSimSerialPortChat(""));
			try
			{
				Assert.True(sim.AddToOutgoingSerialMessages("ping\n", 10));
				string text = null;
				WaitToTake(() =>
				{
					// Empties what the simulated device has received, writing each byte back.
					while (sim.available())
						sim.write(sim.read());      // the simulated device echoes
					return sim.GetNewReceivedSerialText(ref text);
				});
				Assert.Equal("ping", text);

				foreach (char c in "a\r\nb\n")
					sim.write(c);
				WaitToTake(() => sim.GetNewReceivedSerialText(ref text));
				// Lines split at the newline only, so the carriage return stays.
				Assert.Equal("a\r", text);
				WaitToTake(() => sim.GetNewReceivedSerialText(ref text));
				Assert.Equal("b", text);
			}
			finally
			{
				sim.DestroySerialPortAndThreads();
			}
		}
	}
}
