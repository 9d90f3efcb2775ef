using Fluid;
using JALREVIO.Server.Data;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Emails;
using JALREVIO.Shared.Entities;
using JALREVIO.Shared.Others;
using MailKit;
using MailKit.Net.Smtp;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using MimeKit;
using Serilog;
using System.Text.RegularExpressions;
using ILogger = Serilog.ILogger;

namespace JALREVIO.Server.Services.Emails
{
	public abstract class BaseEmailHandler
	{
		private static readonly FluidParser _parser = new();
		private static readonly TemplateOptions _fluidOptions = new();

		//https://www.iana.org/assignments/smtp-enhanced-status-codes/smtp-enhanced-status-codes.xhtml#smtp-enhanced-status-codes-1
		private static readonly Regex EnhancedStatusCode = new(@"^[245]\.\d{1,3}\.\d{1,3}");

		private readonly ApplicationDbContext _ctx;
		private readonly IConfiguration _configuration;
		private readonly RecipientTrackingSmtpClient _smtpClient;
		private readonly IHttpContextAccessor _httpContextAccessor;

		public abstract bool SupportsEvent(string emailEventName);

		public abstract Task<EmailSendResult> SendEmail(EmailContext context);

		protected BaseEmailHandler(
				ApplicationDbContext ctx,
				IConfiguration configuration,
				RecipientTrackingSmtpClient smtpClient,
				IHttpContextAccessor httpContextAccessor)
		{
			_ctx = ctx;
			_configuration = configuration;
			_smtpClient = smtpClient;
			_httpContextAccessor = httpContextAccessor;

			// This registration goes into the shared static options, so it runs again for every
			// handler instance. RenderBody uses its own options and does not read them.
			_fluidOptions.MemberAccessStrategy.Register<MeasureEmailDTO>();
		}

		protected async Task<EmailSendResult> Send(
				List<(string Name, string Email)> recipients,
				string subject,
				string body,
				List<(string filePath, string contentType)> attachments,
				List<(string Name, string Email)>? ccRecipients = null)
		{
			var result = new EmailSendResult();
			try
			{
				var message = new MimeMessage();
				message.From.Add(new MailboxAddress(Branding.AppName(_configuration["Branding"]), _configuration["SMTP:Sender"]!));
				foreach (var (name, email) in recipients)
				{
					var mailbox = TryCreateMailbox(name, email, result);
					if (mailbox != null) message.To.Add(mailbox);
				}

				foreach (var (name, email) in ccRecipients ?? [])
				{
					var mailbox = TryCreateMailbox(name, email, result);
					if (mailbox != null) message.Cc.Add(mailbox);
				}

				// Nothing is sent when no usable address is left, but invalid ones are still saved
				// as address errors.
				if (message.To.Count == 0 && message.Cc.Count == 0)
				{
					//alle Adressen waren ungültig: nicht versuchen etwas zu versenden
					await SaveLastEmailErrors(result);
					return result;
				}

				message.Subject = subject;

				// create email builder and add body from provided text
				var builder = new BodyBuilder { TextBody = body };

				// Handle attachments
				foreach (var attachment in attachments)
				{
					var filePath = attachment.filePath;
					var attachmentContentType = attachment.contentType;

					// use attachmentContentType if the email-client does not detect the correct content type
					if (string.IsNullOrEmpty(attachmentContentType) || !ContentType.TryParse(attachmentContentType, out var contentType) || contentType == null)
					{
						builder.Attachments.Add(filePath);
					}
					else
					{
						// Sets the attachment file name only when the parsed type has none.
						contentType.Name ??= Path.GetFileName(filePath);
						builder.Attachments.Add(filePath, contentType);
					}
				}
				message.Body = builder.ToMessageBody();

				// get SMTP settings from configuration
				var smtpHost = _configuration["SMTP:Host"] ?? throw new InvalidOperationException("SMTP:Host is not configured.");
				// Port defaults to 25 when not configured; a non-numeric value throws and is
				// rethrown by the outer catch.
				var smtpPort = int.Parse(_configuration["SMTP:Port"] ?? "25");
				var smtpUsername = _configuration["SMTP:Username"];

				// RejectedRecipients persists on the shared client across calls, so it is cleared
				// before this conversation; otherwise rejections from an earlier send would be
				// reported again.
				_smtpClient.RejectedRecipients.Clear();
				try
				{
					// Auto lets MailKit choose TLS or STARTTLS from the port and what the server
					// offers.
					await _smtpClient.ConnectAsync(smtpHost, smtpPort, MailKit.Security.SecureSocketOptions.Auto);
					// Authentication is skipped when no username is set; a missing password is
					// sent as an empty string.
					if (!string.IsNullOrEmpty(smtpUsername))
						await _smtpClient.AuthenticateAsync(smtpUsername, _configuration["SMTP:Password"] ?? "");

					await _smtpClient.SendAsync(message);
					// Accepted is filled only after SendAsync returns; if it throws, no address
					// counts as accepted.
					foreach (var mailbox in message.To.Mailboxes.Concat(message.Cc.Mailboxes))
					{
						if (!_smtpClient.IsRejected(mailbox))
							result.Accepted.Add(mailbox.Address);
					}
				}
				catch (SmtpCommandException) when (message.To.Mailboxes.Concat(message.Cc.Mailboxes).All(_smtpClient.IsRejected))
				{
					//jeder Empfänger wurde einzeln abgelehnt: das ist das Ergebnis der Zustellungsversuche, kein Serverfehler
				}
				catch (SmtpCommandException ex)
				{
					result.ServerError = $"{(int)ex.StatusCode} {ex.Message}";
					Log.Error("Sending mail failed, SMTP server replied: {Reason}, recipients: {recipients}", result.ServerError, recipients);
				}
				catch (Exception ex)
				{
					result.ServerError = ex.Message;
					Log.Error("Sending mail failed: {Reason}, recipients: {recipients}", result.ServerError, recipients);
				}
				finally
				{
					if (_smtpClient.IsConnected)
					{
						try
						{
							await _smtpClient.DisconnectAsync(true);
						}
						catch (Exception ex)
						{
							Log.Warning(ex, "Disconnecting from SMTP server failed");
						}
					}
				}

				//die im Gespräch abgelehnten Empfänger nachmelden
				foreach (var (mailbox, smtpResponse) in _smtpClient.RejectedRecipients)
				{
					AddRejected(result, mailbox.Name ?? "", mailbox.Address, $"{(int)smtpResponse.StatusCode} {smtpResponse.Response}", IsAddressError(smtpResponse));
				}

				await SaveLastEmailErrors(result);
				return result;
			}
			catch (Exception ex)
			{
				Log.Error(ex, "Unexpected error while sending mail to {recipients}", recipients);
				// Errors thrown here escape the inner handlers, for example a missing SMTP:Host or
				// an invalid port, and reach the caller.
				throw;
			}
		}

