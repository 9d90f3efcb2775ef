using Microsoft.AspNetCore.Mvc;

namespace JALREVIO.Server.Services.Emails
{
	public sealed record RejectedRecipient(string Name, string Email, string Reason, bool IsAddressError);

	public sealed class EmailSendResult
	{
		/// <summary>
		/// Adressen, die vom SMTP-Server mit einem OK in den Zustellversuch aufgenommen wurden – für mehr wird nicht garantiert (bei asynchroner Bounce-Zustellung kommt der Fehler erst später und landet unbekannt in einer Systemnachricht an den Admin)
		/// </summary>
		public HashSet<string> Accepted { get; } = new(StringComparer.OrdinalIgnoreCase);

		public List<RejectedRecipient> Rejected { get; } = [];
		public bool AnyAccepted => Accepted.Count > 0;

		public string? ServerError { get; set; }

		/// <summary>
		/// True whenever any recipient was rejected, even if others were accepted.
		/// </summary>
		public bool HasProblem => ServerError != null || Rejected.Count > 0;

		public ContentResult ToFailureResult()
		{
			return new ContentResult
			{
				StatusCode = 550,
				ContentType = "text/plain; charset=utf-8",
				Content = string.Join("\n", Rejected.Select(r => r.Name + ": " + r.Reason))
			};
		}
	}
}
