/*
 * Email handler that sends a context and says which named events it supports.
 */
namespace JALREVIO.Server.Services.Emails
{
    public interface IHandleEmails
    {
        Task<EmailSendResult> SendEmail(EmailContext context);
        bool SupportsEvent(string emailEventName);
    }
}
