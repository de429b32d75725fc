using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Net.Sockets;

namespace EnergyAnalyzer
{
    /// <summary>
    /// The Modbus link to the analyzer: RTU on sp, or TCP while connected.
    /// </summary>
    public class ReadWriteData
    {
        // Callers ask sp.IsOpen before any Open and close it themselves.
        public SerialPort sp = new SerialPort();
        public bool connected;
        // Filled by ReadDefaultSettings, one entry per register pair, keyed by Utils.strAdres.
        public Dictionary<string, uint> intRegs = new Dictionary<string, uint>();
        public Dictionary<string, float> floatRegs = new Dictionary<string, float>();

        private TcpClient tcp;
        private ushort islemNo;

        public void Open(string port, int baudRate, Parity parite, int timeout)
        {
            if (sp.IsOpen)
            {
                sp.Close();
            }
            sp.PortName = port;
            sp.BaudRate = baudRate;
            sp.Parity = parite;
            sp.DataBits = 8;
            sp.StopBits = StopBits.One;
            sp.ReadTimeout = timeout;
            sp.WriteTimeout = timeout;
            sp.Open();
        }

        public bool OpenTCP(string ipAdresi, ushort port, ushort cnnTimeout, ushort resTimeout)
        {
            CloseTCP();
            tcp = new TcpClient();
            try
            {
                connected = tcp.ConnectAsync(ipAdresi, port).Wait(cnnTimeout);
            }
            catch (AggregateException)
            {
                // The connection was refused or could not be made.
                connected = false;
            }

            if (connected)
            {
                tcp.ReceiveTimeout = resTimeout;
                tcp.SendTimeout = resTimeout;
            }
            else
            {
                tcp.Close();
            }
            return connected;
        }

        public void CloseTCP()
        {
            if (tcp != null)
            {
                tcp.Close();
            }
            connected = false;
        }

        /// <summary>
        /// Function 3 (read holding registers) over RTU on sp. An exception reply, a reply that
        /// fails its checks, or none within sp's timeout gives false.
        /// </summary>
        public bool SendFc3_DefaultSettings(byte slaveID, ushort startAdres, ushort miktar, ref ushort[] values)
        {
            byte[] istek = Fc3Istek(slaveID, startAdres, miktar, 0, 2);
            ushort crc = Crc16(istek, 6);
            istek[6] = (byte)crc;
            istek[7] = (byte)(crc >> 8);
            try
            {
                // A late reply to an earlier request must not be read as this one's.
                sp.DiscardInBuffer();
                sp.Write(istek, 0, istek.Length);

                // Address, function and byte count; an exception reply has its code in place of
                // the count and is five bytes long with its CRC.
                byte[] cevap = new byte[260];
                sp.BaseStream.ReadExactly(cevap, 0, 3);
                int boy = (cevap[1] & 0x80) != 0 ? 5 : 5 + cevap[2];
                sp.BaseStream.ReadExactly(cevap, 3, boy - 3);
                if (cevap[0] != slaveID || Crc16(cevap, boy - 2) != (cevap[boy - 2] | cevap[boy - 1] << 8))
                {
                    return false;
                }
                return Fc3Cevap(cevap, 1, miktar, ref values);
            }
            catch (Exception ex) when (ex is TimeoutException || ex is IOException)
            {
                return false;
            }
        }

        /// <summary>
        /// Function 3 over TCP, with the MBAP header and unit slaveID.
        /// </summary>
        private bool SendFc3_TCP(byte slaveID, ushort startAdres, ushort miktar, ref ushort[] values)
        {
            islemNo++;
            byte[] istek = Fc3Istek(slaveID, startAdres, miktar, 6, 0);
            istek[0] = (byte)(islemNo >> 8);
            istek[1] = (byte)islemNo;
            istek[5] = 6;
            try
            {
                NetworkStream ns = tcp.GetStream();
                ns.Write(istek, 0, istek.Length);

                // The header's length field counts the unit and the PDU that follow it, so an
                // exception reply is read whole too; a good reply is unit, function, byte count
                // and the registers.
                byte[] mbap = new byte[6];
                ns.ReadExactly(mbap, 0, 6);
                byte[] cevap = new byte[mbap[4] << 8 | mbap[5]];
                ns.ReadExactly(cevap, 0, cevap.Length);
                if ((mbap[0] << 8 | mbap[1]) != islemNo || mbap[2] != 0 || mbap[3] != 0 ||
                    cevap.Length != 3 + 2 * miktar || cevap[0] != slaveID)
                {
                    return false;
                }
                return Fc3Cevap(cevap, 1, miktar, ref values);
            }
            catch (Exception ex) when (ex is IOException || ex is InvalidOperationException)
            {
                return false;
            }
        }

        /// <summary>
        /// Clears both dictionaries, then reads miktar registers from startAdres over the open
        /// link. Each register pair becomes one entry in both: intRegs the 32-bit value, high
        /// word first, floatRegs the same four bytes as an IEEE-754 float.
        /// </summary>
        public bool ReadDefaultSettings(ushort startAdres, ushort miktar)
        {
            intRegs.Clear();
            floatRegs.Clear();
            ushort[] values = new ushort[miktar];
            bool okundu = connected
                ? SendFc3_TCP(Data.tcpSettings.slaveID_tcp, startAdres, miktar, ref values)
                : SendFc3_DefaultSettings(Data.portSettings.slaveID, startAdres, miktar, ref values);
            if (!okundu)
            {
                return false;
            }

            Utils utils = new Utils();
            for (int i = 0; i + 1 < miktar; i += 2)
            {
                uint deger = utils.ByteToUint((byte)(values[i] >> 8), (byte)values[i], (byte)(values[i + 1] >> 8), (byte)values[i + 1]);
                string adres = Utils.strAdres((ushort)(startAdres + i));
                intRegs.Add(adres, deger);
                floatRegs.Add(adres, BitConverter.UInt32BitsToSingle(deger));
            }
            return true;
        }

        // The function 3 request (address, function, start, count) at bas in a frame of
        // bas + 6 + son bytes.
        private static byte[] Fc3Istek(byte slaveID, ushort startAdres, ushort miktar, int bas, int son)
        {
            byte[] istek = new byte[bas + 6 + son];
            istek[bas] = slaveID;
            istek[bas + 1] = 3;
            istek[bas + 2] = (byte)(startAdres >> 8);
            istek[bas + 3] = (byte)startAdres;
            istek[bas + 4] = (byte)(miktar >> 8);
            istek[bas + 5] = (byte)miktar;
            return istek;
        }

        // The function 3 reply's PDU at bas: the function, the byte count, then the registers,
        // high byte first. An exception reply (function 0x83) or another count gives false.
        private static bool Fc3Cevap(byte[] cevap, int bas, ushort miktar, ref ushort[] values)
        {
            if (cevap[bas] != 3 || cevap[bas + 1] != 2 * miktar)
            {
                return false;
            }
            values = new ushort[miktar];
            for (int i = 0; i < miktar; i++)
            {
                values[i] = (ushort)(cevap[bas + 2 + 2 * i] << 8 | cevap[bas + 3 + 2 * i]);
            }
            return true;
        }

        // CRC-16 of Modbus RTU: initial 0xFFFF, polynomial 0xA001, sent low byte first.
        private static ushort Crc16(byte[] veri, int boy)
        {
            ushort crc = 0xFFFF;
            for (int i = 0; i < boy; i++)
            {
                crc ^= veri[i];
                for (int j = 0; j < 8; j++)
                {
                    crc = (ushort)((crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1);
                }
            }
            return crc;
        }
    }
}
