// Phone stand-in: the console program. It starts the app and reads commands line by line from
// standard input, typed or piped: show, type N text, tap N, check N, tab N, refresh, back, quit.
// When a dialog is open, the next line chooses its button.
using PhoneHost;

var phone = new Phone();
phone.Start();
while (true)
{
    if (!Console.IsInputRedirected) Console.Write("> ");
    var line = Console.ReadLine();
    if (line == null) break;
    if (Console.IsInputRedirected) Console.WriteLine("> " + line);
    if (!phone.Run(line)) break;
}
