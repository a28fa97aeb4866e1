// Stand-in for System.DirectoryServices.Protocols (Mono throws NotImplementedException from its
// LdapConnection): only what the LDAP sign-in calls. Bind sends an LDAPv3 simple bind (BER over TCP) to
// the server named "host[:port]" (port 389 by default) with the name DOMAIN\user (or user without a
// domain) and throws LdapException unless the server answers success.
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace System.DirectoryServices.Protocols
{
    public class LdapDirectoryIdentifier
    {
        public string[] Servers { get; private set; }

        public LdapDirectoryIdentifier(string server)
        {
            Servers = new[] { server };
        }
    }

    public class LdapSessionOptions
    {
        public int ProtocolVersion { get; set; } = 2;
    }

    public class LdapException : Exception
    {
        public int ErrorCode { get; private set; }
        public string ServerErrorMessage { get; private set; }

        public LdapException(int errorCode, string message, string serverErrorMessage = null) : base(message)
        {
            ErrorCode = errorCode;
            ServerErrorMessage = serverErrorMessage;
        }
    }

    public class LdapConnection : IDisposable
    {
        private readonly LdapDirectoryIdentifier _Identifier;
        private TcpClient _Tcp;
        private int _MessageId;

        public LdapSessionOptions SessionOptions { get; } = new LdapSessionOptions();

        public LdapConnection(LdapDirectoryIdentifier identifier)
        {
            _Identifier = identifier;
        }

        /// <summary>
        /// Unlike the library, whose default authentication type is Negotiate, this stub only sends
        /// an LDAP simple bind over plain TCP, with no Negotiate or Kerberos step.
        /// </summary>
        public void Bind(NetworkCredential credential)
        {
            string server = _Identifier.Servers[0] ?? "";
            int port = 389;
            int i = server.LastIndexOf(':');
            if (i > 0) { port = int.Parse(server.Substring(i + 1)); server = server.Substring(0, i); }
            try
            {
                if (_Tcp == null) _Tcp = new TcpClient(server, port);
            }
            catch (SocketException)
            {
                throw new LdapException(81, "The LDAP server is unavailable.");
            }
            string name = string.IsNullOrEmpty(credential.Domain) ? credential.UserName : credential.Domain + "\\" + credential.UserName;
            byte[] request = Tlv(0x30, Tlv(0x02, new[] { (byte)(++_MessageId & 0x7F) }),
                Tlv(0x60, Tlv(0x02, new[] { (byte)SessionOptions.ProtocolVersion }),
                    Tlv(0x04, Encoding.UTF8.GetBytes(name)), Tlv(0x80, Encoding.UTF8.GetBytes(credential.Password ?? ""))));
            Stream s = _Tcp.GetStream();
            s.Write(request, 0, request.Length);
            // LDAPMessage { messageID, BindResponse [APPLICATION 1] { resultCode, matchedDN, diagnosticMessage } }
            List<byte[]> message = Parts(Read(s));
            List<byte[]> response = Parts(message[1]);
            int resultCode = response[0][response[0].Length - 1];
            if (resultCode != 0)
                throw new LdapException(resultCode, resultCode == 49 ? "The supplied credential is invalid." : "LDAP error " + resultCode,
                    Encoding.UTF8.GetString(response[2]));
        }

        private static byte[] Tlv(byte tag, params byte[][] content)
        {
            var body = new List<byte>();
            foreach (var c in content) body.AddRange(c);
            var b = new List<byte> { tag };
            if (body.Count < 0x80) b.Add((byte)body.Count);
            else { b.Add(0x82); b.Add((byte)(body.Count >> 8)); b.Add((byte)body.Count); }
            b.AddRange(body);
            return b.ToArray();
        }

        private static byte[] Read(Stream s)
        {
            s.ReadByte();
            int length = s.ReadByte();
            if (length < 0) throw new LdapException(81, "The LDAP server is unavailable.");
            if ((length & 0x80) != 0)
            {
                int n = length & 0x7F; length = 0;
                for (int k = 0; k < n; k++) length = (length << 8) | s.ReadByte();
            }
            byte[] b = new byte[length];
            for (int o = 0; o < length;)
            {
                int r = s.Read(b, o, length - o);
                if (r <= 0) throw new LdapException(81, "The LDAP server is unavailable.");
                o += r;
            }
            return b;
        }

        private static List<byte[]> Parts(byte[] data)
        {
            var list = new List<byte[]>();
            using (var ms = new MemoryStream(data))
                while (ms.Position < ms.Length) list.Add(Read(ms));
            return list;
        }

        public void Dispose()
        {
            if (_Tcp != null) _Tcp.Close();
        }
    }
}
