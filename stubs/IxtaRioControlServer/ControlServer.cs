// Stand-in for the video control server (a server that commands video devices, which can't be had here),
// for development and tests. Speaks the line based JSON protocol over TCP on 127.0.0.1 and keeps the
// devices from devices.json in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IxtaRioControlServer
{
    public class ControlServer : IDisposable
    {
        static readonly string[] Subsets = { "device", "edid", "settings", "list", "identity", "gpio", "hello", "temperature" };
        static readonly string[] AsyncCommands = { "get", "join", "switch", "leave", "start", "stop", "set", "event" };
        static readonly string[] Modes = { "async", "human", "split_hdmi_audio", "filter_rs232_event" };
        static readonly Dictionary<string, string> VideoModes = new Dictionary<string, string>
        {
            ["fastswitch"] = "FAST_SWITCHED", ["genlock"] = "GENLOCK", ["genlock_scaling"] = "GENLOCK_SCALING",
            ["wall"] = "WALL_GENLOCKED", ["wall_fs"] = "WALL_FAST_SWITCHED"
        };
        static readonly Regex Segment = new Regex(@"^(\w+)(?:\[([^:\[\]]+):(\d{1,9})\])?$");

        readonly object sync = new object(); // devices, request/event counters, stored replies, events
        readonly object clientsLock = new object();
        readonly JArray devices;
        readonly Dictionary<int, JObject> replies = new Dictionary<int, JObject>();
        readonly List<JObject> events = new List<JObject>();
        readonly Dictionary<string, byte[]> registers = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase); // I2C device 0xA0 behind each device's RS232
        readonly Dictionary<string, JObject> layouts = new Dictionary<string, JObject>(StringComparer.OrdinalIgnoreCase);
        readonly List<Connection> clients = new List<Connection>();
        int nextRequestId = 1, nextEventId = 1;
        TcpListener listener;
        volatile bool disposed;

        /// <summary>New connections start in async mode (as after "mode async on").</summary>
        public bool AsyncByDefault { get; set; }

        public ControlServer(string devicesJsonPath)
        {
            devices = JArray.Parse(File.ReadAllText(devicesJsonPath));
        }

        /// <summary>Listens on 127.0.0.1:port (0 = any free port); returns the port actually bound.</summary>
        public int Start(int port)
        {
            if (disposed) throw new ObjectDisposedException(nameof(ControlServer));
            if (listener != null) throw new InvalidOperationException("already started");
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(AcceptLoop) { IsBackground = true, Name = "ControlServer accept" }.Start();
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        /// <summary>A deep clone of the device (id compared case-insensitively), or null if unknown.</summary>
        public JObject GetDevice(string deviceId)
        {
            lock (sync)
            {
                JObject d = Find(deviceId);
                return d == null ? null : (JObject)d.DeepClone();
            }
        }

        /// <summary>Sets status.active and pushes DEVICE_CONNECTED/DEVICE_DISCONNECTED to every client.</summary>
        public void SetDeviceActive(string deviceId, bool active)
        {
            lock (sync)
            {
                JObject d = Find(deviceId);
                if (d == null) throw new ArgumentException("unknown device: " + deviceId, nameof(deviceId));
                Obj(d, "status")["active"] = active;
                PushDeviceEvent(d, active ? "DEVICE_CONNECTED" : "DEVICE_DISCONNECTED");
            }
        }

        public void Dispose()
        {
            disposed = true;
            if (listener != null) listener.Stop();
            Connection[] all;
            lock (clientsLock) { all = clients.ToArray(); clients.Clear(); }
            foreach (Connection c in all) c.Close();
        }

        void AcceptLoop()
        {
            while (!disposed)
            {
                TcpClient tcp;
                try { tcp = listener.AcceptTcpClient(); }
                catch (Exception) { return; } // listener stopped
                var c = new Connection(tcp) { Async = AsyncByDefault };
                lock (clientsLock)
                {
                    if (disposed) { c.Close(); return; }
                    clients.Add(c);
                }
                new Thread(() => Serve(c)) { IsBackground = true, Name = "ControlServer client" }.Start();
            }
        }

        void Serve(Connection c)
        {
            try
            {
                var reader = new StreamReader(c.Stream, new UTF8Encoding(false));
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    line = line.Trim();
                    if (line.Length > 0 && !Handle(c, line)) break;
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            finally
            {
                lock (clientsLock) clients.Remove(c);
                c.Close();
            }
        }

        /// <summary>Answers one command line; returns false when the connection is to be closed.</summary>
        bool Handle(Connection c, string line)
        {
            string[] t = SplitN(line, int.MaxValue);
            string cmd = t[0].ToLowerInvariant();
            if (cmd == "quit")
            {
                c.Send(Reply("SUCCESS", null, null, null, null));
                return false;
            }
            lock (sync)
            {
                var changed = new List<JObject>();
                var rebooted = new List<JObject>();
                if (c.Async && AsyncCommands.Contains(cmd))
                {
                    int n = nextRequestId++;
                    JObject reply = Execute(c, cmd, t, line, changed, rebooted);
                    reply["request_id"] = n;
                    replies[n] = reply;
                    c.Send(Reply("PROCESSING", n, null, null, null));
                    c.Send(Notification(AddEvent(null, "REQUEST_COMPLETE", n)));
                }
                else
                {
                    c.Send(Execute(c, cmd, t, line, changed, rebooted));
                }
                foreach (JObject d in changed) PushDeviceEvent(d, "SETTINGS_CHANGED");
                foreach (JObject d in rebooted) Reboot(d);
            }
            return true;
        }

        JObject Execute(Connection c, string cmd, string[] t, string line, List<JObject> changed, List<JObject> rebooted)
        {
            try
            {
                switch (cmd)
                {
                    case "require":
                        Expect(t.Length == 3);
                        return Reply("SUCCESS", null, null, null, null);
                    case "mode":
                        Expect(t.Length == 3 && Modes.Contains(t[1].ToLowerInvariant()) && (Is(t[2], "on") || Is(t[2], "off")));
                        if (Is(t[1], "async")) c.Async = Is(t[2], "on");
                        return Reply("SUCCESS", null, null, null, null);
                    case "version":
                        Expect(t.Length == 1);
                        var modules = new JArray(
                            new JObject { ["name"] = "blueriver_api", ["version"] = "2.18.0.0" },
                            new JObject { ["name"] = "multiview", ["version"] = "1.1.0" });
                        return Reply("SUCCESS", null, new JObject
                        {
                            ["server"] = "stand-in", ["vendor"] = "stand-in", ["version"] = "1.0.0", ["modules"] = modules
                        }, null, null);
                    case "get":
                        Expect(t.Length == 3 && Subsets.Contains(t[2].ToLowerInvariant()));
                        return DevicesReply(Targets(t[1]));
                    case "join":
                    case "switch":
                        return Join(t, changed);
                    case "leave":
                        return Leave(t);
                    case "start":
                    case "stop":
                        return StartStop(cmd == "start", t);
                    case "set":
                        return Set(line, t, changed);
                    case "layout":
                        return Layout(t);
                    case "send":
                        return Send(line, t);
                    case "reboot":
                        Expect(t.Length == 2);
                        rebooted.AddRange(Targets(t[1]));
                        var ids = new JArray(rebooted.Select(d => new JObject { ["device_id"] = d["device_id"] }));
                        return Reply("SUCCESS", null, new JObject { ["reboot"] = ids, ["error"] = new JArray() }, null, null);
                    case "event":
                        int last = 0;
                        Expect(t.Length == 1 || (t.Length == 2 && int.TryParse(t[1], out last)));
                        var list = new JArray(events.Where(e => (int)e["event_id"] > last).Select(e => e.DeepClone()));
                        return Reply("SUCCESS", null, new JObject { ["events"] = list }, null, null);
                    case "request":
                        int id = 0;
                        JObject stored;
                        Expect(t.Length == 2 && int.TryParse(t[1], out id));
                        if (!replies.TryGetValue(id, out stored)) throw Error("RESOURCE_NOT_FOUND", "unknown request: " + id);
                        return (JObject)stored.DeepClone();
                    default:
                        throw Error("INVALID_COMMAND", "unsupported command: " + cmd);
                }
            }
            catch (CommandException e)
            {
                return Reply("ERROR", null, null, e.Code, e.Message);
            }
        }

        // join|switch <src>:<type>:<txIndex> <dst>[:<subType>]:<rxIndex>[ video ...] | switch <src>:<type>:<txIndex> <address>
        JObject Join(string[] t, List<JObject> changed)
        {
            int txIndex = 0, rxIndex = 0;
            IPAddress ip;
            Expect(t.Length >= 3);
            string[] src = t[1].Split(':');
            Expect(src.Length == 3 && int.TryParse(src[2], out txIndex));
            bool toAddress = t[2].IndexOf('.') >= 0 && IPAddress.TryParse(t[2], out ip);
            string[] dst = toAddress ? new[] { t[2], "0" } : t[2].Split(':');
            Expect((dst.Length == 2 || dst.Length == 3) && int.TryParse(dst[dst.Length - 1], out rxIndex));

            JObject source = Find(src[0]);
            if (source == null) throw Error("RESOURCE_NOT_FOUND", "unknown device: " + src[0]);
            JObject stream = Matching(source["streams"], "type", src[1], txIndex).FirstOrDefault();
            if (stream == null) throw Error("RESOURCE_NOT_FOUND", "unknown stream: " + t[1]);
            if (toAddress)
            {
                Obj(stream, "configuration")["address"] = t[2];
                Obj(stream, "status")["state"] = "STREAMING";
                changed.Add(source);
                return DevicesReply(new[] { source });
            }
            List<JObject> targets = Targets(dst[0]);
            string type = (dst.Length == 3 ? dst[1] : src[1]).ToUpperInvariant();
            JToken address = Obj(stream, "configuration")["address"] ?? "";
            foreach (JObject d in targets)
            {
                var subs = d["subscriptions"] as JArray;
                if (subs == null) d["subscriptions"] = subs = new JArray();
                var sub = new JObject
                {
                    ["type"] = type, ["index"] = rxIndex,
                    ["configuration"] = new JObject { ["address"] = address.DeepClone(), ["enable"] = true },
                    ["status"] = new JObject { ["state"] = "STREAMING" }
                };
                JObject old = Matching(subs, "type", type, rxIndex).FirstOrDefault();
                if (old != null) old.Replace(sub); else subs.Add(sub);
            }
            return DevicesReply(targets);
        }

        // leave <dst>:<type>[:<rxIndex>]
        JObject Leave(string[] t)
        {
            int index = 0;
            Expect(t.Length == 2);
            string[] p = t[1].Split(':');
            Expect(p.Length == 2 || (p.Length == 3 && int.TryParse(p[2], out index)));
            List<JObject> targets = Targets(p[0]);
            foreach (JObject d in targets)
                foreach (JObject s in Matching(d["subscriptions"], "type", p[1], p.Length == 3 ? index : (int?)null))
                {
                    Obj(s, "configuration")["address"] = "";
                    Obj(s, "configuration")["enable"] = false;
                    Obj(s, "status")["state"] = "STOPPED";
                }
            return DevicesReply(targets);
        }

        // start <target>[:<type>[:<index>]][ <multicastAddress>] / stop <target>[:<type>[:<index>]][ free]
        JObject StartStop(bool start, string[] t)
        {
            int index = 0;
            IPAddress ip;
            Expect(t.Length == 2 || t.Length == 3);
            string[] p = t[1].Split(':');
            Expect(p.Length <= 2 || (p.Length == 3 && int.TryParse(p[2], out index)));
            string address = null;
            if (t.Length == 3)
            {
                if (start) Expect(IPAddress.TryParse(address = t[2], out ip));
                else Expect(Is(t[2], "free"));
            }
            List<JObject> targets = Targets(p[0]);
            foreach (JObject d in targets)
                foreach (JObject s in Matching(d["streams"], "type", p.Length > 1 ? p[1] : null, p.Length > 2 ? index : (int?)null))
                {
                    Obj(s, "status")["state"] = start ? "STREAMING" : "STOPPED";
                    if (address != null) Obj(s, "configuration")["address"] = address;
                }
            return DevicesReply(targets);
        }

        // set <target> property <key> <value...> | edid <hex> | ip mode <manual|dhcp>[ address A mask M gateway G]
        //   | video <mode> ...[ size W H][ fps F][ offset H V] | multiview <layout> ... (kept as the FRAME_BUFFER node) | scaler size W H
        JObject Set(string line, string[] t, List<JObject> changed)
        {
            Expect(t.Length >= 4);
            string kind = t[2].ToLowerInvariant();
            List<JObject> targets;
            if (kind == "property")
            {
                string[] p = SplitN(line, 5);
                Expect(p.Length == 5);
                targets = Targets(p[1]);
                string name = null;
                var parents = targets.Select(d => ResolveParent(d, p[3], out name)).ToList();
                foreach (JObject parent in parents) parent[name] = ParseValue(p[4]);
            }
            else if (kind == "edid")
            {
                Expect(t.Length == 4);
                if (!Regex.IsMatch(t[3], "^([0-9A-Fa-f]{2})+$")) throw Error("ILLEGAL_ARGUMENT", "EDID is not hex");
                targets = Targets(t[1]);
                List<JObject> nodes = RequireNodes(targets, "HDMI_DECODER");
                foreach (JObject n in nodes) Obj(n, "configuration")["edid"] = t[3];
            }
            else if (kind == "ip")
            {
                IPAddress ip;
                Expect(t.Length >= 5 && t.Length % 2 == 1 && Is(t[3], "mode") && (Is(t[4], "manual") || Is(t[4], "dhcp")));
                var fields = new Dictionary<string, string>();
                for (int i = 5; i < t.Length; i += 2)
                {
                    string key = t[i].ToLowerInvariant();
                    Expect((key == "address" || key == "mask" || key == "gateway") && IPAddress.TryParse(t[i + 1], out ip));
                    fields[key] = t[i + 1];
                }
                targets = Targets(t[1]);
                foreach (JObject n in RequireNodes(targets, "NETWORK_INTERFACE"))
                {
                    JObject config = Obj(Obj(n, "configuration"), "ip");
                    config["mode"] = t[4].ToUpperInvariant();
                    foreach (var f in fields) config[f.Key] = f.Value;
                    if (fields.ContainsKey("address")) Obj(Obj(n, "status"), "ip")["address"] = fields["address"];
                }
            }
            else if (kind == "video" || kind == "multiview")
            {
                string mode;
                Expect(kind == "multiview" || VideoModes.TryGetValue(t[3].ToLowerInvariant(), out mode));
                if (kind == "multiview" && !layouts.ContainsKey(t[3])) throw Error("RESOURCE_NOT_FOUND", "unknown layout: " + t[3]);
                targets = Targets(t[1]);
                RequireNodes(targets, "HDMI_ENCODER");
                foreach (JObject d in targets)
                {
                    var nodes = (JArray)d["nodes"];
                    JObject frame = Matching(nodes, "type", "FRAME_BUFFER", 0).FirstOrDefault();
                    if (frame == null) nodes.Add(frame = new JObject { ["type"] = "FRAME_BUFFER", ["index"] = 0, ["status"] = new JObject(), ["inputs"] = null });
                    frame["configuration"] = new JObject
                    {
                        ["display_mode"] = kind == "multiview" ? "MULTIVIEW" : VideoModes[t[3].ToLowerInvariant()],
                        ["width"] = Number(t, "size", 1), ["height"] = Number(t, "size", 2), ["frames_per_second"] = Number(t, "fps", 1),
                        ["horiz_offset"] = Number(t, "offset", 1), ["vert_offset"] = Number(t, "offset", 2)
                    };
                }
            }
            else if (kind == "scaler")
            {
                Expect(Is(t[3], "size"));
                targets = Targets(t[1]);
                RequireNodes(targets, "HDMI_DECODER");
                foreach (JObject d in targets)
                {
                    var nodes = (JArray)d["nodes"];
                    JObject scaler = Matching(nodes, "type", "SCALER", 0).FirstOrDefault();
                    if (scaler == null) nodes.Add(scaler = new JObject { ["type"] = "SCALER", ["index"] = 0, ["configuration"] = new JObject(),
                        ["inputs"] = new JArray(new JObject { ["name"] = "main", ["index"] = 0, ["configuration"] = new JObject { ["source"] = new JObject { ["value"] = 0 } } }) });
                    scaler["status"] = new JObject { ["video"] = new JObject { ["width"] = Number(t, "size", 1), ["height"] = Number(t, "size", 2) } };
                }
            }
            else
            {
                throw Error("INVALID_COMMAND", "unsupported set: " + t[2]);
            }
            changed.AddRange(targets);
            return DevicesReply(targets);
        }

        // send <target> rs232[:<index>] <data>; on a stream switched to an address, "#i2cw 3 0xA0 <reg> <value>" writes a register
        // of the device's I2C chip and "#i2cr 3 0xA0 <reg> 0x01" answers "Dev[a0] Reg[<reg>] <value>" as an RS232_RECEIVED event.
        JObject Send(string line, string[] t)
        {
            int index = 0;
            string[] p = SplitN(line, 4);
            Expect(p.Length == 4 && t[2].StartsWith("rs232", StringComparison.OrdinalIgnoreCase));
            string[] port = t[2].Split(':');
            Expect(port.Length == 1 || int.TryParse(port[1], out index));
            JObject device = Targets(p[1]).Single();
            JObject stream = Matching(device["streams"], "type", "RS232", index).FirstOrDefault();
            if (stream == null || (string)stream["status"]?["state"] != "STREAMING") throw Error("ILLEGAL_ARGUMENT", "RS232 stream " + index + " is not streaming");
            Match m = Regex.Match(p[3], @"^#i2c([rw]) 3 0xA0 0x([0-9A-Fa-f]{2}) 0x([0-9A-Fa-f]{2})(\\r|\r)?$");
            if (m.Success)
            {
                byte[] chip;
                if (!registers.TryGetValue(p[1], out chip)) registers[p[1]] = chip = new byte[256];
                int register = Convert.ToInt32(m.Groups[2].Value, 16);
                if (m.Groups[1].Value == "w") chip[register] = Convert.ToByte(m.Groups[3].Value, 16);
                else
                {
                    int r = nextRequestId++;
                    var data = new JObject { ["device_id"] = device["device_id"], ["rs232_data"] = string.Format("Dev[a0] Reg[{0:x2}] 0x{1:X2}", register, chip[register]), ["stream_idx"] = index };
                    replies[r] = Reply("SUCCESS", r, new JObject { ["rs232"] = new JArray(data) }, null, null);
                    JObject note = Notification(AddEvent((string)device["device_id"], "RS232_RECEIVED", r));
                    Connection[] all;
                    lock (clientsLock) all = clients.ToArray();
                    foreach (Connection c in all) c.Send(note);
                }
            }
            return Reply("SUCCESS", null, null, null, null);
        }

        // layout <name> create size W H | delete | describe | window|surface <i> <delete|position X Y size W H[ target S|black]|target black>
        JObject Layout(string[] t)
        {
            int index = 0;
            Expect(t.Length >= 3);
            JObject layout;
            layouts.TryGetValue(t[1], out layout);
            string kind = t[2].ToLowerInvariant();
            if (kind == "create")
            {
                layouts[t[1]] = layout = new JObject { ["name"] = t[1], ["width"] = Number(t, "size", 1), ["height"] = Number(t, "size", 2),
                    ["window"] = new JObject(), ["surface"] = new JObject() };
                return Reply("SUCCESS", null, new JObject { ["layout"] = layout.DeepClone() }, null, null);
            }
            if (layout == null) throw Error("RESOURCE_NOT_FOUND", "unknown layout: " + t[1]);
            if (kind == "delete") layouts.Remove(t[1]);
            else if (kind == "window" || kind == "surface")
            {
                Expect(t.Length >= 5 && int.TryParse(t[3], out index));
                var parts = (JObject)layout[kind];
                int target = Array.FindIndex(t, w => Is(w, "target")) + 1;
                if (Is(t[4], "delete")) parts.Remove(t[3]);
                else parts[t[3]] = new JObject { ["left"] = Number(t, "position", 1), ["top"] = Number(t, "position", 2), ["width"] = Number(t, "size", 1),
                    ["height"] = Number(t, "size", 2), ["target"] = target > 0 && target < t.Length ? t[target] : null };
            }
            else Expect(kind == "describe");
            return Reply("SUCCESS", null, new JObject { ["layout"] = layout.DeepClone() }, null, null);
        }

        /// <summary>The number n words after keyword, 0 when the keyword is absent.</summary>
        static int Number(string[] t, string keyword, int n)
        {
            int i = Array.FindIndex(t, w => Is(w, keyword)), value = 0;
            Expect(i < 0 || (i + n < t.Length && int.TryParse(t[i + n], out value)));
            return value;
        }

        /// <summary>Resolves a dotted path like nodes[BUTTON:0].configuration.action.value to its parent object.</summary>
        static JObject ResolveParent(JObject device, string path, out string name)
        {
            string[] segments = path.Split('.');
            JToken current = device;
            for (int i = 0; i < segments.Length; i++)
            {
                Match m = Segment.Match(segments[i]);
                var obj = current as JObject;
                bool last = i == segments.Length - 1;
                if (!m.Success || obj == null || obj.Property(m.Groups[1].Value) == null || (last && m.Groups[2].Success))
                    break;
                if (last)
                {
                    name = m.Groups[1].Value;
                    return obj;
                }
                current = obj[m.Groups[1].Value];
                if (m.Groups[2].Success)
                    current = Matching(current, m.Groups[1].Value == "inputs" ? "name" : "type",
                        m.Groups[2].Value, int.Parse(m.Groups[3].Value)).FirstOrDefault();
            }
            throw Error("ILLEGAL_ARGUMENT", "unknown property: " + path);
        }

        static JToken ParseValue(string text)
        {
            bool b;
            long l;
            if (bool.TryParse(text, out b)) return b;
            if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out l)) return l;
            return text;
        }

        static List<JObject> RequireNodes(List<JObject> targets, string type)
        {
            var nodes = targets.Select(d => Matching(d["nodes"], "type", type, 0).FirstOrDefault()).ToList();
            if (nodes.Contains(null)) throw Error("ILLEGAL_ARGUMENT", "device has no " + type + " node");
            return nodes;
        }

        // Call with sync held. The device goes off line and comes back, announcing its identity again.
        void Reboot(JObject device)
        {
            Obj(device, "status")["active"] = false;
            PushDeviceEvent(device, "DEVICE_DISCONNECTED");
            Obj(device, "status")["active"] = true;
            PushDeviceEvent(device, "DEVICE_CONNECTED");
            PushDeviceEvent(device, "IdentityChanged");
        }

        // Call with sync held.
        void PushDeviceEvent(JObject device, string eventType)
        {
            int r = nextRequestId++;
            JObject reply = DevicesReply(new[] { device });
            reply["request_id"] = r;
            replies[r] = reply;
            JObject note = Notification(AddEvent((string)device["device_id"], eventType, r));
            Connection[] all;
            lock (clientsLock) all = clients.ToArray();
            foreach (Connection c in all) c.Send(note);
        }

        JObject AddEvent(string deviceId, string eventType, int requestId)
        {
            var e = new JObject
            {
                ["device_id"] = deviceId == null ? JValue.CreateNull() : new JValue(deviceId),
                ["event_id"] = nextEventId++,
                ["event_type"] = eventType,
                ["timestamp"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                ["request_id"] = requestId
            };
            events.Add(e);
            return e;
        }

        List<JObject> Targets(string target)
        {
            IEnumerable<JObject> all = devices.OfType<JObject>();
            switch (target.ToUpperInvariant())
            {
                case "ALL": return all.ToList();
                case "ALL_TX": return all.Where(d => (bool?)d["identity"]?["is_transmitter"] == true).ToList();
                case "ALL_RX": return all.Where(d => (bool?)d["identity"]?["is_receiver"] == true).ToList();
            }
            JObject device = Find(target);
            if (device == null) throw Error("RESOURCE_NOT_FOUND", "unknown device: " + target);
            return new List<JObject> { device };
        }

        JObject Find(string deviceId)
        {
            return devices.OfType<JObject>().FirstOrDefault(d =>
                string.Equals((string)d["device_id"], deviceId, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Elements of the array whose [key] equals value (case-insensitive, null = any) and index equals index (null = any).</summary>
        static IEnumerable<JObject> Matching(JToken array, string key, string value, int? index)
        {
            return (array as JArray ?? new JArray()).OfType<JObject>().Where(e =>
                (value == null || string.Equals((string)e[key], value, StringComparison.OrdinalIgnoreCase)) &&
                (index == null || (int?)e["index"] == index));
        }

        /// <summary>parent[name] as an object, created if missing or null.</summary>
        static JObject Obj(JObject parent, string name)
        {
            var o = parent[name] as JObject;
            if (o == null) parent[name] = o = new JObject();
            return o;
        }

        static JObject DevicesReply(IEnumerable<JObject> list)
        {
            var result = new JObject { ["devices"] = new JArray(list.Select(d => d.DeepClone())) };
            return Reply("SUCCESS", null, result, null, null);
        }

        static JObject Notification(JObject e)
        {
            return Reply("NOTIFICATION", null, new JObject { ["events"] = new JArray(e.DeepClone()) }, null, null);
        }

        static JObject Reply(string status, int? requestId, JToken result, string code, string message)
        {
            return new JObject
            {
                ["status"] = status,
                ["request_id"] = requestId.HasValue ? new JValue(requestId.Value) : JValue.CreateNull(),
                ["result"] = result ?? JValue.CreateNull(),
                ["error"] = code == null ? (JToken)JValue.CreateNull() : new JObject { ["error"] = code, ["message"] = message }
            };
        }

        static bool Is(string word, string expected)
        {
            return string.Equals(word, expected, StringComparison.OrdinalIgnoreCase);
        }

        static void Expect(bool wellFormed)
        {
            if (!wellFormed) throw Error("INVALID_COMMAND", "malformed arguments");
        }

        static CommandException Error(string code, string message)
        {
            return new CommandException(code, message);
        }

        /// <summary>Splits on blanks into at most n parts; the last part keeps the rest of the line.</summary>
        static string[] SplitN(string line, int n)
        {
            var parts = new List<string>();
            string rest = line.Trim();
            while (rest.Length > 0 && parts.Count < n - 1)
            {
                int i = rest.IndexOfAny(new[] { ' ', '\t' });
                if (i < 0) break;
                parts.Add(rest.Substring(0, i));
                rest = rest.Substring(i).TrimStart();
            }
            if (rest.Length > 0) parts.Add(rest);
            return parts.ToArray();
        }

        sealed class CommandException : Exception
        {
            public readonly string Code;
            public CommandException(string code, string message) : base(message) { Code = code; }
        }

        sealed class Connection
        {
            static readonly JsonSerializerSettings Ascii = new JsonSerializerSettings
            {
                Formatting = Formatting.None, StringEscapeHandling = StringEscapeHandling.EscapeNonAscii
            };
            readonly TcpClient tcp;
            readonly object writeLock = new object();
            public readonly NetworkStream Stream;
            public volatile bool Async;

            public Connection(TcpClient tcp)
            {
                this.tcp = tcp;
                Stream = tcp.GetStream();
            }

            /// <summary>Writes one JSON line; a line is never interleaved with another; errors of a gone client are ignored.</summary>
            public void Send(JObject message)
            {
                byte[] bytes = Encoding.ASCII.GetBytes(JsonConvert.SerializeObject(message, Ascii) + "\r\n");
                lock (writeLock)
                {
                    try { Stream.Write(bytes, 0, bytes.Length); }
                    catch (IOException) { }
                    catch (ObjectDisposedException) { }
                }
            }

            public void Close()
            {
                try { tcp.Close(); } catch (Exception) { }
            }
        }
    }
}
