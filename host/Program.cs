// The start: runs the app on the Android stand-in and reads typed user actions from standard input, one a line,
// printing the screen after each (the commands are listed in Driver.cs and the README).
using System;
using System.Collections.Generic;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string app = null, resources = null, data = null;
            var extras = new List<string>();
            var installed = new List<string>();
            // Arguments are read in pairs of flag and value, and a flag with no value after it
            // becomes "?", which falls to the usage message and exit code 2; for example, "--app
            // a.dll --res" stops at "--res".
            for (int i = 0; i < args.Length; i += 2)
            {
                switch (i + 1 < args.Length ? args[i] : "?")
                {
                    case "--app": app = args[i + 1]; break;
                    case "--res": resources = args[i + 1]; break;
                    case "--data": data = args[i + 1]; break;
                    case "--extra": extras.Add(args[i + 1]); break;
                    case "--installed": installed.Add(args[i + 1]); break;
                    default:
                        Console.Error.WriteLine("usage: Host [--app APP.dll] [--res RESOURCES] [--data DATA] [--extra KEY=VALUE]... [--installed PACKAGE]...");
                        return 2;
                }
            }
            System.Reflection.Assembly appAssembly;
            // Only an IOException from loading the app is reported, with exit code 1; any other
            // exception from LoadApp is not caught here.
            try
            {
                appAssembly = Driver.LoadApp(app);
            }
            catch (System.IO.IOException e)
            {
                Console.Error.WriteLine("cannot load the app (give its assembly with --app): " + e.Message);
                return 1;
            }
            var driver = new Driver(appAssembly, resources, data);
            // Each --installed package is installed in the order given, before Start runs.
            installed.ForEach(driver.Install);
            Console.WriteLine(driver.Start(extras.ToArray()));
            string line;
            // The loop ends at the end of input or at a line that is "quit" apart from surrounding
            // whitespace, and both give exit code 0; blank lines are skipped.
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                if (line.Trim().Length == 0) continue;
                // When input comes from a file or pipe, the command is echoed so the output shows
                // each command above the screen it produced.
                if (Console.IsInputRedirected) Console.WriteLine("> " + line.Trim());
                Console.WriteLine(driver.Do(line));
            }
            return 0;
        }
    }
}
