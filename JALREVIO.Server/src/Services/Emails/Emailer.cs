/*
 * Routes each email request to the first handler whose SupportsEvent accepts its event name, but
 * only when an SMTP host is configured; otherwise it logs and returns an empty result.
 */
using Serilog;

namespace JALREVIO.Server.Services.Emails
{
	public class Emailer : IEmailer
	{
		private readonly IHandleEmails[] _handlers;
		private readonly IConfiguration _config;

		public Emailer(
				IEnumerable<IHandleEmails> handlers,
				IConfiguration config)
		{
			_handlers = handlers.ToArray();
			_config = config;
		}

		public bool IsEnabled() => !string.IsNullOrEmpty(_config["SMTP:Host"]);

		public async Task<EmailSendResult> SendEmail(EmailContext context)
		{
			if (IsEnabled())
			{
				// Handler order decides which one wins when several accept the same event; no
				// match throws.
				var handler = _handlers.FirstOrDefault(h => h.SupportsEvent(context.EmailEventName))
						?? throw new InvalidOperationException("No email handler found for event " + context.EmailEventName);
				return await handler.SendEmail(context);
			}
			Log.Debug("Email sending is disabled. Skipping email for event {EmailEventName}", context.EmailEventName);
			return new EmailSendResult();
		}
	}
}
