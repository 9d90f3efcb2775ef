/*
 * Builds, configures and runs the ASP.NET Core host that serves the API controllers and the Blazor
 * WebAssembly app. Main first installs a console bootstrap logger and then registers services:
 * Kestrel limits, a per-IP login rate limit, compression, tenant and report services, email
 * handlers, EF Core with SQL Server, Identity and JWT bearer authentication. The JWT validation
 * checks that the token's tenant matches the tenant resolved for the request. After Build, Main
 * assembles the middleware pipeline, maps endpoints, waits for the database, seeds the admin
 * account and runs the host. ConfigureSeriLog supplies default output templates to configured
 * sinks before Serilog reads its settings.
 */
using JALREVIO.Client;
using JALREVIO.Server.Data;
using JALREVIO.Server.Helpers;
using JALREVIO.Server.Components;
using JALREVIO.Server.Identity;
using JALREVIO.Server.Services;
using JALREVIO.Server.Services.Cron;
using JALREVIO.Server.Services.Emails;
using JALREVIO.Server.Services.Reports;
using Microsoft.AspNetCore.Antiforgery;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Diagnostics;
using Microsoft.AspNetCore.HttpOverrides;
using Microsoft.AspNetCore.RateLimiting;
using Microsoft.AspNetCore.ResponseCompression;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.IdentityModel.Tokens;
using Serilog;
using System;
using System.Text;
using System.Threading.RateLimiting;