		/// <summary>
		/// erzeugt eine gültige Mailadresse, ungültige Adressen (Namen mit Kommas, Klammern ...) werden als abgelehnt gemeldet und übersprungen
		/// </summary>
		private static MailboxAddress? TryCreateMailbox(string name, string email, EmailSendResult result)
		{
			try
			{
				return new MailboxAddress(name, email);
			}
			catch (MimeKit.ParseException)
			{
				//ungültige Adressen sind kein Serverfehler – sie werden einzeln gemeldet und übersprungen
				AddRejected(result, name, email, "Ungültige E-Mail-Adresse", isAddressError: true);
				return null;
			}
		}

		/// <param name="isAddressError">true bei Fällen, die die Adresse betreffen. Diese werden als "Reason" gespeichert und den Nutzenden rückgemeldet. Andere Fälle werden nur geloggt, weil sie nur z.B. ein Problem des SMTP-Servers anzeigen oder nicht an den Nutzer bzw. die Nutzerin gemeldet werden können.</param>
		private static void AddRejected(EmailSendResult result, string name, string email, string reason, bool isAddressError)
		{
			result.Rejected.Add(new RejectedRecipient(Name: name, Email: email, Reason: reason, IsAddressError: isAddressError));
			if (isAddressError)
			{
				Log.Warning("Mail recipient rejected: {Name} <{Email}>: {Reason}", name, email, reason);
			}
			else
			{
				Log.Error("Mail recipient rejected for a reason other than the address: {Name} <{Email}>: {Reason}", name, email, reason);
			}
		}

		/// <summary>
		/// Adressfehler (falsche oder ungültige E-Mail-Adresse) haben Antworten mit Enhanced-Status-Codes der 
		/// 5.1.x (Adresse) oder 5.2.x (Mailbox) Klasse oder die Antworten 550/553/551; alles andere ist z.B. ein Serverfehler.
		/// <see cref="https://www.rfc-editor.org/rfc/rfc5321#section-4.2.3">SMTP-RFC Abschnitt 4.3.2</see>
		/// </summary>
		private static bool IsAddressError(SmtpResponse response)
		{
			// An enhanced code in the reply text, for example "5.1.1", takes precedence over the
			// basic reply code. Without one, only 550, 551 and 553 count as address errors.
			var code = EnhancedStatusCode.Match(response.Response);
			return code.Success
					? code.Value.StartsWith("5.1.") || code.Value.StartsWith("5.2.")
					: (int)response.StatusCode is 550 or 551 or 553;
		}

