/*
 * Subclasses MailKit's SmtpClient to collect every recipient the server refuses, together with the
 * server's response, so callers can check individual addresses after a send.
 */
using MailKit.Net.Smtp;
using MimeKit;

namespace JALREVIO.Server.Services.Emails;

public sealed class RecipientTrackingSmtpClient  : SmtpClient
{
    public List<(MailboxAddress Mailbox, SmtpResponse response)> RejectedRecipients { get; } = new();

    protected override void OnRecipientNotAccepted(MimeMessage message, MailboxAddress mailbox, SmtpResponse response)
    {
        RejectedRecipients.Add((mailbox, response));
    }

    public bool IsRejected(MailboxAddress mailbox)
    {
        // Matches on the address alone, ignoring case and display name, so any recorded rejection
        // of that address counts.
        return RejectedRecipients.Any(r =>
            string.Equals(r.Mailbox.Address, mailbox.Address, StringComparison.OrdinalIgnoreCase));
    }
}
