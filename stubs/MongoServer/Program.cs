/*
 * A stand-in for a MongoDB server, not a MongoDB server: it keeps documents in memory per database
 * and collection and answers the old wire protocol (OP_QUERY, OP_INSERT, OP_UPDATE, OP_DELETE, with
 * OP_REPLY) that mongocsharpdriver 1.9.2 speaks for MongoServices. Selectors match on equality of
 * their top-level fields. Usage: dotnet run --project stubs/MongoServer [port] (27017 by default).
 */
namespace MongoServer
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Threading;

    using MongoDB.Bson;
    using MongoDB.Bson.Serialization;

    public sealed class MongoStandIn
    {
        private const int OpReply = 1, OpUpdate = 2001, OpInsert = 2002, OpQuery = 2004, OpDelete = 2006;

        private readonly Dictionary<string, List<BsonDocument>> _collections = new Dictionary<string, List<BsonDocument>>();

        private readonly TcpListener _listener;

        public int Port
        {
            get { return ((IPEndPoint)this._listener.LocalEndpoint).Port; }
        }

        public MongoStandIn(int port)
        {
            this._listener = new TcpListener(IPAddress.Loopback, port);
            this._listener.Start();
            new Thread(this.Accept) { IsBackground = true }.Start();
        }

        public static void Main(string[] args)
        {
            var server = new MongoStandIn(args.Length > 0 ? int.Parse(args[0]) : 27017);
            Console.WriteLine("MongoDB stand-in listening on 127.0.0.1:" + server.Port);
            Thread.Sleep(Timeout.Infinite);
        }

        private void Accept()
        {
            while (true)
            {
                var client = this._listener.AcceptTcpClient();
                new Thread(() => this.Serve(client)) { IsBackground = true }.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            {
                var reader = new BinaryReader(stream);
                while (true)
                {
                    int length;
                    try
                    {
                        length = reader.ReadInt32();
                    }
                    catch (EndOfStreamException)
                    {
                        return;
                    }
                    var message = new BinaryReader(new MemoryStream(reader.ReadBytes(length - 4)));
                    var requestId = message.ReadInt32();
                    message.ReadInt32();
                    var opCode = message.ReadInt32();
                    List<BsonDocument> reply;
                    lock (this._collections)
                    {
                        reply = this.Handle(opCode, message);
                    }
                    if (reply != null)
                    {
                        Reply(stream, requestId, reply);
                    }
                }
            }
        }

        private List<BsonDocument> Handle(int opCode, BinaryReader message)
        {
            message.ReadInt32();
            var fullName = ReadCString(message);
            if (opCode == OpInsert)
            {
                var documents = this.Collection(fullName);
                // Each document is kept as sent: no _id is added when one is missing and a
                // repeated _id is not refused, unlike a real server.
                while (message.BaseStream.Position < message.BaseStream.Length)
                {
                    documents.Add(ReadDocument(message));
                }
                return null;
            }
            if (opCode == OpUpdate || opCode == OpDelete)
            {
                var documents = this.Collection(fullName);
                var flags = message.ReadInt32();
                var selector = ReadDocument(message);
                var index = documents.FindIndex(d => Matches(d, selector));
                if (opCode == OpDelete)
                {
                    if ((flags & 1) == 0)
                    {
                        documents.RemoveAll(d => Matches(d, selector));
                    }
                    else if (index >= 0)
                    {
                        documents.RemoveAt(index);
                    }
                    return null;
                }
                // Unlike a real server, the update document replaces the first match whole,
                // keeping only its _id, so operators such as $set are stored as plain fields; the
                // multi-update flag (bit 1) is ignored, where a real server would update every
                // match.
                var update = ReadDocument(message);
                if (index >= 0)
                {
                    update["_id"] = documents[index]["_id"];
                    documents[index] = update;
                }
                else if ((flags & 1) != 0)
                {
                    documents.Add(selector.Merge(update));
                }
                return null;
            }
            if (opCode == OpQuery)
            {
                var skip = message.ReadInt32();
                var limit = message.ReadInt32();
                var query = ReadDocument(message);
                if (fullName.EndsWith(".$cmd"))
                {
                    return new List<BsonDocument> { Command(query) };
                }
                // Unlike a real server, a positive limit still returns every match in one reply
                // with cursor id 0, and neither a $query wrapper nor a field selector is read.
                var found = this.Collection(fullName).Where(d => Matches(d, query)).Skip(skip);
                return (limit < 0 ? found.Take(-limit) : found).ToList();
            }
            throw new NotSupportedException("The MongoDB stand-in does not answer opcode " + opCode);
        }

        private static BsonDocument Command(BsonDocument command)
        {
            switch (command.GetElement(0).Name.ToLowerInvariant())
            {
                case "ping":
                    return new BsonDocument("ok", 1);
                case "ismaster":
                    return new BsonDocument { { "ismaster", true }, { "maxBsonObjectSize", 16 * 1024 * 1024 }, { "maxMessageSizeBytes", 48000000 }, { "maxWireVersion", 0 }, { "minWireVersion", 0 }, { "ok", 1 } };
                case "buildinfo":
                    return new BsonDocument { { "version", "2.4.0" }, { "bits", 64 }, { "gitVersion", "none" }, { "sysInfo", "MongoDB stand-in" }, { "ok", 1 } };
                // Any other command answers ok 0 here, where a real server would run it.
                default:
                    return new BsonDocument { { "ok", 0 }, { "errmsg", "no such cmd: " + command.GetElement(0).Name } };
            }
        }

        private List<BsonDocument> Collection(string fullName)
        {
            List<BsonDocument> documents;
            if (!this._collections.TryGetValue(fullName, out documents))
            {
                documents = new List<BsonDocument>();
                this._collections.Add(fullName, documents);
            }
            return documents;
        }

        private static bool Matches(BsonDocument document, BsonDocument selector)
        {
            return selector.All(e => document.Contains(e.Name) && document[e.Name].Equals(e.Value));
        }

        private static string ReadCString(BinaryReader reader)
        {
            var bytes = new List<byte>();
            for (var b = reader.ReadByte(); b != 0; b = reader.ReadByte())
            {
                bytes.Add(b);
            }
            return System.Text.Encoding.UTF8.GetString(bytes.ToArray());
        }

        private static BsonDocument ReadDocument(BinaryReader reader)
        {
            var length = reader.ReadInt32();
            reader.BaseStream.Position -= 4;
            return BsonSerializer.Deserialize<BsonDocument>(reader.ReadBytes(length));
        }

        private static void Reply(Stream stream, int requestId, List<BsonDocument> documents)
        {
            var body = new MemoryStream();
            var writer = new BinaryWriter(body);
            writer.Write(0);
            writer.Write(requestId + 1);
            writer.Write(requestId);
            writer.Write(OpReply);
            writer.Write(0);
            writer.Write(0L);
            writer.Write(0);
            writer.Write(documents.Count);
            documents.ForEach(d => writer.Write(d.ToBson()));
            body.Position = 0;
            writer.Write((int)body.Length);
            stream.Write(body.ToArray(), 0, (int)body.Length);
        }
    }
}