		/// <summary>
		/// speichert je Person bzw. Benutzerkonto im letzten E-Mail-Versuch beim Server abgelehnte Adressen in <c>LastEmailError</c>
		/// (inkl. Datum); bei erfolgreicher Zustellung wird der Wert gelöscht
		/// </summary>
		private async Task SaveLastEmailErrors(EmailSendResult result)
		{
			// A failure here is logged and swallowed so the send result still reaches the caller.
			try
			{
				// Uses local server time.
				var timestamp = DateTime.Now.ToString("dd.MM.yyyy HH:mm");
				// Only address errors are stored on people and accounts; server-side rejections
				// are only logged.
				foreach (var r in result.Rejected.Where(r => r.IsAddressError))
				{
					var error = timestamp + ": " + r.Reason;
					// Stored text is capped at 1000 characters including the "dd.MM.yyyy HH:mm: "
					// prefix.
					await SetLastEmailError(r.Email, error[..Math.Min(error.Length, 1000)]);
				}

				//zuvor als falsch gemeldete Adressen gelten durch die erfolgreiche Zustellung als korrigiert
				foreach (var email in result.Accepted)
					await SetLastEmailError(email, null);
			}
			catch (Exception ex)
			{
				Log.Error(ex, "Saving last email errors failed");
			}
		}

		private async Task SetLastEmailError(string email, string? error)
		{
			// The "Department" query filter is bypassed so that persons outside the current filter
			// are updated too. Email matching follows the database collation.
			await _ctx.Persons.IgnoreQueryFilters(["Department"]).Where(p => p.Email == email)
					.ExecuteUpdateAsync(s => s.SetProperty(p => p.LastEmailError, error));
			await _ctx.Users.Where(u => u.Email == email)
					.ExecuteUpdateAsync(s => s.SetProperty(u => u.LastEmailError, error));
		}

		/// <summary>
		/// entfernt CC-Empfänger, die auch TO-Empfänger sind (Adressen-Vergleich ohne Groß/Kleinschreibung)
		/// </summary>
		protected static List<(string Name, string Email)> RemoveDuplicateCc(List<(string Name, string Email)> recipients, List<(string Name, string Email)> ccRecipients)
		{
			// DistinctBy keeps the first Cc entry for each address, ignoring case.
			return ccRecipients
					.Where(cc => !recipients.Any(r => string.Equals(r.Email, cc.Email, StringComparison.OrdinalIgnoreCase)))
					.DistinctBy(cc => cc.Email.ToLowerInvariant())
					.ToList();
		}

		/// <summary>
		/// schreibt im Protokoll nur Adressen auf, bei denen beim SMTP-Server ein OK zurückkam
		/// Abgelehnte Adressen werden gesondert aufgeführt.
		/// </summary>
		protected static string ProtocolRecipients(List<(string Name, string Email)> recipients, List<(string Name, string Email)> ccRecipients, EmailSendResult result)
		{
			// Accepted compares without case, so entries keep their given spelling in the
			// protocol.
			var to = recipients.Select(r => r.Email).Where(result.Accepted.Contains).ToList();
			var cc = ccRecipients.Select(r => r.Email).Where(result.Accepted.Contains).ToList();
			return string.Join(", ", to)
					+ (cc.Count > 0 ? "; CC: " + string.Join(", ", cc) : "")
					+ (result.Rejected.Count > 0 ? "; Abgelehnt: " + string.Join(", ", result.Rejected.Select(r => r.Email)) : "");
		}

		protected string? GetTemplateFromDB(string EmailEventName)
				=> _ctx.EmailTemplates.FirstOrDefault(t => t.EventName == EmailEventName && t.Active == true)?.FluidTemplate;

		/// <summary>
		/// Since we don't know the application URL ahead of time, we can fetch it from the current HTTP request.
		/// Throws if there is no active HTTP request.
		/// </summary>
		protected string GetApplicationUrl()
		{
			var request = _httpContextAccessor.HttpContext?.Request
					?? throw new InvalidOperationException("No active HTTP request. Cannot determine application URL.");
			return $"{request.Scheme}://{request.Host}{request.PathBase}";
		}

		/// <summary>
		/// Render the <paramref name="model"/> in a fluid <paramref name="templateString"/> and return the rendered body.
		/// Unsafe member access strategy is used so that members of the model can be accessed without registration.
		/// </summary>
		/// <param name="model">the model which will be rendered in the template</param>
		protected string RenderBody(object model, string templateString)
		{
			var options = new TemplateOptions()
			{
				MemberAccessStrategy = new UnsafeMemberAccessStrategy()
			};

			var template = ParseTemplate(templateString);
			// The third argument makes member lookup on the model ignore case.
			var context = new TemplateContext(model, options, true);
			return template.Render(context);
		}

		/// <summary>
		/// Parse the DB template string (Fluid syntax) into a reusable template.
		/// </summary>
		/// <param name="templateString">the fluid template string in DB</param>
		protected static IFluidTemplate ParseTemplate(string templateString)
		{
			if (_parser.TryParse(templateString, out var fluidTemplate, out var error) == false)
				throw new InvalidOperationException($"Invalid Fluid template: {error}");
			return fluidTemplate;
		}

		protected Task WriteProtocolEntry(string eventName, string recipients, string additionalInfo)
		{
			_ctx.EmailProtocol.Add(new EmailProtocolEntry
			{
				EventName = eventName,
				Recipients = recipients,
				SentDate = DateTime.UtcNow,
				AdditionalInfo = additionalInfo
			});

			// Saves every pending change in the shared context, not only this entry.
			return _ctx.SaveChangesAsync();
		}
	}
}
