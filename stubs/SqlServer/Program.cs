// Stand-in for SQL Server over PostgreSQL, which is served here while SQL Server is not: listens on 127.0.0.1
// (port: first argument, or SQLSTANDIN_PORT, else 1433), speaks TDS 7.x as System.Data.SqlClient does, and runs
// each command on PostgreSQL (SQLSTANDIN_PG, e.g. "Host=/var/run/postgresql;Username=postgres"; the database
// is the one named at login). A procedure X(@A, @B) runs "select * from x(a => $1, b => $2)"; result columns are
// named as SQLSTANDIN_SQL's .sql files (the functions' source) spell them.
using System.Net;
using System.Net.Sockets;
using SqlServerStandIn;

var port = args.Length > 0 ? int.Parse(args[0])
    : int.TryParse(Environment.GetEnvironmentVariable("SQLSTANDIN_PORT"), out var p) ? p : 1433;
var pg = Environment.GetEnvironmentVariable("SQLSTANDIN_PG") ?? "Host=/var/run/postgresql;Username=postgres";
TSql.SqlDir = Environment.GetEnvironmentVariable("SQLSTANDIN_SQL");
var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine($"SQL Server stand-in on 127.0.0.1:{port}, PostgreSQL at {pg}");
var spid = 50;
while (true)
{
    var client = await listener.AcceptTcpClientAsync();
    var session = new Session(client, pg, (ushort)Interlocked.Increment(ref spid));
    _ = Task.Factory.StartNew(session.Run, TaskCreationOptions.LongRunning);
}
