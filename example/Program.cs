// The start: the host's part of the game client and no more. Arguments: host, port, player id and
// the path of the card table. Each line of standard input names a public member of
// BalanceArenaMgr: a method and its arguments as JSON values, or a field, alone to print it or
// with a JSON value to set it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using CrystalNetClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

static class Program {
    static void Main(string[] args) {
        RefBalanceCard.Load(args[3]);
        PluginSingleton<PlayerInforMgr>.Instance.playerInfo.id = long.Parse(args[2]);
        Session.session.Connect(args[0], int.Parse(args[1]));
        BalanceArenaMgr mgr = PluginSingleton<BalanceArenaMgr>.Instance;
        mgr.Init();
        string line;
        while ((line = Console.ReadLine()) != null) {
            if (line.Trim().Length == 0)
                continue;
            try {
                Func<object> shown = Run(mgr, line.Trim());
                // as the game's frame loop would, hand on every packet that has arrived
                Thread.Sleep(300);
                NetworkPacket packet;
                while ((packet = Session.session.Receive()) != null)
                    PluginSingleton<ProtolHandler>.Instance.HandlePacket(packet);
                Console.WriteLine(JsonConvert.SerializeObject(shown()));
            } catch (Exception e) {
                Console.WriteLine("error: " + (e is TargetInvocationException ? e.InnerException : e).Message);
            }
        }
        mgr.Clear();
    }

    // Runs one line; what it returns gives what is printed once the packets are handed on.
    static Func<object> Run(BalanceArenaMgr mgr, string line) {
        string name = line.Split(' ')[0];
        JsonTextReader reader = new JsonTextReader(new StringReader(line.Substring(name.Length))) { SupportMultipleContent = true };
        List<JToken> values = new List<JToken>();
        while (reader.Read())
            values.Add(JToken.ReadFrom(reader));
        FieldInfo field = typeof(BalanceArenaMgr).GetField(name);
        if (field != null && values.Count <= 1) {
            if (values.Count == 1)
                field.SetValue(mgr, values[0].ToObject(field.FieldType));
            return () => field.GetValue(mgr);
        }
        MethodInfo method = typeof(BalanceArenaMgr).GetMethods().FirstOrDefault(m => m.Name == name && m.GetParameters().Length == values.Count);
        if (method == null)
            throw new ArgumentException("no member " + name + " that takes " + values.Count + " values");
        object[] arguments = method.GetParameters().Select((p, i) => values[i].ToObject(p.ParameterType)).ToArray();
        object value = method.Invoke(mgr, arguments);
        return () => value;
    }
}
