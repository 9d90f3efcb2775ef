using JALREVIO.Client;
using JALREVIO.Shared.Emails;
using JALREVIO.Shared.Entities;

namespace JALREVIO.Server.Services.Emails
{
	/// <summary>
	/// Defines the context for an email to be sent, including the event
	/// name of the email and an optional ID
	/// </summary>
	public class EmailContext
	{
		public string EmailEventName { get; init; }
		/// <summary>
		/// Optional ID of the main record the email is about, if any.
		/// </summary>
		public int? PrimaryId { get; init; }
		/// <summary>
		/// the model to be used in the email template. This can be any object that the email template expects.
		/// </summary>
		public object Model { get; init; }
		/// <summary>
		/// If not null, this email will be the only one to receive the email,
		/// e.g. for individual notifications like a measure due notification
		/// </summary>
		public string? UserEmail { get; init; }
		/// <summary>
		/// May be null.
		/// </summary>
		public FileService? FileService { get; init; }
	}
}
