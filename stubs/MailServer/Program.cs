// Stand-in for the mail server (SMTP) that both sites send their e-mail through; no mail server can be had here.
// It listens on 127.0.0.1:<port> (args[0], 2525 by default), takes each message as SMTP hands it over and keeps it,
// as sent, in the folder args[1] (/tmp/solmedex-mail by default) as <time>-<n>.eml, its envelope's recipients first.
// Nothing is sent on; no sign-in is checked.
using System.Net;
using System.Net.Sockets;
using System.Text;

int port = args.Length > 0 ? int.Parse(args[0]) : 2525;
string folder = args.Length > 1 ? args[1] : "/tmp/solmedex-mail";
Directory.CreateDirectory(folder);
var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
int count = 0;
while (true)
{
    var client = await listener.AcceptTcpClientAsync();
    _ = Task.Run(() => Serve(client, Interlocked.Increment(ref count)));
}

void Serve(TcpClient client, int n)
{
    using (client)
    {
        var stream = client.GetStream();
        var reader = new StreamReader(stream, Encoding.Latin1);
        var writer = new StreamWriter(stream, Encoding.Latin1) { NewLine = "\r\n", AutoFlush = true };
        var recipients = new List<string>();
        writer.WriteLine("220 localhost stand-in");
        string line;
        while ((line = reader.ReadLine()) != null)
        {
            string verb = line.Split(' ')[0].ToUpperInvariant();
            if (verb == "EHLO" || verb == "HELO") writer.WriteLine("250 localhost");
            else if (verb == "MAIL") { recipients.Clear(); writer.WriteLine("250 OK"); }
            else if (verb == "RCPT") { recipients.Add(line.Substring(line.IndexOf(':') + 1).Trim()); writer.WriteLine("250 OK"); }
            else if (verb == "DATA")
            {
                writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
                var message = new StringBuilder();
                foreach (string to in recipients) message.Append("X-Receiver: ").Append(to).Append("\r\n");
                while ((line = reader.ReadLine()) != null && line != ".")
                    message.Append(line.StartsWith("..") ? line.Substring(1) : line).Append("\r\n");
                File.WriteAllText(Path.Combine(folder, DateTime.Now.ToString("yyyyMMddHHmmssfff") + "-" + n + ".eml"), message.ToString(), Encoding.Latin1);
                writer.WriteLine("250 OK");
            }
            else if (verb == "QUIT") { writer.WriteLine("221 Bye"); break; }
            else writer.WriteLine("250 OK");
        }
    }
}
