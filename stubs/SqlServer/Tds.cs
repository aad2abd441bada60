// Stand-in for SQL Server, which is not served here (LocalDB can't run on this machine): the TDS 7.4
// side. It answers PRELOGIN without encryption, accepts a SQL login with AttachDbFilename, and takes
// SQL batches, sp_executesql RPCs and transaction requests; the statements run on SQLite (Engine.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Numerics;
using System.Text;

namespace SqlServer
{
    /// <summary>
    /// Runs one client connection of a TDS server. Run reads each request message, joining packets
    /// until one carries the end-of-message bit, and Dispatch routes the message by packet type to
    /// prelogin, login, SQL batch, RPC or transaction handling. Login opens the Engine that all
    /// later requests of the session share. Batches, RPCs and transaction requests sent before a
    /// successful login get an error. Replies go through a TdsWriter, which cuts tokens into
    /// packets of the fixed size. TdsBuffer encodes result sets from Column descriptions, and
    /// TdsReader decodes RPC parameters into .NET values. A failed request is answered with an
    /// error token only while none of its reply has gone out; otherwise the session ends.
    /// </summary>
    sealed class TdsSession
    {
        const int PacketSize = 4096;
        readonly TcpClient client;
        readonly NetworkStream stream;
        readonly int spid;
        Engine engine;
        long transactionCounter;
        byte[] transaction;

        public TdsSession(TcpClient client, int spid)
        {
            this.client = client;
            this.spid = spid;
            stream = client.GetStream();
        }

        public void Run()
        {
            try
            {
                while (true)
                {
                    byte[] message = ReadMessage(out byte type, out byte status);
                    if (message == null) break;
                    var w = new TdsWriter(stream, PacketSize, spid);
                    // Both reset bits (0x08 and 0x10) only end an open transaction here. SQL
                    // Server resets the whole session state on either bit, and with 0x10 it keeps
                    // the transaction open.
                    if ((status & 0x18) != 0 && transaction != null && engine != null)
                    {
                        engine.EndTransaction(false);
                        transaction = null;
                    }
                    try
                    {
                        Dispatch(type, message, w);
                    }
                    catch (Exception e) when (!(e is IOException) && w.Reset())
                    {
                        Log.Write("request failed: " + e);
                        // A failure here gets number 50000 and the exception text, not the error
                        // number SQL Server would give for the same fault.
                        w.Error(50000, 16, e.Message);
                        w.Done(0x02, 0, 0);
                    }
                    w.Finish();
                }
            }
            catch (IOException)
            {
            }
            catch (SocketException)
            {
            }
            catch (Exception e)
            {
                Log.Write("session " + spid + " ended: " + e);
            }
            finally
            {
                engine?.Dispose();
                client.Close();
            }
        }

        void Dispatch(byte type, byte[] message, TdsWriter w)
        {
            switch (type)
            {
                case 0x12: PreLogin(w); break;
                case 0x10: Login(message, w); break;
                case 0x01: Batch(message, w); break;
                case 0x03: Rpc(message, w); break;
                case 0x0E: TransactionRequest(message, w); break;
                case 0x06: w.Done(0x20, 0, 0); break;
                default:
                    w.Error(4002, 16, "The incoming tabular data stream (TDS) packet type 0x" + type.ToString("X2") + " is not supported.");
                    w.Done(0x02, 0, 0);
                    break;
            }
        }

        byte[] ReadMessage(out byte type, out byte status)
        {
            type = 0;
            status = 0;
            var body = new MemoryStream();
            var header = new byte[8];
            bool first = true;
            while (true)
            {
                if (!ReadFully(header, 8)) return null;
                if (first)
                {
                    type = header[0];
                    status = header[1];
                    first = false;
                }
                int length = (header[2] << 8) | header[3];
                var data = new byte[Math.Max(0, length - 8)];
                if (!ReadFully(data, data.Length)) return null;
                body.Write(data, 0, data.Length);
                if ((header[1] & 0x01) != 0) return body.ToArray();
            }
        }

