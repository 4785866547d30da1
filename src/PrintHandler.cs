/*
 * Formats a ticket as plain text lines (heading, game, ticket number, draw and ticket times, one
 * line per detail, total and barcode) and sends the whole text to TicketPrinter.Print in one call.
 */
using Models;
using Static;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Assets.scripts.Print
{
    public class PrintHandler : MonoBehaviour
    {
        public void PrintTicket(string title, long ticketNo, DateTime drawTime, DateTime ticketTime, decimal amount, List<TicketPost_Request.TicketDetails> details, string barcode, bool isReprint, bool isCancelled, GameType gameType)
        {
            var ticket = new StringBuilder();
            // With title "LC12", isReprint true and isCancelled false, the heading is "*** LC12
            // REPRINT ***". When both flags are set, REPRINT comes before CANCELLED.
            ticket.AppendLine("*** " + title + (isReprint ? " REPRINT" : "") + (isCancelled ? " CANCELLED" : "") + " ***");
            ticket.AppendLine("Game: " + gameType);
            ticket.AppendLine("Ticket No: " + ticketNo);
            // HH is the 24-hour clock. The draw is shown to the minute, the ticket time to the
            // second.
            ticket.AppendLine("Draw: " + drawTime.ToString("dd-MM-yyyy HH:mm"));
            ticket.AppendLine("Time: " + ticketTime.ToString("dd-MM-yyyy HH:mm:ss"));
            // A null details list throws here, before anything is printed.
            foreach (var detail in details)
            {
                // Number "7", Quantity 3 and Amount 30 print as "7 x 3 = 30.00". The decimal
                // separator follows the current culture.
                ticket.AppendLine(detail.Number + " x " + detail.Quantity + " = " + detail.Amount.ToString("0.00"));
            }
            // The amount is printed as passed in, not summed from the detail lines.
            ticket.AppendLine("Amount: " + amount.ToString("0.00"));
            // The barcode is appended last, with no line break after it.
            ticket.Append(barcode);
            TicketPrinter.Print(ticket.ToString());
        }
    }
}
