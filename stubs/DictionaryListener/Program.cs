// Stand-in for the dictionary listener server that the game reports excluded words to. It
// listens on 127.0.0.1 only: `dotnet run --project stubs/DictionaryListener -- [port] [key]`.
// The game reaches it through the proxy setting http_proxy=http://127.0.0.1:PORT.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

static class Program
{
	static void Main(string[] args)
	{
		int port = args.Length > 0 ? int.Parse(args[0]) : 8077;
		string key = args.Length > 1 ? args[1] : "YOUR_XOR_KEY";
		TcpListener listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Console.WriteLine("listening on 127.0.0.1:" + port);
		while (true)
		{
			using TcpClient client = listener.AcceptTcpClient();
			using NetworkStream stream = client.GetStream();
			StreamReader reader = new StreamReader(stream, Encoding.ASCII);
			string requestLine = reader.ReadLine() ?? "";
			while (!string.IsNullOrEmpty(reader.ReadLine())) { }
			string body = Answer(requestLine, key, out int status);
			byte[] bytes = Encoding.UTF8.GetBytes(body);
			string head = "HTTP/1.1 " + status + (status == 200 ? " OK" : " Not Found") + "\r\nContent-Type: text/plain\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n";
			stream.Write(Encoding.ASCII.GetBytes(head));
			stream.Write(bytes);
		}
	}

	/// <summary>Takes the request line with a proxy's absolute URL or with a plain path.</summary>
	static string Answer(string requestLine, string key, out int status)
	{
		status = 404;
		string[] parts = requestLine.Split(' ');
		if (parts.Length < 2 || parts[0] != "GET") return "Not Found";
		string target = parts[1];
		if (target.StartsWith("http://")) target = target.Substring(target.IndexOf('/', 7) is int i && i >= 0 ? i : target.Length);
		int query = target.IndexOf('?');
		string path = query < 0 ? target : target.Substring(0, query);
		string hex = null;
		if (query >= 0)
			foreach (string pair in target.Substring(query + 1).Split('&'))
				if (pair.StartsWith("a=")) hex = pair.Substring(2);
		if (path != "/dictionary_listener.php" || hex == null) return "Not Found";
		byte[] bytes = Convert.FromHexString(hex);
		byte[] keyBytes = Encoding.UTF8.GetBytes(key);
		for (int j = 0; j < bytes.Length; j++) bytes[j] ^= keyBytes[j % keyBytes.Length];
		string[] report = Encoding.UTF8.GetString(bytes).Split(';');
		Console.WriteLine("excluded " + report[0] + " (app " + (report.Length > 1 ? report[1] : "") + ")");
		status = 200;
		return "OK";
	}
}
