// Stands in for the DY TV platform (launcher, sign-in, controllers, billing): starts the game and talks to it over its standard input and output.
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;

class Program
{
    static Process Game;
    static bool IsDev2Connect = false;

    static int Main(string[] args)
    {
        if (args.Length < 1)
        {
            Console.WriteLine("usage: DyPlatform <userID> [game command...]");
            return 1;
        }
        ProcessStartInfo info = new ProcessStartInfo("dotnet");
        if (args.Length > 1)
        {
            info.FileName = args[1];
            for (int i = 2; i < args.Length; i++)
                info.ArgumentList.Add(args[i]);
        }
        else
            info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "SwimFish.dll"));
        info.UseShellExecute = false;
        info.RedirectStandardInput = true;
        info.RedirectStandardOutput = true;
        info.StandardInputEncoding = new UTF8Encoding(false);
        info.StandardOutputEncoding = Encoding.UTF8;
        Game = Process.Start(info);

        Send("UserID=" + args[0]);
        Send("UserDYID=" + args[0]);
        Send("Status=1,Connect");

        Thread input = new Thread(ReadConsole);
        input.IsBackground = true;
        input.Start();

        string line;
        while ((line = Game.StandardOutput.ReadLine()) != null)
        {
            Console.WriteLine(line);
            if (line == "FIFO>0,GetTicket")
                Send("Ticket=" + Guid.NewGuid().ToString("N"));
            else if (line == "FIFO>0,Recharge")
                Console.WriteLine("platform: recharge is not paid");
        }
        Game.WaitForExit();
        return Game.ExitCode;
    }

    static void ReadConsole()
    {
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line == string.Empty)
                continue;
            if (line.StartsWith("text "))
                Send("Input=" + line.Substring(5));
            else if (line.StartsWith("2 "))
            {
                if (IsDev2Connect)
                    Send("Cmd=2," + line.Substring(2).Trim());
                else
                {
                    IsDev2Connect = true;
                    Send("Status=2,Connect");
                }
            }
            else
                Send("Cmd=1," + line);
        }
        // console closed: let the game end, else stop it
        lock (Game)
        {
            Game.StandardInput.Close();
        }
        if (!Game.WaitForExit(5000))
            Game.Kill(true);
    }

    static void Send(string line)
    {
        lock (Game)
        {
            try
            {
                Game.StandardInput.WriteLine(line);
                Game.StandardInput.Flush();
            }
            catch (Exception)
            {
            }
        }
    }
}