        bool ReadFully(byte[] buffer, int count)
        {
            int done = 0;
            while (done < count)
            {
                int n = stream.Read(buffer, done, count - done);
                if (n <= 0) return false;
                done += n;
            }
            return true;
        }

        static void PreLogin(TdsWriter w)
        {
            // VERSION 15.0.2000, ENCRYPTION = NOT_SUP, INSTOPT, THREADID (empty), MARS off.
            byte[] options = { 0x00, 0, 26, 0, 6, 0x01, 0, 32, 0, 1, 0x02, 0, 33, 0, 1, 0x03, 0, 34, 0, 0, 0x04, 0, 34, 0, 1, 0xFF };
            byte[] data = { 15, 0, 0x07, 0xD0, 0, 0, 0x02, 0x00, 0x00 };
            w.Bytes(options);
            w.Bytes(data);
        }

        void Login(byte[] m, TdsWriter w)
        {
            string Field(int pos)
            {
                int offset = m[pos] | (m[pos + 1] << 8), chars = m[pos + 2] | (m[pos + 3] << 8);
                return chars == 0 || offset + chars * 2 > m.Length ? "" : Encoding.Unicode.GetString(m, offset, chars * 2);
            }
            // No user name or password is read or checked, so any login succeeds once the database
            // opens. SQL Server rejects bad credentials with error 18456.
            string database = Field(68);
            string attach = m.Length >= 86 ? Field(82) : "";
            try
            {
                engine = Engine.Open(attach, database);
            }
            catch (Exception e)
            {
                Log.Write("cannot open database '" + attach + "' '" + database + "': " + e.Message);
                w.Error(4060, 11, "Cannot open database \"" + (attach.Length > 0 ? attach : database) + "\" requested by the login. " + e.Message);
                w.Done(0x02, 0, 0);
                return;
            }
            w.EnvChange(1, engine.Name, "master");
            w.Message(0xAB, 5701, 0, "Changed database context to '" + engine.Name + "'.");
            var collation = new TdsBuffer();
            collation.Byte(7);
            collation.Byte(5);
            collation.Bytes(TdsBuffer.Collation);
            collation.Byte(0);
            w.Token(0xE3, collation);
            w.EnvChange(2, "us_english", "");
            var ack = new TdsBuffer();
            ack.Byte(1);
            ack.Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            ack.BVarChar("Microsoft SQL Server");
            ack.Bytes(new byte[] { 15, 0, 0x07, 0xD0 });
            w.Token(0xAD, ack);
            // The packet size the client asks for in its login is ignored, and 4096 is always
            // reported. SQL Server normally uses the size the client requests.
            w.EnvChange(4, PacketSize.ToString(), PacketSize.ToString());
            w.Done(0, 0, 0);
        }

        void Batch(byte[] m, TdsWriter w)
        {
            int start = SkipHeaders(m);
            string sql = Encoding.Unicode.GetString(m, start, (m.Length - start) & ~1);
            Run(sql, new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase), w);
        }

        void Run(string sql, Dictionary<string, object> parameters, TdsWriter w)
        {
            if (engine == null)
            {
                w.Error(18456, 14, "Login failed.");
                w.Done(0x02, 0, 0);
                return;
            }
            engine.Run(sql, parameters, w);
        }

        static int SkipHeaders(byte[] m)
        {
            if (m.Length < 4) return 0;
            int total = BitConverter.ToInt32(m, 0);
            return total >= 4 && total <= m.Length ? total : 0;
        }

