// Does the host's part: loads the plug-in DLL, finds its encoder by the attribute and the
// interface, and runs one direction.
//   get TEXT          prints GetEncode(TEXT)
//   post TEXT FILE    writes PostEncode(TEXT) to FILE
//   decode FILE       prints Decode of FILE's bytes
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using webRequest;

Assembly plugin = Assembly.LoadFrom(Path.Combine(AppContext.BaseDirectory, "DataEncoder.dll"));
Type type = plugin.GetTypes().Single(t => typeof(IDataEncoder).IsAssignableFrom(t)
    && t.GetCustomAttribute<DataEncoderAttribute>() != null);
DataEncoderAttribute info = type.GetCustomAttribute<DataEncoderAttribute>()!;
var encoder = (IDataEncoder)Activator.CreateInstance(type)!;
Console.Error.WriteLine($"{info.Name} ({info.Author})");

switch (args)
{
    case ["get", var text]:
        Console.WriteLine(encoder.GetEncode(text));
        break;
    case ["post", var text, var file]:
        File.WriteAllBytes(file, encoder.PostEncode(text));
        break;
    case ["decode", var file]:
        Console.WriteLine(encoder.Decode(File.ReadAllBytes(file)));
        break;
    default:
        Console.Error.WriteLine("usage: get TEXT | post TEXT FILE | decode FILE");
        return 1;
}
return 0;
