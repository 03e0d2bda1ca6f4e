// Stand-in for SQL Server over PostgreSQL: one TDS connection, with its own PostgreSQL connection to the database
// named at login. Handles PRELOGIN (no encryption), LOGIN7, SQL batches, RPC (procedures, sp_executesql),
// transaction-manager requests and ATTENTION; results go back as COLMETADATA/ROW/DONE, output parameters as RETURNVALUE,
// errors as ERROR tokens.

using System.Data;
using System.Globalization;
using System.Net.Sockets;
using System.Text;
using Npgsql;
using NpgsqlTypes;

namespace SqlServerStandIn;

class Session
{
    const byte SqlBatch = 1, Rpc = 3, Attention = 6, TransactionManager = 14, Login7 = 16, PreLogin = 18;
    const int CmdSelect = 0xC1, CmdDml = 0xC3;

    readonly TcpClient _client;
    readonly NetworkStream _net;
    readonly string _pg;
    readonly ushort _spid;
    int _packetSize = 4096;
    NpgsqlConnection _db;
    string _dbConnectionString, _database;
    NpgsqlTransaction _tx;
    readonly Dictionary<string, ProcInfo> _procs = new();
    readonly Dictionary<(uint, short), bool> _tinyint = new();

    // What pg_proc says of a function: whether it returns one scalar, nothing (void), and its result columns' type names.
    record ProcInfo(bool Scalar, bool Void, string[] Types);
    object[] _lastRow; // the last one-row result of a procedure call, for its output parameters
    List<Column> _lastCols;


    public Session(TcpClient client, string pg, ushort spid)
    {
        _client = client;
        _net = client.GetStream();
        _pg = pg;
        _spid = spid;
    }

    public void Run()
    {
        try
        {
            while (Read() is { } msg)
            {
                var w = new TdsWriter();
                bool open;
                try { open = Handle(msg.Type, msg.Status, msg.Data, w); }
                catch (NotSupportedException e)
                {
                    open = true;
                    w = new TdsWriter();
                    w.Error(50000, 16, e.Message);
                    w.DoneToken(TdsWriter.Done, TdsWriter.DoneError, 0, 0);
                }
                Send(w);
                if (!open) return;
            }
        }
        catch (Exception e) when (e is IOException or SocketException or ObjectDisposedException) { }
        catch (Exception e) { Console.Error.WriteLine($"spid {_spid}: {e}"); }
        finally
        {
            _db?.Dispose();
            _client.Dispose();
        }
    }

    // Answers one request message into w; false when the connection is to be closed after the answer.
    bool Handle(byte type, byte status, byte[] data, TdsWriter w)
    {
        switch (type)
        {
            case PreLogin: PreLoginReply(w); return true;
            case Login7: return Login(data, w);
            case SqlBatch: case Rpc: case TransactionManager:
                if ((status & 0x08) != 0) w.EnvBinary(18, [], []); // connection reset by the pool: acknowledged
                var r = new TdsReader(data);
                r.SkipAllHeaders();
                if (type == SqlBatch) Batch(r.Chars((data.Length - r.Pos) / 2), w);
                else if (type == Rpc) Rpcs(r, w);
                else Transaction(r, w);
                return true;
            case Attention: w.DoneToken(TdsWriter.Done, TdsWriter.DoneAttn, 0, 0); return true;
            default: Console.Error.WriteLine($"spid {_spid}: packet type {type} not handled"); return false;
        }
    }

    (byte Type, byte Status, byte[] Data)? Read()
    {
        var data = new MemoryStream();
        var header = new byte[8];
        byte type = 0, status = 0;
        for (var first = true; ; first = false)
        {
            if (!Fill(header)) return null;
            var body = new byte[(header[2] << 8 | header[3]) - 8];
            if (!Fill(body)) return null;
            if (first) { type = header[0]; status = header[1]; }
            data.Write(body);
            if ((header[1] & 1) != 0) return (type, status, data.ToArray());
        }
    }

    bool Fill(byte[] b)
    {
        for (int n = 0, k; n < b.Length; n += k)
            if ((k = _net.Read(b, n, b.Length - n)) == 0) return false;
        return true;
    }

