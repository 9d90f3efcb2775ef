/*
 * Tests e-mail sending end to end through the running server, using three class fixtures:
 * MailTestHost points the program's SMTP settings at a local netDumbster server, RejectingHost at
 * a small hand-written SMTP listener that refuses one mailbox, and the plain TestHost sets no SMTP
 * host at all. Each test calls Start to seed templates and three persons and to get a signed-in
 * client, then posts measures or runs the daily job over HTTP. Sent messages are parsed back into
 * MimeKit messages by Mail, and database effects such as LastEmailError and EmailProtocol rows are
 * read through Db. Fixtures are shared by all tests of the class, so rows and received mails carry
 * over between them; tests clear the mailbox first or pick rows by their unique measurement text.
 */
using System.Net;
using System.Net.Http.Json;
using System.Net.Sockets;
using JALREVIO.Server.Services.Cron;
using JALREVIO.Server.Services.Emails;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Emails;
using JALREVIO.Shared.Entities;
using JALREVIO.Shared.FileEntries;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using MimeKit;
using netDumbster.smtp;

namespace JALREVIO.Tests;

/// <summary>E-mails on measure change and close, the daily past-due job, through the running program.</summary>
public class MailTests(MailTests.MailTestHost host, MailTests.RejectingHost rejecting, TestHost plain)
	: IClassFixture<MailTests.MailTestHost>, IClassFixture<MailTests.RejectingHost>, IClassFixture<TestHost>
{
	/// <summary>Test host sending to a netDumbster server on 127.0.0.1, with its own documents folder.</summary>
	public class MailTestHost : TestHost
	{
		/// <summary>
		/// The property initializer runs before the constructor body, so the server already exists
		/// and has its random loopback port when the constructor copies that port into the
		/// settings.
		/// </summary>
		public SimpleSmtpServer Smtp { get; } = Configuration.Configure().WithAddress(IPAddress.Loopback).WithRandomPort().Build();

		public MailTestHost()
		{
			Settings["SMTP:Host"] = "127.0.0.1";
			Settings["SMTP:Port"] = Smtp.Configuration.Port.ToString();
			Settings["SMTP:Sender"] = "jalrevio@example.com";
			// A new GUID folder per fixture keeps uploaded files of this host apart from other
			// hosts; the N format gives 32 hex digits with no dashes.
			Settings["DocumentsPath"] = Path.Combine(Path.GetTempPath(), $"jalrevio-docs-{Guid.NewGuid():N}");
		}

		public override async ValueTask DisposeAsync()
		{
			// The program is shut down first, and only then the SMTP server it sends to.
			await base.DisposeAsync();
			Smtp.Dispose();
		}
	}

	/// <summary>Test host whose SMTP server refuses every recipient at abgelehnt@example.com (netDumbster accepts all).</summary>
	public class RejectingHost : TestHost
	{
		/// <summary>
		/// Port 0 lets the operating system pick a free port; the real port is read back from
		/// LocalEndpoint once the listener has started.
		/// </summary>
		private readonly TcpListener _listener = new(IPAddress.Loopback, 0);

		public RejectingHost()
		{
			_listener.Start();
			// The listener loop is started without being awaited and runs for the life of the
			// fixture; Start must come first or the accept call would fail.
			_ = Serve();
			Settings["SMTP:Host"] = "127.0.0.1";
			Settings["SMTP:Port"] = ((IPEndPoint)_listener.LocalEndpoint).Port.ToString();
			Settings["SMTP:Sender"] = "jalrevio@example.com";
		}

		/// <summary>Speaks just enough SMTP: RCPT for abgelehnt@example.com gets 550 5.1.1, all else 250.</summary>
		private async Task Serve()
		{
			// Connections are served one after another, so a second client waits until the first
			// one quits or closes its connection.
			while (true)
			{
				using var socket = await _listener.AcceptTcpClientAsync();
				using var reader = new StreamReader(socket.GetStream());
				using var writer = new StreamWriter(socket.GetStream()) { AutoFlush = true, NewLine = "\r\n" };
				await writer.WriteLineAsync("220 localhost ESMTP");
				// ReadLineAsync returns null when the client closes the stream, which ends this
				// connection's loop.
				while (await reader.ReadLineAsync() is { } line)
				{
					// Only the first word of a line counts, upper-cased, so "rcpt TO:<x>" becomes
					// "RCPT".
					var command = line.Split(' ')[0].ToUpperInvariant();
					if (command == "DATA")
					{
						await writer.WriteLineAsync("354 Go ahead");
						// The message body is read up to the lone "." line and thrown away; the
						// switch below then answers this DATA command with 250, which the client
						// takes as the reply to the finished message.
						while (await reader.ReadLineAsync() is { } data && data != ".") { }
					}
					await writer.WriteLineAsync(command switch
					{
						"RCPT" when line.Contains("abgelehnt@example.com") => "550 5.1.1 Mailbox unknown",
						"QUIT" => "221 Bye",
						_ => "250 OK"
					});
					// Leaving the loop disposes the socket and its streams, and the outer loop
					// waits for the next connection.
					if (command == "QUIT") break;
				}
			}
		}

		public override async ValueTask DisposeAsync()
		{
			await base.DisposeAsync();
			_listener.Stop();
		}
	}

	/// <summary>The three templates (and an inactive one that must not be used), persons and a signed-in user.</summary>
	private static async Task<(HttpClient Client, int Anna, int Bernd, int Carla)> Start(TestHost on, string user)
	{
		// Start adds its rows again each time it runs on the same host. The inactive
		// MeasureChangeEmail template lets the first test check, through the start of the mail
		// body, that only the active template is rendered.
		var ids = await on.WithDb(async (db, _) =>
		{
			db.EmailTemplates.AddRange(
				new EmailTemplate { EventName = "MeasureChangeEmail", Active = false, FluidTemplate = "ALTE VORLAGE" },
				new EmailTemplate { EventName = "MeasureChangeEmail", Active = true, FluidTemplate = "Maßnahme {{ No }}: {{ Measurement }}, Ausführender {{ ExecutorDescription }}, {{ DeepLink }}" },
				new EmailTemplate { EventName = "MeasureCloseEmail", Active = true, FluidTemplate = "Maßnahme {{ No }} erledigt: {{ FinishedRemark }}" },
				new EmailTemplate { EventName = "MeasurePastDueEmail", Active = true, FluidTemplate = "Maßnahme {{ No }} ist fällig: {{ Measurement }}" });
			// Bernd's address is the one RejectingHost refuses. Carla starts with an old
			// LastEmailError so that a successful send can be seen to clear it.
			var persons = new[]
			{
				new Person { Lastname = "Ausführer", Firstname = "Anna", Email = "anna@example.com" },
				new Person { Lastname = "Verantwortlich", Firstname = "Bernd", Email = "abgelehnt@example.com" },
				new Person { Lastname = "Kopie", Firstname = "Carla", Email = "carla@example.com", LastEmailError = "01.01.2026 08:00: alt" }
			};
			db.Persons.AddRange(persons);
			await db.SaveChangesAsync();
			// The ids are read after SaveChangesAsync because the database assigns them.
			return persons.Select(p => p.Id).ToArray();
		});
		// The tests expect the signed-in editor's own address to be the user name followed by
		// @example.com.
		var client = await on.SignedInClient(user, null, "MeasuresRead", "MeasuresWrite");
		// The returned ids follow the order of the persons array: Anna, Bernd, Carla.
		return (client, ids[0], ids[1], ids[2]);
	}

	private static Task<T> Db<T>(TestHost on, Func<JALREVIO.Server.Data.ApplicationDbContext, Task<T>> query)
		=> on.WithDb((db, _) => query(db));

	private static async Task<UploadResult> Upload(HttpClient client, string name)
	{
		// A single three-byte file goes in the "files" form field under the given name.
		var form = new MultipartFormDataContent { { new ByteArrayContent([1, 2, 3]), "files", name } };
		// First() is the one file part just added; it is labelled as a PDF.
		form.First().Headers.ContentType = new("application/pdf");
		// The API answers with a list of results, one per posted file; only the first entry is
		// returned.
		return (await (await client.PostAsync("api/File", form)).Content.ReadFromJsonAsync<List<UploadResult>>(TestHost.Json))![0];
	}

	/// <summary>
	/// The FileEntry points at the storage location the upload returned, which is how a measure
	/// picks up an already uploaded file.
	/// </summary>
	private static MeasuresFileEntries Attachment(UploadResult upload) => new() { FileEntry = new FileEntry { StorageLocation = upload.StorageLocation,
		FileType = upload.FileType, DisplayFilename = upload.DisplayFilename, Description = "Anhang" } };

	/// <summary>
	/// netDumbster keeps the raw message text, so it is turned into UTF-8 bytes and parsed by
	/// MimeKit to get subject, recipients, body and attachments.
	/// </summary>
	private static MimeMessage Mail(SmtpMessage message) => MimeMessage.Load(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(message.Data)));

	[Fact]
	public async Task Saving_and_closing_a_measure_mails_the_chosen_persons_with_template_and_attachment()
	{
		var (client, anna, _, carla) = await Start(host, "Bearbeiter");
		// Other tests on the same fixture may already have sent mail, so the counts below start
		// from an empty mailbox.
		host.Smtp.ClearReceivedEmail();

		var upload = await Upload(client, "Mängelfoto.pdf");
		// Ticking executor, copy-to and editor yields one message: executor and editor in To, the
		// copy-to person in Cc.
		var measure = new MeasureDTO
		{
			Measurement = "Fluchtweg freiräumen", ExecutorId = anna, CopyToId = carla, TargetDate = DateTime.Today.AddDays(30),
			SendEmailExecutor = true, SendEmailCopyTo = true, SendEmailEditor = true,
			MeasuresFileEntries = [Attachment(upload)]
		};
		Assert.Equal(HttpStatusCode.NoContent, (await client.PostAsJsonAsync("api/Measures", measure, TestHost.Json)).StatusCode);

		var sent = Mail(Assert.Single(host.Smtp.ReceivedEmail));
		var saved = await Db(host, db => db.Measures.SingleAsync(m => m.Measurement == "Fluchtweg freiräumen"));
		// The subject comes from the program itself; the body is rendered from the active
		// template.
		Assert.Equal($"Maßnahme {saved.No} wurde erstellt/geändert", sent.Subject);
		Assert.Equal(new[] { "anna@example.com", "Bearbeiter@example.com" }, sent.To.Mailboxes.Select(m => m.Address));
		Assert.Equal("carla@example.com", Assert.Single(sent.Cc.Mailboxes).Address);
		// ExecutorDescription renders as "Lastname, Firstname", and DeepLink is an absolute URL
		// that ends in the measure's edit path.
		Assert.StartsWith($"Maßnahme {saved.No}: Fluchtweg freiräumen, Ausführender Ausführer, Anna, http", sent.TextBody);
		Assert.EndsWith($"/measures/edit/{saved.Id}", sent.TextBody.Trim());
		var attachment = Assert.Single(sent.Attachments.OfType<MimePart>());
		Assert.Equal("application/pdf", attachment.ContentType.MimeType);
		// The stored file name gets a prefix ending in an underscore, so only the end of the name
		// is checked.
		Assert.EndsWith("_Mängelfoto.pdf", attachment.FileName);
		// accepted addresses clear an earlier error; the protocol lists who got the mail
		Assert.Null((await Db(host, db => db.Persons.SingleAsync(p => p.Id == carla))).LastEmailError);
		// The protocol line lists the To addresses separated by commas, then "; CC: " and the Cc
		// addresses.
		Assert.Equal("anna@example.com, Bearbeiter@example.com; CC: carla@example.com",
			(await Db(host, db => db.EmailProtocol.SingleAsync(p => p.EventName == "MeasureChangeEmail"))).Recipients);

		// editing with nothing ticked sends nothing
		measure.Id = saved.Id;
		measure.SendEmailExecutor = measure.SendEmailCopyTo = measure.SendEmailEditor = false;
		measure.MeasuresFileEntries = [];
		Assert.Equal(HttpStatusCode.NoContent, (await client.PutAsJsonAsync($"api/Measures/{saved.Id}", measure, TestHost.Json)).StatusCode);
		// The mail count is still 1 because no recipient was ticked.
		Assert.Equal(1, host.Smtp.ReceivedEmailCount);

		var close = new MeasureCloseDTO { FinishedDate = DateTime.Today, FinishedRemark = "Weg ist frei", FinishedExecutorId = anna, SendEmailExecutor = true };
		Assert.Equal(HttpStatusCode.OK, (await client.PutAsJsonAsync($"api/Measures/{saved.Id}/Close", close, TestHost.Json)).StatusCode);
		// The change mail from above is still in the mailbox, so the close mail is picked by its
		// subject.
		var closed = Mail(host.Smtp.ReceivedEmail.Single(m => m.Subject.Contains("erledigt")));
		Assert.Equal($"Maßnahme {saved.No} wurde erledigt", closed.Subject);
		// Only SendEmailExecutor was set on the close, so the executor is the sole recipient.
		Assert.Equal("anna@example.com", Assert.Single(closed.To.Mailboxes).Address);
		Assert.Equal($"Maßnahme {saved.No} erledigt: Weg ist frei", closed.TextBody.Trim());
	}

	[Fact]
	public async Task A_rejected_recipient_is_kept_on_person_and_account_and_answered_with_550()
	{
		// the signed-in editor's account has the rejected address too
		var (client, anna, bernd, _) = await Start(rejecting, "abgelehnt");
		var measure = new MeasureDTO { Measurement = "Feuerlöscher prüfen", ExecutorId = anna, ResponsibleId = bernd,
			SendEmailExecutor = true, SendEmailResponsible = true, SendEmailEditor = true };

		var answer = await client.PostAsJsonAsync("api/Measures", measure, TestHost.Json);

		// A refused recipient makes the program answer with the SMTP status number as the HTTP
		// status and "Lastname, Firstname: server reply" as the body.
		Assert.Equal(550, (int)answer.StatusCode);
		Assert.Equal("Verantwortlich, Bernd: 550 5.1.1 Mailbox unknown", await answer.Content.ReadAsStringAsync());
		// The stored error is the server reply with a time stamp in front, so only its end is
		// compared.
		Assert.EndsWith(": 550 5.1.1 Mailbox unknown", (await Db(rejecting, db => db.Persons.SingleAsync(p => p.Id == bernd))).LastEmailError);
		// This endpoint returns the text as a JSON string, hence the closing quote at the end.
		Assert.EndsWith(": 550 5.1.1 Mailbox unknown\"", await client.GetStringAsync("api/Identities/MyLastEmailError"));
		// Anna's address was accepted, so she has no error recorded.
		Assert.Null((await Db(rejecting, db => db.Persons.SingleAsync(p => p.Id == anna))).LastEmailError);
		var protocol = await Db(rejecting, db => db.EmailProtocol.SingleAsync());
		// The refused address is listed once after "Abgelehnt:", although both Bernd and the
		// editor have it.
		Assert.Equal("anna@example.com; Abgelehnt: abgelehnt@example.com", protocol.Recipients);
		// SentDate is compared with UTC now; Duration makes the difference positive whichever way
		// it falls.
		Assert.True((DateTime.UtcNow - protocol.SentDate).Duration() < TimeSpan.FromMinutes(1));
	}

	[Fact]
	public async Task Cron_daily_mails_each_past_due_measure_once_and_is_throttled()
	{
		var (client, anna, _, carla) = await Start(host, "Planer");
		var upload = await Upload(client, "Prüfbericht.pdf");
		// Created through the API so that the measure gets its No and its attachment from the
		// program; its target date is yesterday.
		var overdue = new MeasureDTO { Measurement = "Gestern fällig", TargetDate = DateTime.Today.AddDays(-1), ExecutorId = anna, CopyToId = carla,
			MeasuresFileEntries = [Attachment(upload)] };
		Assert.Equal(HttpStatusCode.NoContent, (await client.PostAsJsonAsync("api/Measures", overdue, TestHost.Json)).StatusCode);
		// Among these rows, today's target date counts as due and gets a mail, while tomorrow's
		// and the one in state Defined get none, as the subject check below shows.
		var due = await Db(host, async db =>
		{
			db.Measures.AddRange(
				new Measure { No = "M-902", Measurement = "Heute fällig", State = MeasureState.Initial, TargetDate = DateTime.Today, ExecutorId = anna },
				new Measure { No = "M-903", Measurement = "Morgen fällig", State = MeasureState.Responsible, TargetDate = DateTime.Today.AddDays(1), ExecutorId = anna },
				new Measure { No = "M-904", Measurement = "Schon erledigt", State = MeasureState.Defined, TargetDate = DateTime.Today.AddDays(-5), ExecutorId = anna });
			await db.SaveChangesAsync();
			return await db.Measures.SingleAsync(m => m.Measurement == "Gestern fällig");
		});
		host.Smtp.ClearReceivedEmail();
		// The client carries no sign-in, so the daily endpoint needs no user.
		var anonymous = host.CreateClient();

		Assert.Equal(HttpStatusCode.OK, (await anonymous.GetAsync("api/Cron/CronDaily")).StatusCode);
		// Both lists are sorted because the mails may be sent in any order.
		Assert.Equal(new[] { "Maßnahme M-902 ist überfällig", $"Maßnahme {due.No} ist überfällig" }.Order(), host.Smtp.ReceivedEmail.Select(m => m.Subject).Order());
		var first = Mail(host.Smtp.ReceivedEmail.Single(m => m.Subject.Contains(due.No!)));
		Assert.Equal("carla@example.com", Assert.Single(first.Cc.Mailboxes).Address);
		Assert.Equal($"Maßnahme {due.No} ist fällig: Gestern fällig", first.TextBody.Trim());
		Assert.EndsWith("_Prüfbericht.pdf", Assert.Single(first.Attachments.OfType<MimePart>()).FileName);
		// AdditionalInfo records the measure id and its due date as yyyy-MM-dd; this is the key
		// that marks a measure as already mailed for that date.
		Assert.Contains($"MeasureId:{due.Id}_DueDate:{DateTime.Today.AddDays(-1):yyyy-MM-dd}",
			await Db(host, db => db.EmailProtocol.Where(p => p.EventName == "MeasurePastDueEmail").Select(p => p.AdditionalInfo).ToListAsync()));

		// within 10 minutes the endpoint refuses; the job itself, run again the same day, finds every mail in the protocol
		Assert.Equal(HttpStatusCode.TooManyRequests, (await anonymous.GetAsync("api/Cron/CronDaily")).StatusCode);
		await host.WithDb(async (_, services) =>
		{
			// Running every IRunDaily service directly bypasses the endpoint's throttle, so the
			// job itself has to skip the measures it has already mailed.
			foreach (var job in services.GetServices<IRunDaily>()) await job.Run(DateTime.Now);
			return 0;
		});
		// Still 2 mails: the second run sent nothing.
		Assert.Equal(2, host.Smtp.ReceivedEmailCount);
	}

	[Fact]
	public async Task Without_SMTP_host_mail_is_disabled_and_saving_and_the_daily_jobs_run_without_sending()
	{
		// The plain TestHost has no SMTP host configured.
		var (client, anna, _, _) = await Start(plain, "Ohnepost");
		await Db(plain, db =>
		{
			db.Measures.Add(new Measure { No = "M-905", Measurement = "Überfällig", State = MeasureState.Responsible, TargetDate = DateTime.Today.AddDays(-1), ExecutorId = anna });
			return db.SaveChangesAsync();
		});

		var measure = new MeasureDTO { Measurement = "Leiter tauschen", ExecutorId = anna, SendEmailExecutor = true, SendEmailEditor = true };
		// Saving with mail boxes ticked still succeeds when mail is off.
		Assert.Equal(HttpStatusCode.NoContent, (await client.PostAsJsonAsync("api/Measures", measure, TestHost.Json)).StatusCode);
		await plain.WithDb(async (_, services) =>
		{
			// With no SMTP host the emailer reports itself disabled, and the daily jobs below run
			// without error.
			Assert.False(services.GetRequiredService<IEmailer>().IsEnabled());
			foreach (var job in services.GetServices<IRunDaily>()) await job.Run(DateTime.Now);
			return 0;
		});

		// Nothing was sent, so not a single protocol row was written.
		Assert.Equal(0, await Db(plain, db => db.EmailProtocol.CountAsync()));
	}
}
