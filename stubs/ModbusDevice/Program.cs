// ModbusDevice: a stand-in for the Fatek PLC of the weighing machines, speaking Modbus TCP on 127.0.0.1.
// It holds coils and registers in memory, set from the command line (--set M0001=1 --set D00000=1234),
// answers function codes 01 (read coils), 03 (read holding registers) and 0x41 (RefreshWO, echoed back,
// its station and data printed) the way YHModbusProtocol sends and reads them, and prints one line per
// request it served.
// Run: mono stubs/ModbusDevice/bin/ModbusDevice.exe --port 502 --set M0001=1 --set D00000=1234
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace ModbusDevice
{
    public static class Program
    {
        private static readonly Dictionary<int, bool> Coils = new Dictionary<int, bool>();
        private static readonly Dictionary<int, short> Registers = new Dictionary<int, short>();

        public static int Main(string[] args)
        {
            int port = 502;
            try
            {
                for (int i = 0; i < args.Length; i++)
                {
                    switch (args[i])
                    {
                        case "--port": port = int.Parse(args[++i]); break;
                        case "--set": Set(args[++i]); break;
                        default: throw new ArgumentException("unknown argument " + args[i]);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                Console.Error.WriteLine("usage: ModbusDevice.exe [--port 502] [--set Y0001=1|X0001=0|M0001=1|D00000=1234]...");
                return 2;
            }

            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("ModbusDevice listening on 127.0.0.1:" + port);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        /// <summary>
        /// NAME=VALUE with a Fatek point name, stored at the Modbus address YHModbusProtocol sends for it
        /// (Common.GetFatekPointToModBusPoint): Y n -> n, X n -> 1000+n, M n -> 2000+n (coils), D n -> 6000+n (registers).
        /// </summary>
        private static void Set(string assignment)
        {
            string[] nv = assignment.Split('=');
            string name = nv[0].Trim().ToUpperInvariant();
            int n = int.Parse(name.Substring(1));
            switch (name[0])
            {
                case 'Y': Coils[n] = nv[1].Trim() != "0"; break;
                case 'X': Coils[1000 + n] = nv[1].Trim() != "0"; break;
                case 'M': Coils[2000 + n] = nv[1].Trim() != "0"; break;
                case 'D': Registers[6000 + n] = short.Parse(nv[1].Trim()); break;
                default: throw new ArgumentException("unknown point " + name);
            }
        }

        /// <summary>
        /// One connection: MBAP header (transaction, protocol, length, unit) then the PDU, answered in one write.
        /// </summary>
        private static void Serve(TcpClient client)
        {
            try
            {
                using (client)
                using (NetworkStream stream = client.GetStream())
                {
                    byte[] header = new byte[7];
                    while (ReadFull(stream, header))
                    {
                        byte[] pdu = new byte[((header[4] << 8) | header[5]) - 1];
                        if (!ReadFull(stream, pdu)) break;
                        byte[] answer = Answer(header[6], pdu);
                        byte[] reply = new byte[7 + answer.Length];
                        Array.Copy(header, reply, 4);
                        reply[4] = (byte)((answer.Length + 1) >> 8);
                        reply[5] = (byte)(answer.Length + 1);
                        reply[6] = header[6];
                        Array.Copy(answer, 0, reply, 7, answer.Length);
                        stream.Write(reply, 0, reply.Length);
                    }
                }
            }
            catch (IOException)
            {
                // the client went away
            }
        }

        private static byte[] Answer(byte station, byte[] pdu)
        {
            int fc = pdu[0];
            int addr = pdu.Length >= 5 ? (pdu[1] << 8) | pdu[2] : 0;
            int qty = pdu.Length >= 5 ? (pdu[3] << 8) | pdu[4] : 0;
            byte[] answer;
            lock (Coils)
            {
                switch (fc)
                {
                    case 0x01:
                        answer = new byte[2 + (qty + 7) / 8];
                        answer[0] = 0x01;
                        answer[1] = (byte)((qty + 7) / 8);
                        for (int i = 0; i < qty; i++)
                        {
                            bool on;
                            if (Coils.TryGetValue(addr + i, out on) && on) answer[2 + i / 8] |= (byte)(1 << (i % 8));
                        }
                        Console.WriteLine("served fc=01 addr={0} qty={1}", addr, qty);
                        return answer;
                    case 0x03:
                        answer = new byte[2 + qty * 2];
                        answer[0] = 0x03;
                        answer[1] = (byte)(qty * 2);
                        for (int i = 0; i < qty; i++)
                        {
                            short value;
                            Registers.TryGetValue(addr + i, out value);
                            answer[2 + i * 2] = (byte)(value >> 8);
                            answer[3 + i * 2] = (byte)value;
                        }
                        Console.WriteLine("served fc=03 addr={0} qty={1}", addr, qty);
                        return answer;
                    case 0x41:
                        Console.WriteLine("served fc=41 RefreshWO station={0} data={1}", station, BitConverter.ToString(pdu, 1));
                        return pdu;
                    default:
                        Console.WriteLine("refused fc={0:X2}", fc);
                        return new byte[] { (byte)(fc | 0x80), 0x01 };
                }
            }
        }

        private static bool ReadFull(Stream stream, byte[] buffer)
        {
            int read = 0;
            while (read < buffer.Length)
            {
                int n = stream.Read(buffer, read, buffer.Length - read);
                if (n == 0) return false;
                read += n;
            }
            return true;
        }
    }
}
