// Stand-in for the energy analyzer, a device that is not rebuilt here: a Modbus slave that
// answers function 3 (read holding registers) from one model's register table, over TCP on
// 127.0.0.1 and over RTU on a serial device. It serves until stopped.
//
//   DeviceStandIn [--model 607610] [--firmware 2.2] [--id 1] [--tcp PORT] [--rtu DEVICE]
//
// The table holds the firmware version (a float, high word first) at the model's INFO_ADRESI,
// the model code (32-bit, high word first) two registers on, and zero elsewhere; it ends after
// the model's map. A read past it gets exception 02, another function exception 01, and a
// request for another slave ID no answer. With --tcp 0 a free port is taken; the port is
// printed as "tcp PORT", and "ready" once it serves.
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;

string model = "607610";
float firmware = 2.2f;
byte id = 1;
int tcpPort = -1;
string rtu = null;
for (int i = 0; i + 1 < args.Length; i += 2)
{
    switch (args[i])
    {
        case "--model": model = args[i + 1]; break;
        case "--firmware": firmware = float.Parse(args[i + 1], System.Globalization.CultureInfo.InvariantCulture); break;
        case "--id": id = byte.Parse(args[i + 1]); break;
        case "--tcp": tcpPort = int.Parse(args[i + 1]); break;
        case "--rtu": rtu = args[i + 1]; break;
        default: Console.Error.WriteLine("unknown argument " + args[i]); return 2;
    }
}

// 606351/606352 keep their info block at 232, the others at 648; each map ends with the
// settings protection register pair four registers on (236, 652).
int info = model == "606351" || model == "606352" ? 232 : 648;
ushort[] table = new ushort[info + 6];
uint fw = BitConverter.SingleToUInt32Bits(firmware);
uint code = uint.Parse(model);
table[info] = (ushort)(fw >> 16);
table[info + 1] = (ushort)fw;
table[info + 2] = (ushort)(code >> 16);
table[info + 3] = (ushort)code;

if (tcpPort >= 0)
{
    var listener = new TcpListener(IPAddress.Loopback, tcpPort);
    listener.Start();
    Console.WriteLine("tcp " + ((IPEndPoint)listener.LocalEndpoint).Port);
    new Thread(() =>
    {
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            new Thread(() => ServeTcp(client)) { IsBackground = true }.Start();
        }
    }) { IsBackground = true }.Start();
}
if (rtu != null)
{
    var port = new SerialPort(rtu, 9600, Parity.None, 8, StopBits.One);
    port.Open();
    new Thread(() => ServeRtu(port)) { IsBackground = true }.Start();
}
Console.WriteLine("ready");
Thread.Sleep(Timeout.Infinite);
return 0;

// The reply PDU to a request PDU (function code and data).
byte[] Answer(byte[] pdu)
{
    if (pdu[0] != 3)
    {
        return new byte[] { (byte)(pdu[0] | 0x80), 1 };
    }
    int start = pdu[1] << 8 | pdu[2];
    int count = pdu[3] << 8 | pdu[4];
    if (start + count > table.Length)
    {
        return new byte[] { 0x83, 2 };
    }
    byte[] reply = new byte[2 + 2 * count];
    reply[0] = 3;
    reply[1] = (byte)(2 * count);
    for (int i = 0; i < count; i++)
    {
        reply[2 + 2 * i] = (byte)(table[start + i] >> 8);
        reply[3 + 2 * i] = (byte)table[start + i];
    }
    return reply;
}

// MBAP: transaction (2), protocol (2), length of what follows (2), unit (1), then the PDU.
void ServeTcp(TcpClient client)
{
    using (client)
    {
        NetworkStream stream = client.GetStream();
        byte[] header = new byte[7];
        try
        {
            while (true)
            {
                stream.ReadExactly(header);
                byte[] pdu = new byte[(header[4] << 8 | header[5]) - 1];
                stream.ReadExactly(pdu);
                if (header[6] != id)
                {
                    continue;
                }
                byte[] reply = Answer(pdu);
                byte[] frame = new byte[7 + reply.Length];
                Array.Copy(header, frame, 4);
                frame[4] = (byte)((reply.Length + 1) >> 8);
                frame[5] = (byte)(reply.Length + 1);
                frame[6] = id;
                reply.CopyTo(frame, 7);
                stream.Write(frame);
            }
        }
        catch (IOException)
        {
            // The master closed the connection.
        }
    }
}

// RTU: address, PDU, CRC. A request is eight bytes (function 15 and 16 carry a byte count at
// index 6 and more data); a frame whose CRC fails is dropped.
void ServeRtu(SerialPort port)
{
    var frame = new List<byte>();
    while (true)
    {
        frame.Add((byte)port.ReadByte());
        int length = frame.Count > 6 && (frame[1] == 15 || frame[1] == 16) ? 9 + frame[6] : 8;
        if (frame.Count < length)
        {
            continue;
        }
        byte[] request = frame.ToArray();
        frame.Clear();
        if (Crc(request, length - 2) != (request[length - 2] | request[length - 1] << 8) || request[0] != id)
        {
            continue;
        }
        byte[] reply = Answer(request[1..^2]);
        byte[] answer = new byte[reply.Length + 3];
        answer[0] = id;
        reply.CopyTo(answer, 1);
        ushort crc = Crc(answer, answer.Length - 2);
        answer[^2] = (byte)crc;
        answer[^1] = (byte)(crc >> 8);
        port.Write(answer, 0, answer.Length);
    }
}

// Modbus CRC-16: reflected polynomial 0x8005 from 0xFFFF, low byte sent first.
static ushort Crc(byte[] data, int length)
{
    ushort crc = 0xFFFF;
    foreach (byte b in data.AsSpan(0, length))
    {
        crc ^= b;
        for (int bit = 0; bit < 8; bit++)
        {
            crc = (ushort)((crc >> 1) ^ ((crc & 1) * 0xA001));
        }
    }
    return crc;
}