    // The reply as type-4 packets of at most the negotiated size.
    void Send(TdsWriter w)
    {
        var data = w.ToArray();
        var max = _packetSize - 8;
        var id = 1;
        var offset = 0;
        do
        {
            var n = Math.Min(max, data.Length - offset);
            var last = offset + n == data.Length;
            var p = new byte[n + 8];
            p[0] = 4; p[1] = (byte)(last ? 1 : 0);
            p[2] = (byte)((n + 8) >> 8); p[3] = (byte)(n + 8);
            p[4] = (byte)(_spid >> 8); p[5] = (byte)_spid; p[6] = (byte)id++;
            Array.Copy(data, offset, p, 8, n);
            _net.Write(p);
            offset += n;
        } while (offset < data.Length);
    }

    // Options VERSION, ENCRYPTION (NOT_SUP), INSTOPT, MARS (off), then the 0xFF terminator and their data.
    static void PreLoginReply(TdsWriter w)
    {
        byte[][] options = [[15, 0, 0x07, 0xD0, 0, 0], [2], [0], [0]];
        var offset = options.Length * 5 + 1;
        for (var i = 0; i < options.Length; i++)
        {
            w.U8(i == 3 ? 4 : i);
            w.U8(offset >> 8); w.U8(offset);
            w.U8(0); w.U8(options[i].Length);
            offset += options[i].Length;
        }
        w.U8(0xFF);
        foreach (var o in options) w.Bytes(o);
    }

    bool Login(byte[] d, TdsWriter w)
    {
        var r = new TdsReader(d, 4);
        var tdsVersion = r.I32();
        _packetSize = Math.Clamp(r.I32(), 512, 32767);
        string Str(int at) => Encoding.Unicode.GetString(d, BitConverter.ToUInt16(d, at), BitConverter.ToUInt16(d, at + 2) * 2);
        // LOGIN7 is read only for the packet size and the database name. The user name and
        // password are never checked, whereas SQL Server rejects a failed login with error 18456.
        var database = Str(68);
        // An empty name opens postgres here, whereas SQL Server would use the login's default
        // database.
        if (database.Length == 0) database = "postgres";
        _database = database;
        try
        {
            _dbConnectionString = new NpgsqlConnectionStringBuilder(_pg) { Database = database }.ConnectionString;
            _db = new NpgsqlConnection(_dbConnectionString);
            _db.Open();
        }
        catch (Exception e)
        {
            w.Error(4060, 11, $"Cannot open database \"{database}\" requested by the login. {e.Message}");
            w.DoneToken(TdsWriter.Done, TdsWriter.DoneError, 0, 0);
            return false;
        }
        w.EnvString(1, database, "master");
        w.EnvBinary(7, TdsWriter.Collation, []);
        w.EnvString(2, "us_english", "");
        w.Token(0xAD, t =>
        {
            t.U8(1);
            t.U8(tdsVersion >> 24); t.U8(tdsVersion >> 16); t.U8(tdsVersion >> 8); t.U8(tdsVersion);
            t.BVarChar("Microsoft SQL Server");
            t.U8(15); t.U8(0); t.U8(0x07); t.U8(0xD0);
        });
        w.EnvString(4, _packetSize.ToString(CultureInfo.InvariantCulture), "4096");
        w.DoneToken(TdsWriter.Done, 0, 0, 0);
        return true;
    }

    void Batch(string sql, TdsWriter w)
    {
        var statements = TSql.Split(sql);
        for (var i = 0; i < statements.Count; i++)
            if (!Execute(statements[i], [], w, TdsWriter.Done, i < statements.Count - 1, null, out _)) return;
        if (statements.Count == 0) w.DoneToken(TdsWriter.Done, 0, 0, 0);
    }