public class Program
{
	/// <summary>
	/// Any failure before or during RunAsync reaches the catch blocks below, and the finally block
	/// flushes the logger on every exit path, including the early return for a missing key.
	/// </summary>
	private static async Task Main(string[] args)
	{
		// install early serilog fallback
		Log.Logger = new LoggerConfiguration()
			.Enrich.FromLogContext()
			.WriteTo.Console(outputTemplate: "[{Timestamp:HH:mm:ss} {Level:u3}] {Message:lj}{NewLine}{Exception}")
			.CreateBootstrapLogger();

		try
		{
			Log.Information("Starting web host [Version {Version},Runtime {Runtime}]", AppVersion.FullVersion, System.Runtime.InteropServices.RuntimeInformation.FrameworkDescription);

			var builder = WebApplication.CreateBuilder(args);

			// configure Serilog 
			var config = builder.Configuration;
			// The bootstrap logger created above is replaced by this configuration once the host
			// builds, so only startup messages use the plain console template.
			builder.Services.AddSerilog((services, lc) => ConfigureSeriLog(config, lc));

			// allow up to 70 MB for request body
			builder.WebHost.ConfigureKestrel(options =>
			{
				// 70 × 1024 × 1024 = 73400320 bytes.
				options.Limits.MaxRequestBodySize = 73400320;
				// A request body that arrives slower than 50 bytes per second, once the first 60
				// seconds have passed, is aborted by Kestrel.
				options.Limits.MinRequestBodyDataRate = new Microsoft.AspNetCore.Server.Kestrel.Core.MinDataRate(
					bytesPerSecond: 50, gracePeriod: TimeSpan.FromSeconds(60));
			});

			// In-memory cache
			builder.Services.AddMemoryCache();

			// Rate limiting: login attempts per client IP
			builder.Services.AddRateLimiter(options =>
			{
				options.RejectionStatusCode = StatusCodes.Status429TooManyRequests;
				// Each remote IP gets its own fixed window of 20 permits per minute, so the 21st
				// request within one window gets 429. Requests with no remote IP all share the ""
				// partition. The policy only applies to endpoints that opt into "Login".
				options.AddPolicy("Login", ctx => RateLimitPartition.GetFixedWindowLimiter(
					ctx.Connection.RemoteIpAddress?.ToString() ?? "", _ => new FixedWindowRateLimiterOptions
					{
						PermitLimit = 20,
						Window = TimeSpan.FromMinutes(1)
					}));
			});

			// Request decompression is limited to gzip, .br/.deflate are removed
			builder.Services.AddRequestDecompression(options =>
			{
				options.DecompressionProviders.Remove("br");
				options.DecompressionProviders.Remove("deflate");
			});
			// Compressing HTTPS responses is off by default in ASP.NET Core and is turned on here.
			// The middleware itself is only added outside development.
			builder.Services.AddResponseCompression(opts => opts.EnableForHttps = true);

			// forwarded headers and tenant resolution
			builder.Services.AddHttpContextAccessor();
			builder.Services.Configure<ForwardedHeadersOptions>(options =>
			{
				// Only the client IP and scheme are taken from proxy headers; the rate limiter
				// partitions on the resulting RemoteIpAddress.
				options.ForwardedHeaders = ForwardedHeaders.XForwardedFor | ForwardedHeaders.XForwardedProto;
			});
			builder.Services.AddScoped<ITenantService, TenantService>();
			builder.Services.AddScoped<IUserResolverService, UserResolverService>();
			builder.Services.AddScoped<JwtTokenService>();
			// Several IReportHandler registrations: resolving IEnumerable<IReportHandler> yields
			// all six in this order, while resolving a single IReportHandler yields the last one
			// registered.
			builder.Services.AddScoped<IReportHandler, TotalReportHandler>();
            builder.Services.AddScoped<IReportHandler, ChecklistReportHandler>();
            builder.Services.AddScoped<IReportHandler, PayingOfficeReportHandler>();
            builder.Services.AddScoped<IReportHandler, MeasureReportHandler>();
            builder.Services.AddScoped<IReportHandler, MeasureListReportHandler>();
            builder.Services.AddScoped<IReportHandler, ChecklistDefectsReportHandler>();

			// measures service
			builder.Services.AddScoped<IMeasuresService, MeasuresService>();

			// emailing service + email handlers
			builder.Services.AddScoped<IEmailer, Emailer>();
			builder.Services.AddScoped<RecipientTrackingSmtpClient>();
			// The same pattern as the report handlers applies: all three email handlers are
			// available together through IEnumerable<IHandleEmails>.
			builder.Services.AddScoped<IHandleEmails, MeasureChangeEmail>();
			builder.Services.AddScoped<IHandleEmails, MeasureCloseEmail>();
			builder.Services.AddScoped<IHandleEmails, MeasurePastDueEmail>();

			// daily background jobs
			builder.Services.AddScoped<IRunDaily, MeasureDueDateSender>();

			builder.Services.AddDbContext<ApplicationDbContext>(options =>
			{
				options.UseSqlServer(config.GetConnectionString("DefaultConnection"), o =>
					o.UseQuerySplittingBehavior(QuerySplittingBehavior.SplitQuery));
				// Both EF Core warnings are suppressed so they are not logged on every query or
				// transaction.
				options.ConfigureWarnings(w => w.Ignore(CoreEventId.PossibleIncorrectRequiredNavigationWithQueryFilterInteractionWarning));
				options.ConfigureWarnings(w => w.Ignore(SqlServerEventId.SavepointsDisabledBecauseOfMARS));
			},
				ServiceLifetime.Scoped, ServiceLifetime.Scoped);
			builder.Services.AddAutoMapper(typeof(Program));
			builder.Services.AddDatabaseDeveloperPageExceptionFilter();

			builder.Services.AddIdentityCore<ApplicationUser>(options =>
			{
				options.Stores.MaxLengthForKeys = 128;
				// The five-attempt lockout only counts failures when the sign-in call asks for
				// lockout.
				options.Lockout.MaxFailedAccessAttempts = 5;
			})
			.AddRoles<IdentityRole>()
			.AddEntityFrameworkStores<ApplicationDbContext>()
			.AddSignInManager()
			.AddDefaultTokenProviders();

			// JWT stuff started here.....
			var jwtSecurityKey = config["JwtSecurityKey"];
			var jwtIssuer = config["JwtIssuer"];
			var jwtAudience = config["JwtAudience"];

			if (string.IsNullOrEmpty(jwtSecurityKey) || jwtSecurityKey == "00000000-0000-0000-0000-000000000000")
			{
				Log.Fatal("JwtSecurityKey is not set. Please consult installation instructions and change security key in app settings.");
				Environment.ExitCode = 1;
				return;
			}

			// default issuer and audience if not configured
			if (string.IsNullOrEmpty(jwtIssuer))
				jwtIssuer = "https://localhost/jalrevio/";
			if (string.IsNullOrEmpty(jwtAudience))
				jwtAudience = "https://localhost/jalrevio/";

			// Bearer is the default scheme, so endpoints that need the DownloadTicket scheme must
			// name it explicitly.
			builder.Services
				.AddAuthentication("Bearer")
				.AddJwtBearer(options =>
				{
					options.TokenValidationParameters = new TokenValidationParameters
					{
						ValidateIssuer = true,
						ValidateAudience = true,
						ValidateLifetime = true,
						ValidateIssuerSigningKey = true,
						ValidIssuer = jwtIssuer,
						ValidAudience = jwtAudience,
						IssuerSigningKey = new SymmetricSecurityKey(
									Encoding.UTF8.GetBytes(jwtSecurityKey))
					};

					options.Events = new JwtBearerEvents()
					{
						OnTokenValidated = context =>
						{
							var tenantService = context.HttpContext.RequestServices.GetRequiredService<ITenantService>();
							var tokenTenant = context.Principal?.FindFirst("tenant_no")?.Value;
							// The token's tenant_no claim must equal the tenant resolved for the
							// current request. For example, a token issued on one tenant's host
							// and replayed on another tenant's host fails with 401. A token
							// without the claim yields null and fails unless the tenant service
							// also returns null.
							if (tokenTenant != tenantService.GetTenantNo)
							{
								Log.Warning("Token for tenant {TokenTenantNo} rejected on host {Host}", tokenTenant, context.Request.Host.Value);
								context.Fail("Token belongs to another tenant");
							}
							return Task.CompletedTask;
						}
					};
				})
				.AddScheme<AuthenticationSchemeOptions, DownloadTicketAuthenticationHandler>("DownloadTicket", null);
			// .....JWT stuff ended here

			// Add services to the container.
			builder.Services.AddControllers(options =>
			{
				// The filter is global, so every controller action passes through
				// IdempotencyKeyFilter.
				options.Filters.Add<IdempotencyKeyFilter>();
			})
				// PropertyNamingPolicy = null -> keep PascalCase in JSON
				.AddJsonOptions(options =>
				{
					options.JsonSerializerOptions.PropertyNamingPolicy = null;
					// Preserve writes $id/$ref metadata into the JSON, so clients must read that
					// format instead of plain nested objects.
					options.JsonSerializerOptions.ReferenceHandler =
						System.Text.Json.Serialization.ReferenceHandler.Preserve;
				});

			// problem details service
			builder.Services.AddProblemDetails();

			builder.Services.AddRazorComponents()
				.AddInteractiveWebAssemblyComponents();
			
			var app = builder.Build();

			// resolve client IP and scheme behind a reverse proxy
			app.UseForwardedHeaders();

			// mime type sniffing must never be enabled
			app.Use((ctx, next) =>
			{
				// The header is added to every response, before any other middleware can
				// short-circuit.
				ctx.Response.Headers.XContentTypeOptions = "nosniff";
				return next();
			});

			// hosting below a virtual directory is optional now
			var virtualDirectory = config["VirtualDirectory"];
			if (!string.IsNullOrEmpty(virtualDirectory) && virtualDirectory != "/")
			{
				// PathBase must be set before UseRouting so routes match the path with the prefix
				// already stripped.
				app.UsePathBase(virtualDirectory);
				Log.Information("Using PathBase: {pathBase}", virtualDirectory);
			}

			app.UseRouting();

			// warn outside of development when AllowedHosts is not restricted
			if (!app.Environment.IsDevelopment())
			{
				var allowedHosts = config["AllowedHosts"];
				if (allowedHosts == null || allowedHosts == "" || allowedHosts == "*")
					Log.Warning("AllowedHosts is not restricted. Set it to the host names of this installation" +
						" (e.g. \"*.tenant-portal.example\").");
			}

			// response compression is only enabled outside of development
			if (!app.Environment.IsDevelopment())
				app.UseResponseCompression();
			
			// decompress gzipped request bodies
			app.UseRequestDecompression();

			if (app.Environment.IsDevelopment())
			{
				app.UseMigrationsEndPoint();
				app.UseWebAssemblyDebugging();
			}
			else
			{
				app.UseExceptionHandler();
				// The default HSTS value is 30 days. You may want to change this for production scenarios, see https://aka.ms/aspnetcore-hsts.
				app.UseHsts();
			}

			// https redirect can be skipped via config (e.g. behind an SSL terminator)
			if (config.GetValue<bool>("UseHttpsRedirection", true))
			{
				app.UseHttpsRedirection();
			}
			// Non-API responses that end with an error status and no body are re-executed against
			// /not-found.
			app.UseStatusCodePagesWithReExecute("/not-found");

			// no status code pages for API requests
			app.Use(async (ctx, next) =>
			{
				// This runs after the status code pages middleware has set its feature, so
				// clearing it here gives /api callers the raw status code instead of the not-found
				// page.
				if (ctx.Request.Path.StartsWithSegments("/api"))
				{
					var statusCodePagesFeature = ctx.Features.Get<IStatusCodePagesFeature>();
					if (statusCodePagesFeature != null)
						statusCodePagesFeature.Enabled = false;
				}
				await next(ctx);
			});

			// Only /api requests get the tenant log enricher and request logging, and the enricher
			// runs first so request log entries can carry its properties.
			app.UseWhen(ctx => ctx.Request.Path.StartsWithSegments("/api"), api =>
				api.UseMiddleware<LogTenantEnricherMiddleware>().UseSerilogRequestLogging());
			// The rate limiter comes after UseRouting so it can see the endpoint's "Login" policy,
			// and before authentication so rejected attempts never reach the token handlers.
			app.UseRateLimiter();
			app.UseAuthentication();
			app.UseAuthorization();
			app.UseAntiforgery();

			app.MapStaticAssets();
			app.MapControllers();
			// Component pages themselves allow anonymous access, and routable components are also
			// discovered in the client assembly.
			app.MapRazorComponents<JALREVIO.Server.Components.App>()
				.AddInteractiveWebAssemblyRenderMode()
				.AllowAnonymous()
				.AddAdditionalAssemblies(typeof(JALREVIO.Client._Imports).Assembly);

			// wait for database server to be up (useful at container startup)
			// https://learn.microsoft.com/en-us/ef/core/miscellaneous/connection-resiliency
			var databaseConnection = config.GetConnectionString("DefaultConnection");
			// The wait is skipped when no connection string is configured.
			if (!string.IsNullOrEmpty(databaseConnection))
				await DBServerWaiter.WaitFor(databaseConnection, 10, 5);

			// A scope is needed because the DbContext and IEmailer are scoped; the seed runs
			// before RunAsync so the admin account exists before the first request.
			using (var scope = app.Services.CreateScope())
			{
				await Seed.EnsureAdmin(config["AdminPassword"], scope.ServiceProvider);

				Log.Information("Email sending enabled: {EmailEnabled}", scope.ServiceProvider.GetRequiredService<IEmailer>().IsEnabled());
			}

			await app.RunAsync();
		}
		catch (LicenseException ex)
		{
			// A license error is logged only by its message, without a stack trace, and is not
			// rethrown; exit code 1 signals the failure.
			Log.Fatal("{LicenseError:l}", ex.Message);
			Environment.ExitCode = 1;
		}
		catch (Exception ex) when (ex is not Microsoft.Extensions.Hosting.HostAbortedException)
		{
			// HostAbortedException is excluded because EF tooling throws it to stop the host after
			// building it, which is not a crash.
			Log.Fatal(ex, "Host terminated unexpectedly");
			throw;
		}
		finally
		{
			await Log.CloseAndFlushAsync();
		}
	}