        void Rpc(byte[] m, TdsWriter w)
        {
            var r = new TdsReader(m, SkipHeaders(m));
            bool any = false;
            while (r.Position < m.Length)
            {
                int nameLength = r.U16();
                string proc = nameLength == 0xFFFF ? "#" + r.U16() : r.Unicode(nameLength);
                r.U16();
                string sql = null;
                var parameters = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                int index = 0;
                while (r.Position < m.Length && m[r.Position] != 0x80 && m[r.Position] != 0xFF && m[r.Position] != 0xFE)
                {
                    string name = r.Unicode(r.U8());
                    r.U8();
                    object value = r.Value();
                    if (index == 0) sql = value as string;
                    else if (index > 1 && name.Length > 0) parameters[name.StartsWith("@") ? name : "@" + name] = value;
                    index++;
                }
                if (r.Position < m.Length) r.U8();
                // Only sp_executesql runs here, by name or as procedure id 10. Any other
                // procedure, including system ones such as sp_prepare and sp_execute, gets error
                // 2812, where SQL Server would run it.
                if (proc == "#10" || proc.EndsWith("sp_executesql", StringComparison.OrdinalIgnoreCase))
                {
                    Run(sql ?? "", parameters, w);
                }
                else
                {
                    w.Error(2812, 16, "Could not find stored procedure '" + proc + "'.");
                    w.Done(0x02, 0, 0);
                }
                any = true;
            }
            if (!any) w.Done(0, 0, 0);
        }