    // One or more RPCs (separated by 0xFF): procedure calls by name, sp_executesql by name or ProcID 10.
    void Rpcs(TdsReader r, TdsWriter w)
    {
        while (r.More)
        {
            var nameLength = r.U16();
            var name = nameLength == 0xFFFF ? r.U16() is var id && id == 10 ? "sp_executesql" : $"procid {id}" : r.Chars(nameLength);
            r.U16();
            var args = new List<(string Name, object Value)>();
            var outputs = new List<(int Ordinal, string Name)>();
            for (var ordinal = 0; r.More && r.Peek != 0xFF; ordinal++)
            {
                var pname = r.Chars(r.U8());
                var flags = r.U8();
                var value = r.Value();
                if ((flags & 0x01) != 0) outputs.Add((ordinal, pname));
                if ((flags & 0x02) != 0 || ((flags & 0x01) != 0 && value is DBNull)) continue; // default, or output only
                args.Add((pname.TrimStart('@'), value));
            }
            if (r.More) r.U8();
            var more = r.More ? TdsWriter.DoneMore : 0;
            var proc = TSql.Lower(name.Replace("[", "").Replace("]", ""));
            if (proc.StartsWith("dbo.")) proc = proc[4..];
            bool ok;
            if (proc == "sp_executesql") ok = ExecuteSql(args, w);
            else if (proc == "sp_reset_connection") { w.ReturnStatus(0); ok = true; }
            else if (proc.StartsWith("procid ")) { w.Error(50000, 16, $"RPC {proc} is not supported by the SQL Server stand-in"); ok = false; }
            else ok = CallProcedure(proc, args, w, outputs);
            w.DoneToken(TdsWriter.DoneProc, more | (ok ? 0 : TdsWriter.DoneError), 0, 0);
            if (!ok) return;
        }
    }

    bool ExecuteSql(List<(string Name, object Value)> args, TdsWriter w)
    {
        if (args.Count == 0 || args[0].Value is not string sql) { w.ReturnStatus(0); return true; }
        var values = new Dictionary<string, object>();
        // The second argument, the parameter declarations, is skipped unread, so declared types
        // play no part. SQL Server instead converts each value to its declared type.
        foreach (var a in args.Skip(2)) values[TSql.Lower(a.Name)] = a.Value;
        var statements = TSql.Split(sql);
        foreach (var s in statements)
        {
            var ps = s.Params.Select(p => values.TryGetValue(p, out var v) ? v : DBNull.Value).ToList();
            if (!Execute(s, ps, w, TdsWriter.DoneInProc, true, null, out _)) return false;
        }
        w.ReturnStatus(0);
        return true;
    }

    // X(@A, @B) runs "select * from x(a => $1, b => $2)"; a scalar result is also the RETURN value, and an output
    // parameter gets the value of the one-row result's column of its name.
    bool CallProcedure(string proc, List<(string Name, object Value)> args, TdsWriter w, List<(int Ordinal, string Name)> outputs)
    {
        _lastRow = null;
        if (!_procs.TryGetValue(proc, out var info) && (info = LookUp(proc)) != null) _procs[proc] = info;
        var s = new Statement
        {
            Sql = $"select * from {TSql.Name(proc)}({string.Join(", ", args.Select((a, i) => $"{TSql.Name(a.Name)} => ${i + 1}"))})",
        };
        if (!Execute(s, args.Select(a => a.Value).ToList(), w, TdsWriter.DoneInProc, true, info, out var scalar)) return false;
        // The return status is the scalar result cast to int, or 0. In SQL Server it is whatever
        // the procedure's RETURN gives.
        w.ReturnStatus(scalar);
        // Output parameters get values only from a one-row result's column of the same name,
        // whereas SQL Server takes them from what the procedure assigns.
        foreach (var o in outputs)
            if (_lastRow != null && _lastCols.FindIndex(c => TSql.Lower(c.Name) == TSql.Lower(o.Name.TrimStart('@'))) is var i and >= 0)
                w.ReturnValue(o.Ordinal, o.Name, _lastCols[i], _lastRow[i]);
        return true;
    }

