// Stands in for the phone's platform: runs FenroTo, prints each screen and reads one command a line.
using FenroTo.Host;

var session = HostSession.Start();
session.Run("show");
Console.WriteLine("commands: show, tab <title>, tap <text>, refresh, enter <text>, pick <index>, toggle, back, resume, wait <seconds>, quit");
while (Console.ReadLine() is { } line && session.Run(line))
{
}
