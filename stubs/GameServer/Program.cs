// Stands in for the DY game server: runs the load balancer and the game server until standard input closes.
using System;

static class Program
{
    public static void Main(string[] args)
    {
        GameServer server = new GameServer();
        server.Start();
        Console.WriteLine("GameServer: load balancer 127.0.0.1:" + GameServer.LoadBalancePort + ", game server 127.0.0.1:" + server.GamePort + ". Close standard input (Ctrl+D) to stop.");
        while (Console.In.ReadLine() != null) { }
        server.Stop();
        Console.WriteLine("GameServer: stopped.");
    }
}