    ProcInfo LookUp(string proc)
    {
        using var cmd = new NpgsqlCommand(@"select p.proretset, t.typtype, t.typname,
              (select array_agg(y.typname order by x.o) from unnest(p.proallargtypes, p.proargmodes) with ordinality x(t, m, o)
                 join pg_type y on y.oid = x.t where x.m in ('o', 'b', 't')),
              (select array_agg(y.typname order by a.attnum) from pg_attribute a join pg_type y on y.oid = a.atttypid
                 where a.attrelid = t.typrelid and a.attnum > 0 and not a.attisdropped)
            from pg_proc p join pg_type t on t.oid = p.prorettype
            where p.proname = $1 and pg_function_is_visible(p.oid) limit 1", _db, _tx);
        cmd.Parameters.Add(new NpgsqlParameter { Value = proc });
        using var r = cmd.ExecuteReader();
        if (!r.Read()) return null;
        var typtype = r.GetChar(1);
        var typname = r.GetString(2);
        var types = r.IsDBNull(3) ? r.IsDBNull(4) ? [typname] : r.GetFieldValue<string[]>(4) : r.GetFieldValue<string[]>(3);
        return new ProcInfo(!r.GetBoolean(0) && typtype is not ('c' or 'p'), typname == "void", types);
    }

    // Runs one statement and writes its result set (if any) and its DONE token; false after an error.
    bool Execute(Statement s, List<object> args, TdsWriter w, byte doneToken, bool more, ProcInfo proc, out int scalar)
    {
        scalar = 0;
        var status = more ? TdsWriter.DoneMore : 0;
        try
        {
            using var cmd = new NpgsqlCommand(s.Sql, _db, _tx);
            foreach (var a in args)
                cmd.Parameters.Add(a is byte[] ? new NpgsqlParameter { NpgsqlDbType = NpgsqlDbType.Bytea, Value = a }
                    : new NpgsqlParameter { NpgsqlDbType = NpgsqlDbType.Unknown, Value = a });
            if (proc?.Void == true)
            {
                cmd.ExecuteNonQuery();
                w.DoneToken(doneToken, status | TdsWriter.DoneCount, CmdDml, 1);
                return true;
            }
            List<Column> cols;
            var rows = new List<object[]>();
            int affected;
            using (var r = cmd.ExecuteReader())
            {
                affected = r.RecordsAffected;
                if (r.FieldCount == 0)
                {
                    w.DoneToken(doneToken, status | (affected >= 0 ? TdsWriter.DoneCount : 0), CmdDml, Math.Max(affected, 0));
                    return true;
                }
                while (r.Read())
                {
                    var row = new object[r.FieldCount];
                    r.GetValues(row);
                    rows.Add(row);
                }
                cols = Columns(r, rows, proc, s.Names);
            }
            if (proc?.Scalar == true && rows.Count == 1 && cols.Count == 1 && rows[0][0] is IConvertible v and not (string or DateTime or DBNull))
                scalar = (int)Convert.ToInt64(v, CultureInfo.InvariantCulture);
            w.ColMetadata(cols);
            foreach (var row in rows) w.Row(cols, row);
            if (rows.Count == 1) (_lastRow, _lastCols) = (rows[0], cols);
            w.DoneToken(doneToken, status | TdsWriter.DoneCount, proc != null ? CmdDml : CmdSelect, rows.Count);
            return true;
        }
        catch (Exception e) when (e is PostgresException or NpgsqlException or InvalidCastException or OverflowException or FormatException)
        {
            // Every PostgreSQL error goes out as number 50000 with severity 16, whereas SQL Server
            // sends its own number and severity for each error.
            w.Error(50000, 16, e is PostgresException pe ? pe.MessageText : e.Message);
            if (doneToken != TdsWriter.DoneInProc) w.DoneToken(doneToken, TdsWriter.DoneError, 0, 0);
            return false;
        }
    }

    // Column types from the PostgreSQL result (and, for int2 columns, whether PostgreSQL calls them "tinyint"); names
    // as the statement's text spells them, else as the functions' source does.
    List<Column> Columns(NpgsqlDataReader r, List<object[]> rows, ProcInfo proc, Dictionary<string, string> names)
    {
        var cols = new List<Column>();
        for (var i = 0; i < r.FieldCount; i++)
        {
            var c = new Column { Name = names.TryGetValue(r.GetName(i), out var name) || TSql.Spelled(_database).TryGetValue(r.GetName(i), out name) ? name : r.GetName(i) };
            var type = r.GetFieldType(i);
            var pgType = r.GetDataTypeName(i);
            if (type == typeof(long)) { c.Type = TdsType.IntN; c.Len = 8; }
            else if (type == typeof(int)) { c.Type = TdsType.IntN; c.Len = 4; }
            else if (type == typeof(short)) { c.Type = TdsType.IntN; c.Len = TinyInt(r, i, proc) ? 1 : 2; }
            else if (type == typeof(bool)) { c.Type = TdsType.BitN; c.Len = 1; }
            else if (type == typeof(double)) { c.Type = TdsType.FltN; c.Len = 8; }
            else if (type == typeof(float)) { c.Type = TdsType.FltN; c.Len = 4; }
            else if (type == typeof(decimal))
            {
                c.Type = TdsType.DecimalN;
                c.Scale = (byte)Math.Min(28, rows.Select(x => x[i] is decimal d ? d.Scale : 0).DefaultIfEmpty(0).Max());
            }
            else if (type == typeof(DateTime) || type == typeof(DateOnly))
            {
                c.Type = pgType == "date" ? TdsType.DateN : TdsType.DateTimeN;
                c.Len = 8;
                c.Local = pgType.EndsWith("with time zone");
            }
            else if ((type == typeof(TimeSpan) || type == typeof(TimeOnly)) && pgType.StartsWith("time")) { c.Type = TdsType.TimeN; c.Scale = 7; }
            else if (type == typeof(Guid)) { c.Type = TdsType.Guid; c.Len = 16; }
            else if (type == typeof(byte[]))
            {
                c.Type = TdsType.VarBinary;
                c.Len = rows.All(x => x[i] is not byte[] b || b.Length <= 8000) ? 8000 : 0xFFFF;
            }
            else
            {
                c.Type = TdsType.NVarChar;
                foreach (var row in rows)
                    if (row[i] is not (null or DBNull or string)) row[i] = Convert.ToString(row[i], CultureInfo.InvariantCulture);
                c.Len = rows.All(x => x[i] is not string s || s.Length <= 4000) ? 8000 : 0xFFFF;
            }
            cols.Add(c);
        }
        return cols;
    }

    bool TinyInt(NpgsqlDataReader r, int i, ProcInfo proc)
    {
        if (proc != null) return i < proc.Types.Length && proc.Types[i] == "tinyint";
        var col = r.GetColumnSchema()[i];
        if (col.TableOID == 0 || col.ColumnAttributeNumber is not short attnum) return false;
        var key = (col.TableOID, attnum);
        if (_tinyint.TryGetValue(key, out var tiny)) return tiny;
        // The reader is still open on this connection: ask on a second one.
        using var db = new NpgsqlConnection(_dbConnectionString);
        db.Open();
        using var cmd = new NpgsqlCommand("select t.typname = 'tinyint' from pg_attribute a join pg_type t on t.oid = a.atttypid where a.attrelid = $1 and a.attnum = $2", db);
        cmd.Parameters.Add(new NpgsqlParameter { Value = key.TableOID, NpgsqlDbType = NpgsqlDbType.Oid });
        cmd.Parameters.Add(new NpgsqlParameter { Value = attnum });
        return _tinyint[key] = cmd.ExecuteScalar() is true;
    }

    // Transaction manager requests: begin (5), commit (7), rollback (8) as PostgreSQL transactions.
    void Transaction(TdsReader r, TdsWriter w)
    {
        var request = r.U16();
        // The same descriptor is sent for every transaction, whereas SQL Server hands out a
        // distinct one for each.
        byte[] descriptor = [1, 0, 0, 0, 0, 0, 0, 0];
        try
        {
            // The isolation level and name carried by a begin request are not read, unlike in SQL
            // Server, which applies them.
            if (request == 5)
            {
                _tx = _db.BeginTransaction();
                w.EnvBinary(8, descriptor, []);
            }
            else if (request is 7 or 8)
            {
                if (request == 7) _tx?.Commit(); else _tx?.Rollback();
                _tx?.Dispose();
                _tx = null;
                w.EnvBinary((byte)(request == 7 ? 9 : 10), [], descriptor);
            }
            // Other requests, such as save points or distributed transactions, change nothing here
            // but still get a plain DONE, whereas SQL Server acts on them.
            w.DoneToken(TdsWriter.Done, 0, 0, 0);
        }
        catch (Exception e) when (e is PostgresException or NpgsqlException or InvalidOperationException)
        {
            w.Error(50000, 16, e.Message);
            w.DoneToken(TdsWriter.Done, TdsWriter.DoneError, 0, 0);
        }
    }
}