        void TransactionRequest(byte[] m, TdsWriter w)
        {
            var r = new TdsReader(m, SkipHeaders(m));
            int request = r.U16();
            try
            {
                if (engine == null) throw new InvalidOperationException("Login failed.");
                // Only begin (5), commit (7) and rollback (8) have an effect. Any other request,
                // such as a savepoint, gets a plain DONE and changes nothing. The isolation level
                // sent with a begin and the name sent with a rollback are not applied, unlike in
                // SQL Server.
                if (request == 5)
                {
                    engine.BeginTransaction();
                    transaction = BitConverter.GetBytes(++transactionCounter);
                    w.EnvChange(8, transaction, null);
                }
                else if (request == 7 || request == 8)
                {
                    engine.EndTransaction(request == 7);
                    w.EnvChange(request == 7 ? (byte)9 : (byte)10, null, transaction ?? new byte[8]);
                    transaction = null;
                    r.Unicode(r.U8());
                    if (r.Position < m.Length && (r.U8() & 0x01) != 0)
                    {
                        engine.BeginTransaction();
                        transaction = BitConverter.GetBytes(++transactionCounter);
                        w.EnvChange(8, transaction, null);
                    }
                }
                w.Done(0, 0, 0);
            }
            catch (Exception e)
            {
                w.Error(3902, 16, e.Message);
                w.Done(0x02, 0, 0);
            }
        }
    }

    /// <summary>Reads the values of a TDS message.</summary>
    sealed class TdsReader
    {
        readonly byte[] b;
        public int Position;

        public TdsReader(byte[] buffer, int position)
        {
            b = buffer;
            Position = position;
        }

        public byte U8() => b[Position++];
        public int U16() { int v = b[Position] | (b[Position + 1] << 8); Position += 2; return v; }
        public int I32() { int v = BitConverter.ToInt32(b, Position); Position += 4; return v; }
        public long I64() { long v = BitConverter.ToInt64(b, Position); Position += 8; return v; }
        public string Unicode(int chars) { string s = Encoding.Unicode.GetString(b, Position, chars * 2); Position += chars * 2; return s; }

        public byte[] Bytes(int n)
        {
            var v = new byte[n];
            Buffer.BlockCopy(b, Position, v, 0, n);
            Position += n;
            return v;
        }

        byte[] Plp()
        {
            if ((ulong)I64() == ulong.MaxValue) return null;
            var data = new MemoryStream();
            while (true)
            {
                int chunk = I32();
                if (chunk == 0) return data.ToArray();
                data.Write(b, Position, chunk);
                Position += chunk;
            }
        }

        byte[] Short(bool plp)
        {
            if (plp) return Plp();
            int n = U16();
            return n == 0xFFFF ? null : Bytes(n);
        }

        /// <summary>TYPE_INFO followed by the value of one RPC parameter, as a .NET value or DBNull.</summary>
        public object Value()
        {
            byte type = U8();
            switch (type)
            {
                case 0x1F: return DBNull.Value;
                case 0x30: return (long)U8();
                case 0x32: return U8() != 0;
                case 0x34: return (long)(short)U16();
                case 0x38: return (long)I32();
                case 0x7F: return I64();
                case 0x3B: { float f = BitConverter.ToSingle(b, Position); Position += 4; return (double)f; }
                case 0x3E: return BitConverter.Int64BitsToDouble(I64());
                case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24:
                    {
                        U8();
                        int n = U8();
                        return n == 0 ? DBNull.Value : Fixed(type, Bytes(n));
                    }
                case 0x6A: case 0x6C:
                    {
                        U8();
                        U8();
                        byte scale = U8();
                        int n = U8();
                        if (n == 0) return DBNull.Value;
                        bool positive = U8() == 1;
                        var magnitude = new BigInteger(Bytes(n - 1), isUnsigned: true);
                        decimal d = (decimal)magnitude / (decimal)BigInteger.Pow(10, scale);
                        return positive ? d : -d;
                    }
                case 0xE7: case 0xEF: case 0xA7: case 0xAF:
                    {
                        int max = U16();
                        Bytes(5);
                        byte[] data = Short(max == 0xFFFF);
                        if (data == null) return DBNull.Value;
                        return type == 0xE7 || type == 0xEF ? Encoding.Unicode.GetString(data) : Encoding.Latin1.GetString(data);
                    }
                case 0xA5: case 0xAD:
                    {
                        int max = U16();
                        return (object)Short(max == 0xFFFF) ?? DBNull.Value;
                    }
                case 0x63: case 0x23: case 0x22:
                    {
                        I32();
                        if (type != 0x22) Bytes(5);
                        int n = I32();
                        if (n == -1) return DBNull.Value;
                        byte[] data = Bytes(n);
                        return type == 0x63 ? Encoding.Unicode.GetString(data) : type == 0x23 ? Encoding.Latin1.GetString(data) : data;
                    }
                case 0x28: case 0x29: case 0x2A: case 0x2B:
                    {
                        int scale = type == 0x28 ? 0 : U8();
                        int n = U8();
                        if (n == 0) return DBNull.Value;
                        byte[] data = Bytes(n);
                        int timeLength = type == 0x28 ? 0 : scale <= 2 ? 3 : scale <= 4 ? 4 : 5;
                        long time = 0;
                        for (int i = timeLength - 1; i >= 0; i--) time = (time << 8) | data[i];
                        var timeOfDay = TimeSpan.FromTicks(time * (long)Math.Pow(10, 7 - scale));
                        if (type == 0x29) return timeOfDay.ToString();
                        int days = data[timeLength] | (data[timeLength + 1] << 8) | (data[timeLength + 2] << 16);
                        return new DateTime(1, 1, 1).AddDays(days).Add(timeOfDay);
                    }
                default:
                    throw new NotSupportedException("Parameter type 0x" + type.ToString("X2") + " is not supported.");
            }
        }

        static object Fixed(byte type, byte[] v)
        {
            switch (type)
            {
                case 0x26: return v.Length == 1 ? v[0] : v.Length == 2 ? BitConverter.ToInt16(v, 0) : v.Length == 4 ? BitConverter.ToInt32(v, 0) : BitConverter.ToInt64(v, 0);
                case 0x68: return v[0] != 0;
                case 0x6D: return v.Length == 4 ? BitConverter.ToSingle(v, 0) : BitConverter.ToDouble(v, 0);
                case 0x6E:
                    if (v.Length == 4) return BitConverter.ToInt32(v, 0) / 10000m;
                    return (((long)BitConverter.ToInt32(v, 0) << 32) | BitConverter.ToUInt32(v, 4)) / 10000m;
                case 0x6F:
                    if (v.Length == 4) return new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(v, 0)).AddMinutes(BitConverter.ToUInt16(v, 2));
                    return new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(v, 0)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(v, 4) * 10 / 3.0));
                default: return new Guid(v);
            }
        }
    }

    /// <summary>Bytes in TDS order (little-endian) for a token that needs its length first.</summary>
    class TdsBuffer
    {
        public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        readonly MemoryStream data = new MemoryStream();

        public virtual void Bytes(byte[] b, int offset, int count) => data.Write(b, offset, count);
        public void Bytes(byte[] b) => Bytes(b, 0, b.Length);
        public virtual void Byte(byte v) => data.WriteByte(v);
        public void U16(int v) => Bytes(new[] { (byte)v, (byte)(v >> 8) });
        public void I32(int v) => Bytes(BitConverter.GetBytes(v));
        public void I64(long v) => Bytes(BitConverter.GetBytes(v));
        public void Unicode(string s) => Bytes(Encoding.Unicode.GetBytes(s));
        public void BVarChar(string s) { Byte((byte)s.Length); Unicode(s); }
        public void UsVarChar(string s) { U16(s.Length); Unicode(s); }
        public byte[] ToArray() => data.ToArray();

        public void ResultSet(List<Column> columns, List<object[]> rows)
        {
            Byte(0x81);
            U16(columns.Count);
            foreach (var c in columns)
            {
                I32(0);
                U16(0x0009);
                Byte(c.Type);
                switch (c.Type)
                {
                    case Column.NVarChar: U16(c.Plp ? 0xFFFF : 8000); Bytes(Collation); break;
                    case Column.VarBinary: U16(c.Plp ? 0xFFFF : 8000); break;
                    case Column.Decimal: Byte(17); Byte(38); Byte(c.Scale); break;
                    default: Byte((byte)c.Size); break;
                }
                BVarChar(c.Name.Length > 128 ? c.Name.Substring(0, 128) : c.Name);
            }
            foreach (var row in rows)
            {
                Byte(0xD1);
                for (int i = 0; i < columns.Count; i++) Value(columns[i], row[i]);
            }
        }

        void Value(Column c, object v)
        {
            bool isNull = v == null || v is DBNull;
            switch (c.Type)
            {
                case Column.NVarChar:
                case Column.VarBinary:
                    {
                        byte[] data = isNull ? null : v as byte[] ?? Encoding.Unicode.GetBytes((string)v);
                        if (c.Plp)
                        {
                            if (data == null) { I64(-1); return; }
                            I64(data.Length);
                            if (data.Length > 0) { I32(data.Length); Bytes(data); }
                            I32(0);
                        }
                        else if (data == null) U16(0xFFFF);
                        else { U16(data.Length); Bytes(data); }
                        return;
                    }
            }
            if (isNull) { Byte(0); return; }
            switch (c.Type)
            {
                case Column.Int:
                    {
                        long n = (long)v;
                        Byte((byte)c.Size);
                        if (c.Size == 1) Byte((byte)n);
                        else if (c.Size == 2) U16((int)n);
                        else if (c.Size == 4) I32((int)n);
                        else I64(n);
                        break;
                    }
                case Column.Bit: Byte(1); Byte((bool)v ? (byte)1 : (byte)0); break;
                case Column.Float: Byte(8); I64(BitConverter.DoubleToInt64Bits((double)v)); break;
                case Column.Money:
                    {
                        long money = (long)Math.Round((decimal)v * 10000m);
                        Byte(8);
                        I32((int)(money >> 32));
                        I32((int)money);
                        break;
                    }
                case Column.Decimal:
                    {
                        decimal d = Math.Round((decimal)v, c.Scale);
                        int[] bits = decimal.GetBits(d);
                        int scale = (bits[3] >> 16) & 0xFF;
                        var magnitude = new BigInteger((uint)bits[0]) | (new BigInteger((uint)bits[1]) << 32) | (new BigInteger((uint)bits[2]) << 64);
                        magnitude *= BigInteger.Pow(10, c.Scale - scale);
                        var m = magnitude.ToByteArray(isUnsigned: true);
                        Byte(17);
                        Byte(d < 0 ? (byte)0 : (byte)1);
                        var sixteen = new byte[16];
                        Buffer.BlockCopy(m, 0, sixteen, 0, Math.Min(16, m.Length));
                        Bytes(sixteen);
                        break;
                    }
                case Column.DateTime:
                    {
                        var t = (DateTime)v;
                        if (t < new DateTime(1753, 1, 1)) t = new DateTime(1753, 1, 1);
                        int days = (int)(t.Date - new DateTime(1900, 1, 1)).TotalDays;
                        long ticks = (long)Math.Round(t.TimeOfDay.TotalMilliseconds * 0.3);
                        if (ticks >= 25920000) { days++; ticks = 0; }
                        Byte(8);
                        I32(days);
                        I32((int)(uint)ticks);
                        break;
                    }
            }
        }
    }

    /// <summary>A reply: tokens written into packets of the negotiated size.</summary>
    sealed class TdsWriter : TdsBuffer
    {
        readonly Stream stream;
        readonly byte[] packet;
        readonly int spid;
        int length = 8;
        byte packetId = 1;

        public TdsWriter(Stream stream, int size, int spid)
        {
            this.stream = stream;
            this.spid = spid;
            packet = new byte[size];
        }

        public override void Bytes(byte[] b, int offset, int count)
        {
            while (count > 0)
            {
                if (length == packet.Length) Send(false);
                int n = Math.Min(count, packet.Length - length);
                Buffer.BlockCopy(b, offset, packet, length, n);
                length += n;
                offset += n;
                count -= n;
            }
        }

        void Send(bool last)
        {
            packet[0] = 0x04;
            packet[1] = (byte)(last ? 1 : 0);
            packet[2] = (byte)(length >> 8);
            packet[3] = (byte)length;
            packet[4] = (byte)(spid >> 8);
            packet[5] = (byte)spid;
            packet[6] = packetId++;
            packet[7] = 0;
            stream.Write(packet, 0, length);
            length = 8;
        }

        public override void Byte(byte v)
        {
            if (length == packet.Length) Send(false);
            packet[length++] = v;
        }

        /// <summary>Drops what is written so far, unless a packet of it has gone out already.</summary>
        public bool Reset()
        {
            if (packetId != 1) return false;
            length = 8;
            return true;
        }

        public void Finish()
        {
            Send(true);
            stream.Flush();
        }

        public void Token(byte token, TdsBuffer body)
        {
            byte[] b = body.ToArray();
            Byte(token);
            U16(b.Length);
            Bytes(b);
        }

        public void EnvChange(byte type, string newValue, string oldValue)
        {
            var b = new TdsBuffer();
            b.Byte(type);
            b.BVarChar(newValue);
            b.BVarChar(oldValue);
            Token(0xE3, b);
        }

        public void EnvChange(byte type, byte[] newValue, byte[] oldValue)
        {
            var b = new TdsBuffer();
            b.Byte(type);
            b.Byte((byte)(newValue?.Length ?? 0));
            if (newValue != null) b.Bytes(newValue);
            b.Byte((byte)(oldValue?.Length ?? 0));
            if (oldValue != null) b.Bytes(oldValue);
            Token(0xE3, b);
        }

        public void Message(byte token, int number, byte severity, string text)
        {
            if (text.Length > 4000) text = text.Substring(0, 4000);
            var b = new TdsBuffer();
            b.I32(number);
            b.Byte(1);
            b.Byte(severity);
            b.UsVarChar(text);
            b.BVarChar("SqlServer");
            b.BVarChar("");
            b.I32(1);
            Token(token, b);
        }

        public void Error(int number, byte severity, string text) => Message(0xAA, number, severity, text);

        public void Done(int status, int command, long count)
        {
            Byte(0xFD);
            U16(status);
            U16(command);
            I64(count);
        }
    }

    /// <summary>The type a result column is sent as.</summary>
    sealed class Column
    {
        public const byte Int = 0x26, Bit = 0x68, Float = 0x6D, Money = 0x6E, DateTime = 0x6F, Decimal = 0x6A, NVarChar = 0xE7, VarBinary = 0xA5;
        public string Name;
        public byte Type;
        public int Size;
        public byte Scale;
        public bool Plp;
    }
}
