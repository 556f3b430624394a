// Stand-in for the simulator's interface program, which can't be had here. It writes fields of
// the shared memory blocks (namespace MemoryMap), as the interface does, and listens for the UDP
// messages the instruments send it (InstrumentConnection.sendClientData).
//   mono InterfaceStub.exe Block.Field=value ...    e.g. AnnunciatorData.CWL3=1 MiscData.Simulator=A320
//   mono InterfaceStub.exe --listen ADDRESS PORT    prints each message received, until stopped
using System;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using MemoryMap;

static class Program
{
    static int Main(string[] args)
    {
        if (args.Length == 3 && args[0] == "--listen")
        {
            using (UdpClient server = new UdpClient(new IPEndPoint(IPAddress.Parse(args[1]), int.Parse(args[2]))))
            {
                IPEndPoint sender = null;
                while (true)
                {
                    Console.WriteLine(Encoding.ASCII.GetString(server.Receive(ref sender)));
                }
            }
        }

        int failed = 0;
        foreach (string arg in args)
        {
            int equals = arg.IndexOf('=');
            string[] parts = equals < 0 ? new string[0] : arg.Substring(0, equals).Split('.');
            Type block = parts.Length == 2 ? typeof(EngineData).Assembly.GetType("MemoryMap." + parts[0]) : null;
            FieldInfo field = block == null ? null : block.GetNestedType("Fields").GetField(parts[1]);
            if (field == null)
            {
                Console.Error.WriteLine(arg + ": not a field of a block (Block.Field=value)");
                failed++;
                continue;
            }
            BindingFlags statics = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;
            block.GetMethod("openOrCreate", statics).Invoke(null, null);
            block.GetMethod("initialize", statics).Invoke(null, null);
            block.GetMethod("read", statics).Invoke(null, null);
            object data = block.GetField("data", statics).GetValue(null);
            string value = arg.Substring(equals + 1);
            field.SetValue(data, field.FieldType == typeof(string) ? (object)value : double.Parse(value, CultureInfo.InvariantCulture));
            block.GetMethod("write", statics).Invoke(null, null);
            Console.WriteLine(arg);
        }
        return failed;
    }
}
