// SQL Server stand-in: one client connection in TDS 7.4, the wire protocol of SQL Server.
// PRELOGIN (encryption not supported), LOGIN7 with a SQL login (see Logins) or Integrated Security
// (an NTLM exchange, raw or in SPNEGO, that is answered and accepted), SQL batches, and RPC calls of
// sp_executesql with typed parameters. Answers are ENVCHANGE, LOGINACK, COLMETADATA, ROW, DONE and
// ERROR tokens.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    class Session
    {
        const int PacketSize = 4096;
        static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        readonly TcpClient client;
        readonly NetworkStream net;
        Database db;
        string loginDb = "master", user = "";
        byte packetId;

        public Session(TcpClient client)
        {
            this.client = client;
            net = client.GetStream();
        }

        public void Run()
        {
            try { while (Serve()) { } }
            catch (IOException) { }
            catch (SocketException) { }
            finally { db?.Dispose(); client.Close(); }
        }

        byte[] ReadExact(int n)
        {
            var b = new byte[n];
            for (int got = 0; got < n;)
            {
                int k = net.Read(b, got, n - got);
                if (k == 0) throw new IOException("closed");
                got += k;
            }
            return b;
        }

        /// <summary>Reads one message (all its packets) and answers it; false ends the connection.</summary>
        bool Serve()
        {
            var data = new MemoryStream();
            byte type, status, first;
            var h = ReadExact(8);
            type = h[0];
            first = status = h[1];
            while (true)
            {
                data.Write(ReadExact(((h[2] << 8) | h[3]) - 8));
                if ((status & 1) != 0) break;
                h = ReadExact(8);
                status = h[1];
            }
            var d = data.ToArray();
            // A reset-connection flag here only switches back to the login database. SQL Server
            // also resets the rest of the session state.
            if ((first & 0x18) != 0 && db != null && db.Name != loginDb) db.Use(loginDb);
            switch (type)
            {
                case 0x12: Prelogin(); return true;
                case 0x10: return Login(d);
                // The client's SSPI answer is not checked, and the login always goes ahead. SQL
                // Server validates the NTLM response and refuses a bad one.
                case 0x11: return LoginDone();
                case 0x01: Batch(Encoding.Unicode.GetString(d, BitConverter.ToInt32(d, 0), d.Length - BitConverter.ToInt32(d, 0)), new Dictionary<string, object>(), false); return true;
                case 0x03: Rpc(d); return true;
                case 0x06: Send(new Tokens().Done(0xFD, 0x20, 0, 0)); return true;
                default: return false;
            }
        }

        void Send(Tokens t) => Send(t.ToArray());

        void Send(byte[] payload)
        {
            for (int at = 0; at < payload.Length || at == 0;)
            {
                int n = Math.Min(PacketSize - 8, payload.Length - at);
                bool last = at + n >= payload.Length;
                // The SPID in every header is fixed at 0x34. SQL Server sends the session's own
                // SPID.
                net.Write(new byte[] { 4, (byte)(last ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0x34, ++packetId, 0 });
                net.Write(payload, at, n);
                at += n;
                if (last) break;
            }
        }

        void Prelogin()
        {
            // VERSION 15.0.2000, ENCRYPTION not supported, INSTOPT matched, THREADID, MARS off.
            var options = new[] { new byte[] { 0x0F, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
            var msg = new List<byte>();
            int offset = options.Length * 5 + 1, body = 0;
            for (int i = 0; i < options.Length; i++)
            {
                msg.AddRange(new[] { (byte)i, (byte)((offset + body) >> 8), (byte)(offset + body), (byte)0, (byte)options[i].Length });
                body += options[i].Length;
            }
            msg.Add(0xFF);
            foreach (var o in options) msg.AddRange(o);
            Send(msg.ToArray());
        }

        bool Login(byte[] d)
        {
            string Text(int at) => Encoding.Unicode.GetString(d, BitConverter.ToUInt16(d, at), 2 * BitConverter.ToUInt16(d, at + 2));
            user = Text(40);
            loginDb = Text(68) == "" ? "master" : Text(68);
            if ((d[25] & 0x80) == 0)
            {
                // The password travels with each byte's halves swapped and XORed with 0xA5.
                var password = d.Skip(BitConverter.ToUInt16(d, 44)).Take(2 * BitConverter.ToUInt16(d, 46)).Select(b => (byte)((b ^ 0xA5) << 4 | (b ^ 0xA5) >> 4)).ToArray();
                if (Logins.Check(user, Encoding.Unicode.GetString(password))) return LoginDone();
                var t = new Tokens();
                t.Error(18456, $"Login failed for user '{user}'.", 14);
                Send(t.Done(0xFD, 2, 0, 0));
                return false;
            }
            int ib = BitConverter.ToUInt16(d, 78), cb = BitConverter.ToUInt16(d, 80);
            if (cb == 0xFFFF) cb = BitConverter.ToInt32(d, 90);
            var challenge = Challenge(d.Skip(ib).Take(cb).ToArray());
            Send(new Tokens().Byte(0xED).U16(challenge.Length).Bytes(challenge));
            return true;
        }

        /// <summary>The NTLM CHALLENGE for the client's NEGOTIATE, in SPNEGO when the client used it.</summary>
        static byte[] Challenge(byte[] negotiate)
        {
            int at = IndexOf(negotiate, Encoding.ASCII.GetBytes("NTLMSSP\0"));
            uint flags = (at >= 0 ? BitConverter.ToUInt32(negotiate, at + 12) : 0xE2088235u) & 0xE2088235u | 0x00820000u;
            var host = Environment.MachineName.ToUpperInvariant();
            var name = Encoding.Unicode.GetBytes(host);
            var info = new Tokens();
            foreach (var (id, value) in new[] { (2, host), (1, host), (4, host.ToLowerInvariant()), (3, host.ToLowerInvariant()) })
                info.U16(id).U16(2 * value.Length).Bytes(Encoding.Unicode.GetBytes(value));
            info.U16(7).U16(8).Bytes(BitConverter.GetBytes(DateTime.UtcNow.ToFileTimeUtc())).U16(0).U16(0);
            var infoBytes = info.ToArray();
            var m = new Tokens().Bytes(Encoding.ASCII.GetBytes("NTLMSSP\0")).U32(2)
                .U16(name.Length).U16(name.Length).U32(56).U32(flags).Bytes(RandomNumberGenerator.GetBytes(8)).Bytes(new byte[8])
                .U16(infoBytes.Length).U16(infoBytes.Length).U32(56 + name.Length)
                .Bytes(new byte[] { 10, 0, 0x61, 0x4A, 0, 0, 0, 0x0F }).Bytes(name).Bytes(infoBytes).ToArray();
            if (negotiate.Length == 0 || negotiate[0] != 0x60) return m;
            // SPNEGO negTokenResp: accept-incomplete, the NTLM mechanism, and the challenge.
            var ntlmOid = new byte[] { 0x06, 0x0A, 0x2B, 0x06, 0x01, 0x04, 0x01, 0x82, 0x37, 0x02, 0x02, 0x0A };
            var body = new byte[] { 0xA0, 0x03, 0x0A, 0x01, 0x01 }.Concat(Der(0xA1, ntlmOid)).Concat(Der(0xA2, Der(0x04, m))).ToArray();
            return Der(0xA1, Der(0x30, body));
        }

        static byte[] Der(byte tag, byte[] content)
        {
            int n = content.Length;
            var len = n < 0x80 ? new[] { (byte)n } : n < 0x100 ? new[] { (byte)0x81, (byte)n } : new[] { (byte)0x82, (byte)(n >> 8), (byte)n };
            return new[] { tag }.Concat(len).Concat(content).ToArray();
        }

        static int IndexOf(byte[] data, byte[] what)
        {
            for (int i = 0; i + what.Length <= data.Length; i++)
                if (data.AsSpan(i, what.Length).SequenceEqual(what)) return i;
            return -1;
        }

        bool LoginDone()
        {
            var t = new Tokens();
            try { db = new Database(Program.DataFolder, loginDb); }
            catch (SqlError)
            {
                t.Error(4060, $"Cannot open database \"{loginDb}\" requested by the login. The login failed.", 11);
                t.Error(18456, $"Login failed for user '{user}'.", 14);
                Send(t.Done(0xFD, 2, 0, 0));
                return false;
            }
            t.EnvChange(1, db.Name, "master");
            t.Byte(0xE3).U16(8).Byte(7).Byte(5).Bytes(Collation).Byte(0);
            // The packet size is always 4096, whatever size LOGIN7 asked for. SQL Server takes the
            // client's requested size within its limits.
            t.EnvChange(4, PacketSize.ToString(), PacketSize.ToString());
            const string server = "Microsoft SQL Server";
            t.Byte(0xAD).U16(10 + 2 * server.Length).Byte(1).Bytes(new byte[] { 0x74, 0, 0, 4 }).BVarChar(server).Bytes(new byte[] { 15, 0, 0x07, 0xD0 });
            Send(t.Done(0xFD, 0, 0, 0));
            return true;
        }

        /// <summary>An RPC: only sp_executesql (statement, declarations, then the parameters).</summary>
        void Rpc(byte[] d)
        {
            int p = BitConverter.ToInt32(d, 0);
            int nameLength = BitConverter.ToUInt16(d, p);
            p += 2;
            string proc;
            // Of the well-known procedure IDs, only 10 (sp_executesql) is named. Any other ID
            // becomes "#n" and fails as an unknown procedure, while SQL Server runs the other
            // system procedures by ID.
            if (nameLength == 0xFFFF) { proc = BitConverter.ToUInt16(d, p) == 10 ? "sp_executesql" : "#" + BitConverter.ToUInt16(d, p); p += 2; }
            else { proc = Encoding.Unicode.GetString(d, p, 2 * nameLength); p += 2 * nameLength; }
            p += 2;
            var values = new List<(string Name, object Value)>();
            try
            {
                while (p < d.Length)
                {
                    var name = Encoding.Unicode.GetString(d, p + 1, 2 * d[p]);
                    p += 1 + 2 * d[p] + 1;
                    values.Add((name.ToLowerInvariant(), Value(d, ref p)));
                }
                if (!proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
                    throw new SqlError(2812, $"Could not find stored procedure '{proc}'.");
                var pars = values.Skip(2).ToDictionary(v => v.Name, v => v.Value);
                var declared = values.Count > 1 ? values[1].Value as string ?? "" : "";
                foreach (Match m in Regex.Matches(declared, @"@\w+"))
                    if (!pars.ContainsKey(m.Value.ToLowerInvariant()))
                        throw new SqlError(8178, $"The parameterized query '({declared})' expects the parameter '{m.Value}', which was not supplied.");
                Batch(values.Count > 0 ? values[0].Value as string ?? "" : "", pars, true);
            }
            catch (Exception e) when (e is SqlError || e is InvalidOperationException || e is ArgumentException)
            {
                var t = new Tokens();
                t.Error((e as SqlError)?.Number ?? 50000, e.Message, 16);
                Send(t.Done(0xFF, 2, 0, 0).Byte(0x79).U32(0).Done(0xFE, 2, 0, 0));
            }
        }

        /// <summary>One parameter value: TYPE_INFO, then the value, read into what SQLite stores.</summary>
        static object Value(byte[] d, ref int p)
        {
            byte type = d[p++];
            switch (type)
            {
                case 0x26: case 0x68: case 0x6D: case 0x6F:
                    int n = d[p + 1];
                    p += 2 + n;
                    if (n == 0) return DBNull.Value;
                    var v = d.AsSpan(p - n, n);
                    if (type == 0x68) return v[0] != 0 ? 1L : 0L;
                    if (type == 0x6D) return n == 4 ? BitConverter.ToSingle(v) : BitConverter.ToDouble(v);
                    if (type == 0x6F)
                        return Database.Convert(SqlType.DateTime, new DateTime(1900, 1, 1)
                            .AddDays(n == 4 ? BitConverter.ToUInt16(v) : BitConverter.ToInt32(v))
                            .AddMilliseconds(n == 4 ? 60000.0 * BitConverter.ToUInt16(v.Slice(2)) : BitConverter.ToUInt32(v.Slice(4)) / 0.3));
                    return n == 1 ? v[0] : n == 2 ? BitConverter.ToInt16(v) : n == 4 ? BitConverter.ToInt32(v) : BitConverter.ToInt64(v);
                case 0xE7: case 0xEF: case 0xA7: case 0xAF:
                    int max = BitConverter.ToUInt16(d, p);
                    p += 7;
                    var bytes = new MemoryStream();
                    if (max == 0xFFFF)
                    {
                        if (BitConverter.ToUInt64(d, p) == ulong.MaxValue) { p += 8; return DBNull.Value; }
                        for (p += 8; BitConverter.ToUInt32(d, p) > 0; p += 4 + BitConverter.ToInt32(d, p))
                            bytes.Write(d, p + 4, BitConverter.ToInt32(d, p));
                        p += 4;
                    }
                    else
                    {
                        int len = BitConverter.ToUInt16(d, p);
                        p += 2;
                        if (len == 0xFFFF) return DBNull.Value;
                        bytes.Write(d, p, len);
                        p += len;
                    }
                    return type >= 0xE7 ? Encoding.Unicode.GetString(bytes.ToArray()) : Encoding.Latin1.GetString(bytes.ToArray());
                default:
                    throw new SqlError(8009, $"The incoming tabular data stream (TDS) remote procedure call (RPC) protocol stream is incorrect. Data type 0x{type:X2} is unknown.");
            }
        }

        /// <summary>Runs each statement of a batch in turn; an error ends its statement only.</summary>
        void Batch(string text, Dictionary<string, object> pars, bool rpc)
        {
            var t = new Tokens();
            byte done = (byte)(rpc ? 0xFF : 0xFD);
            foreach (var statement in Database.Split(text))
            {
                try
                {
                    var old = db.Name;
                    var r = db.Execute(statement, pars);
                    if (r.NewDatabase != null) t.EnvChange(1, r.NewDatabase, old);
                    if (r.Columns != null)
                    {
                        t.ColMetadata(r);
                        t.Done(done, 0x11, 0xC1, r.Rows.Count);
                    }
                    else t.Done(done, r.Count >= 0 ? 0x11 : 0x01, 0, Math.Max(r.Count, 0));
                }
                catch (Exception e) when (e is SqlError || e is InvalidOperationException || e is ArgumentException)
                {
                    t.Error((e as SqlError)?.Number ?? 50000, e.Message, 16);
                    t.Done(done, 0x03, 0, 0);
                }
            }
            if (rpc) t.Byte(0x79).U32(0).Done(0xFE, 0, 0, 0);
            else t.Done(0xFD, 0, 0, 0);
            Send(t);
        }
    }

    /// <summary>Builds a token stream, little-endian.</summary>
    class Tokens
    {
        readonly MemoryStream s = new MemoryStream();

        public byte[] ToArray() => s.ToArray();
        public Tokens Byte(int b) { s.WriteByte((byte)b); return this; }
        public Tokens Bytes(byte[] b) { s.Write(b); return this; }
        public Tokens U16(int v) => Bytes(BitConverter.GetBytes((ushort)v));
        public Tokens U32(long v) => Bytes(BitConverter.GetBytes((uint)v));
        public Tokens BVarChar(string v) => Byte(v.Length).Bytes(Encoding.Unicode.GetBytes(v));

        public Tokens Done(int token, int status, int command, long count) =>
            Byte(token).U16(status).U16(command).Bytes(BitConverter.GetBytes(count));

        public Tokens EnvChange(int type, string now, string old) =>
            Byte(0xE3).U16(3 + 2 * (now.Length + old.Length)).Byte(type).BVarChar(now).BVarChar(old);

        public Tokens Error(int number, string message, int severity)
        {
            var server = Environment.MachineName;
            return Byte(0xAA).U16(4 + 1 + 1 + 2 + 2 * message.Length + 1 + 2 * server.Length + 1 + 4)
                .U32(number).Byte(1).Byte(severity).U16(message.Length).Bytes(Encoding.Unicode.GetBytes(message))
                .BVarChar(server).Byte(0).U32(1);
        }

        /// <summary>COLMETADATA, then a ROW for each row.</summary>
        public void ColMetadata(Result r)
        {
            var cols = r.Columns;
            var big = cols.Select((c, i) => c.Type == SqlType.NVarChar && r.Rows.Any(row => row[i] is string v && v.Length > 4000)).ToArray();
            Byte(0x81).U16(cols.Count);
            for (int i = 0; i < cols.Count; i++)
            {
                U32(0).U16(1);
                switch (cols[i].Type)
                {
                    case SqlType.Int: Byte(0x26).Byte(4); break;
                    case SqlType.BigInt: Byte(0x26).Byte(8); break;
                    case SqlType.Bit: Byte(0x68).Byte(1); break;
                    case SqlType.Float: Byte(0x6D).Byte(8); break;
                    case SqlType.DateTime: Byte(0x6F).Byte(8); break;
                    default: Byte(0xE7).U16(big[i] ? 0xFFFF : 8000).Bytes(new byte[] { 0x09, 0x04, 0xD0, 0x00, 0x34 }); break;
                }
                BVarChar(cols[i].Name);
            }
            foreach (var row in r.Rows)
            {
                Byte(0xD1);
                for (int i = 0; i < cols.Count; i++)
                {
                    var v = row[i];
                    bool none = v is DBNull;
                    switch (cols[i].Type)
                    {
                        case SqlType.Int: if (none) Byte(0); else Byte(4).U32((long)v); break;
                        case SqlType.BigInt: if (none) Byte(0); else Byte(8).Bytes(BitConverter.GetBytes((long)v)); break;
                        case SqlType.Bit: if (none) Byte(0); else Byte(1).Byte((bool)v ? 1 : 0); break;
                        case SqlType.Float: if (none) Byte(0); else Byte(8).Bytes(BitConverter.GetBytes((double)v)); break;
                        case SqlType.DateTime:
                            if (none) { Byte(0); break; }
                            var t = (DateTime)v;
                            var ticks = (long)Math.Round(t.TimeOfDay.TotalMilliseconds * 0.3);
                            Byte(8).U32((t.Date - new DateTime(1900, 1, 1)).Days + ticks / 25920000).U32(ticks % 25920000);
                            break;
                        default:
                            var text = none ? null : Encoding.Unicode.GetBytes((string)v);
                            if (!big[i]) { if (none) U16(0xFFFF); else U16(text.Length).Bytes(text); }
                            else if (none) Bytes(BitConverter.GetBytes(ulong.MaxValue));
                            else Bytes(BitConverter.GetBytes((ulong)text.Length)).U32(text.Length).Bytes(text).U32(0);
                            break;
                    }
                }
            }
        }
    }

    /// <summary>SQL logins, kept in the data folder: a login is made at its first sign-in with the
    /// password given then, and a later sign-in with another password is refused.</summary>
    static class Logins
    {
        public static bool Check(string user, string password)
        {
            lock (typeof(Logins))
            {
                string file = Path.Combine(Program.DataFolder, "logins");
                foreach (var line in File.Exists(file) ? File.ReadAllLines(file) : new string[0])
                    if (string.Equals(line.Substring(0, line.IndexOf('\t')), user, StringComparison.OrdinalIgnoreCase))
                        return line.Substring(line.IndexOf('\t') + 1) == password;
                File.AppendAllText(file, user + "\t" + password + "\n");
                return true;
            }
        }
    }
}
