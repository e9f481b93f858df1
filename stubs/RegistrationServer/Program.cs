// Stand-in for the registration web service the installer reports its version to (the maker's
// SOAP 1.1 service mvjr.asmx, a server that is not rebuilt here). A small HTTP endpoint on
// 127.0.0.1 that the installer's SOAP proxy reaches as its HTTP proxy (http_proxy=
// http://127.0.0.1:<port>), so it answers whatever host a request names. For each SOAP call it
// appends the call's jrVersion to the file named by REGISTRATION_LOG (when set) and answers with a
// SOAP 1.1 envelope holding the call's (empty) response element.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;

namespace RegistrationServer
{
	public static class Program
	{
		const string SoapNs = "http://schemas.xmlsoap.org/soap/envelope/";

		public static int Main(string[] args)
		{
			if (args.Length != 1)
			{
				Console.Error.WriteLine("usage: RegistrationServer <port>");
				return 2;
			}
			Start(int.Parse(args[0])).Join();
			return 0;
		}

		// Listens on 127.0.0.1:port and answers on a background thread.
		public static Thread Start(int port)
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			Thread thread = new Thread(() =>
			{
				while (true)
					using (TcpClient client = listener.AcceptTcpClient())
					{
						try { Answer(client.GetStream()); }
						catch (Exception ex) { Console.Error.WriteLine(ex.Message); }
					}
			});
			thread.IsBackground = true;
			thread.Start();
			return thread;
		}

		static void Answer(NetworkStream stream)
		{
			StringBuilder head = new StringBuilder();
			while (!head.ToString().EndsWith("\r\n\r\n"))
			{
				int b = stream.ReadByte();
				if (b < 0)
					return;
				head.Append((char)b);
			}
			if (Regex.IsMatch(head.ToString(), @"(?im)^Expect:\s*100-continue"))
				Write(stream, "HTTP/1.1 100 Continue\r\n\r\n");
			byte[] body = new byte[int.Parse(Regex.Match(head.ToString(), @"(?im)^Content-Length:\s*(\d+)").Groups[1].Value)];
			for (int read = 0, n; read < body.Length; read += n)
				if ((n = stream.Read(body, read, body.Length - read)) == 0)
					return;

			XmlDocument request = new XmlDocument();
			request.LoadXml(Encoding.UTF8.GetString(body));
			XmlElement call = (XmlElement)request.GetElementsByTagName("Body", SoapNs)[0].FirstChild;
			string log = Environment.GetEnvironmentVariable("REGISTRATION_LOG");
			if (!string.IsNullOrEmpty(log))
				File.AppendAllText(log, call["jrVersion", call.NamespaceURI].InnerText + "\n");

			string answer = "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"" + SoapNs + "\"><soap:Body><"
				+ call.LocalName + "Response xmlns=\"" + call.NamespaceURI + "\" /></soap:Body></soap:Envelope>";
			byte[] bytes = Encoding.UTF8.GetBytes(answer);
			Write(stream, "HTTP/1.1 200 OK\r\nContent-Type: text/xml; charset=utf-8\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n");
			stream.Write(bytes, 0, bytes.Length);
		}

		static void Write(Stream stream, string text)
		{
			byte[] bytes = Encoding.ASCII.GetBytes(text);
			stream.Write(bytes, 0, bytes.Length);
		}
	}
}
