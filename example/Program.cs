// Plays the part of the trading program that loads the DLLs: calls one part's AMDispatcher with the
// other six arguments and prints the reply.
using System;

class Program
{
    static int Main(string[] args)
    {
        if (args.Length != 7)
        {
            Console.Error.WriteLine("usage: example NORRIRIA|DRATAVAN|QUATATRO api_key api_secret api_name api_data br_code version");
            return 2;
        }
        switch (args[0])
        {
            case "NORRIRIA":
                Console.WriteLine(NORRIRIA.Main.AMDispatcher(args[1], args[2], args[3], args[4], args[5], args[6]));
                return 0;
            case "DRATAVAN":
                Console.WriteLine(new DRATAVAN.Main().AMDispatcher(args[1], args[2], args[3], args[4], args[5], args[6]));
                return 0;
            case "QUATATRO":
                Console.WriteLine(QUATATRO.Main.AMDispatcher(args[1], args[2], args[3], args[4], args[5], args[6]));
                return 0;
        }
        Console.Error.WriteLine("unknown part: " + args[0]);
        return 2;
    }
}
