// Stand-in for the ticket printer, a device: it writes the ticket that it is given to standard output.
using System;

public static class TicketPrinter
{
    public static void Print(string ticket)
    {
        Console.WriteLine(ticket);
    }
}
