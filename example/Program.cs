using System;

namespace GGJ21.Example
{
    /// <summary>
    /// Starts a round and reads the player's moves, one a line, from standard input. An optional
    /// argument seeds Random.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var host = Host.Build(args.Length > 0 ? int.Parse(args[0]) : (int?) null);
            host.Settle();
            Console.WriteLine(host.State());

            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                if (line.Trim().Length == 0) continue;
                Console.WriteLine("> " + line.Trim());
                Console.WriteLine(host.Do(line));
            }
        }
    }
}
