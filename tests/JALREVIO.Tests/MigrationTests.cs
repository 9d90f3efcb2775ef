using System.Text.RegularExpressions;
using JALREVIO.Server.Data;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.Extensions.Configuration;

namespace JALREVIO.Tests;

/// <summary>The migration chain from an empty SQL Server database to the current model.</summary>
public class MigrationTests
{
	[Fact]
	public void Full_script_creates_the_current_model_with_procedures_and_seed_data()
	{
		// The program's own context on SQL Server (connection string only, no server needed for the script).
		using var db = new ApplicationDbContext(null!, new TestTenantService("Server=localhost;Database=JALREVIO"),
			new DbContextOptions<ApplicationDbContext>(), new ConfigurationBuilder().Build());

		var script = db.GetService<IMigrator>().GenerateScript();

		Assert.Contains("20261104234114_V1.4", script);
		foreach (var table in db.Model.GetEntityTypes().Select(e => e.GetTableName()).Distinct())
			Assert.Contains($"CREATE TABLE [{table}]", script);
		Assert.Contains("sp_upsert_area", script);
		Assert.Contains("EffectivenessWrite", script);
		Assert.Contains("MeasurePastDueEmail", script);
		Assert.Contains("'organisation'", script);
		// Every seeded question names the requirement that its checkpoints and defects show.
		var questions = Regex.Matches(script, @"EXEC dbo\.sp_upsert_question [^;]*;");
		Assert.NotEmpty(questions);
		Assert.All(questions, q => Assert.Contains("@Description = N'", q.Value));
	}
}