	/// <summary>
	/// Serilog config from app settings (Serilog:Using, WriteTo)
	/// plus a default output template per sink
	/// </summary>
	internal static void ConfigureSeriLog(IConfiguration configuration, LoggerConfiguration lc)
	{
		// These templates add the {TenantNo} property, which only has a value when something
		// pushes it into the log context.
		var sinkTemplates = new Dictionary<string, string>
		{
			["Console"] = "[{Timestamp:HH:mm:ss} {Level:u3}] [{TenantNo}] {Message:lj}{NewLine}{Exception}",
			["File"] = "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level:u3}] [{TenantNo}] {Message:lj}{NewLine}{Exception}"
		};
		foreach (var sink in configuration.GetSection("Serilog:WriteTo").GetChildren())
		{
			var sinkName = sink["Name"];
			// Only sinks named Console or File that have no outputTemplate of their own get a
			// default. For example, a File sink without Args:outputTemplate receives the file
			// template, while a sink with any other name is left unchanged.
			if (sinkName != null && sinkTemplates.TryGetValue(sinkName, out var template)
				&& sink["Args:outputTemplate"] == null)
				sink["Args:outputTemplate"] = template;
		}

		// The minimum levels are set before ReadFrom.Configuration, so a Serilog:MinimumLevel
		// section in the settings can override them.
		lc
			.MinimumLevel.Information()
			.MinimumLevel.Override("Microsoft", Serilog.Events.LogEventLevel.Warning)
			.MinimumLevel.Override("System", Serilog.Events.LogEventLevel.Warning)
			.ReadFrom.Configuration(configuration)
			.Enrich.FromLogContext();
	}
}
