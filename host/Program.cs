/*
 * Starts the console host: it chooses the data folder and starts a Phone with an app factory. It
 * prints the first screen, then hands each typed line to Commands until input ends or a command
 * returns false.
 */
using System;
using System.IO;

namespace CYDARA.Host
{
    // The start: the app on a text "phone". Data folder: first argument, else CYDARA_DATA, else ~/.cydara.
    public static class Program
    {
        public static int Main(string[] args)
        {
            var dataDir = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("CYDARA_DATA");
            // An empty argument or environment variable also falls back to ~/.cydara, since
            // IsNullOrEmpty covers both.
            if (string.IsNullOrEmpty(dataDir))
                dataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".cydara");
            return Run(dataDir, () => new CYDARA.App());
        }

        public static int Run(string dataDir, Func<Xamarin.Forms.Application> createApp)
        {
            // The phone is disposed when Run returns, on either way out of the loop.
            using var phone = Phone.Start(dataDir, createApp);
            var commands = new Commands(phone);
            Console.WriteLine(phone.Screen());
            Console.WriteLine("(type help for the commands)");
            string line;
            while (true)
            {
                Console.Write("> ");
                // End of input, a null from ReadLine as at the end of a piped file, quits the
                // phone before leaving; a false from Commands.Run leaves without calling Quit.
                if ((line = Console.ReadLine()) == null) { phone.Quit(); break; }
                // With piped input the command is echoed, so the transcript shows each command
                // after its prompt.
                if (Console.IsInputRedirected) Console.WriteLine(line);
                if (!commands.Run(line, Console.Out)) break;
            }
            return 0;
        }
    }
}
