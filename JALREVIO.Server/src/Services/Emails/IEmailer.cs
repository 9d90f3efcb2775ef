/*
 * Reports whether sending is enabled and sends an email context asynchronously.
 */
namespace JALREVIO.Server.Services.Emails
{
    public interface IEmailer
    {
        bool IsEnabled();
        Task<EmailSendResult> SendEmail(EmailContext context);
    }
}
