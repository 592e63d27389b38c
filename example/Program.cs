// The example host: builds the scene, then reads one command a line from standard input (see README).
using System;

Host.Start();
Console.WriteLine("ready: mouse X Y | down/up left|right|KEY | scroll DY | pinch M | pan DX DY | frames N | show");
string line;
while ((line = Console.ReadLine()) != null)
{
    try
    {
        var output = Host.Run(line);
        if (output.Length > 0) Console.WriteLine(output);
    }
    catch (Exception e) when (e is ArgumentException or FormatException or IndexOutOfRangeException)
    {
        Console.WriteLine(e.Message);
    }
}
