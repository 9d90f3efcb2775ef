using System;
using JALREVIO.Server.Data;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace JALREVIO.Server.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20261104234114_V1.4")]
    public partial class V14 : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Schema changes from the DV01.03 model to the current model (generated).
            migrationBuilder.AlterColumn<string>(
                name: "Description",
                table: "Subdivisions",
                type: "nvarchar(250)",
                maxLength: 250,
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)",
                oldNullable: true);

            // This and every other change from nvarchar(max) to a fixed length fails on SQL Server
            // if any stored value is longer than the new limit, and then the whole migration
            // stops. Before running Up, check that existing rows fit, for example that
            // Questions.Text values are at most 2000 characters.
            migrationBuilder.AlterColumn<string>(
                name: "Version",
                table: "Questions",
                type: "nvarchar(10)",
                maxLength: 10,
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)",
                oldNullable: true);

            // Questions text fields share a 2000-character limit. Text, Legal, Legal2, Hint,
            // Hazard, Description and Action must all fit it before Up runs.
            migrationBuilder.AlterColumn<string>(
                name: "Text",
                table: "Questions",
                type: "nvarchar(2000)",
                maxLength: 2000,
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)",
                oldNullable: true);

            // "No" columns become nvarchar(50) on Questions, PayingOfficePropertyCatalog, Measures
            // and Effectiveness alike. A number longer than 50 characters in any of them blocks
            // the migration.
            migrationBuilder.AlterColumn<string>(
                name: "No",
                table: "Questions",
                type: "nvarchar(50)",
                maxLength: 50,
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)",
                oldNullable: true);

            // Mainarea gets the same limit of 250 as the descriptions and names.
            migrationBuilder.AlterColumn<string>(
                name: "Mainarea",
                table: "Questions",
                type: "nvarchar(250)",
                maxLength: 250,
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)",
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "Legal2",
                table: "Questions",
                type: "nvarchar(2000)",
                maxLength: 2000,
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)",
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "Legal",
                table: "Questions",
                type: "nvarchar(2000)",
                maxLength: 2000,
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)",
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "Hint",
                table: "Questions",
                type: "nvarchar(2000)",
                maxLength: 2000,
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)",
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "Hazard",
                table: "Questions",
                type: "nvarchar(2000)",
                maxLength: 2000,
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)",
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "Description",
                table: "Questions",
                type: "nvarchar(2000)",
                maxLength: 2000,
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)",
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "Action",
                table: "Questions",
                type: "nvarchar(2000)",
                maxLength: 2000,
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)",
                oldNullable: true);

            // Lastname, Firstname and Email are limited to 250 characters. An address stored
            // longer than that must be shortened before migrating.
            migrationBuilder.AlterColumn<string>(
                name: "Lastname",
                table: "Persons",
                type: "nvarchar(250)",
                maxLength: 250,
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)",
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "Firstname",
                table: "Persons",
                type: "nvarchar(250)",
                maxLength: 250,
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)",
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "Email",
                table: "Persons",
                type: "nvarchar(250)",
                maxLength: 250,
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)",
                oldNullable: true);

            // The column is added as nullable, so every existing person starts with NULL. No
            // backfill is needed, and a value longer than 1000 characters is rejected on write.
            migrationBuilder.AddColumn<string>(
                name: "LastEmailError",
                table: "Persons",
                type: "nvarchar(1000)",
                maxLength: 1000,
                nullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "AreaDescription",
                table: "PayingOfficesAreas",
                type: "nvarchar(250)",
                maxLength: 250,
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)",
                oldNullable: true);

            // Version columns are limited to 10 characters on Questions, PayingOffices,
            // PayingOfficePropertyCatalog and Locations.
            migrationBuilder.AlterColumn<string>(
                name: "Version",
                table: "PayingOffices",
                type: "nvarchar(10)",
                maxLength: 10,
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)",
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "Description",
                table: "PayingOffices",
                type: "nvarchar(250)",
                maxLength: 250,
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)",
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "Version",
                table: "PayingOfficePropertyCatalog",
                type: "nvarchar(10)",
                maxLength: 10,
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)",
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "No",
                table: "PayingOfficePropertyCatalog",
                type: "nvarchar(50)",
                maxLength: 50,
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)",
                oldNullable: true);

            // ChoiceGroup shares the 50-character limit of the "No" columns.
            migrationBuilder.AlterColumn<string>(
                name: "ChoiceGroup",
                table: "PayingOfficePropertyCatalog",
                type: "nvarchar(50)",
                maxLength: 50,
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)",
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "Description",
                table: "MemberRoles",
                type: "nvarchar(250)",
                maxLength: 250,
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)",
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "TesteeDescription",
                table: "Measures",
                type: "nvarchar(250)",
                maxLength: 250,
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)",
                oldNullable: true);

            // The testee address allows 600 characters, more than the 250 of a single street or
            // city field. The copy in Effectiveness.MeasuresTesteeAddress has the same limit so
            // values can be copied across without truncation.
            migrationBuilder.AlterColumn<string>(
                name: "TesteeAddress",
                table: "Measures",
                type: "nvarchar(600)",
                maxLength: 600,
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)",
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "SubdivisionDescription",
                table: "Measures",
                type: "nvarchar(250)",
                maxLength: 250,
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)",
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "No",
                table: "Measures",
                type: "nvarchar(50)",
                maxLength: 50,
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)",
                oldNullable: true);

            // The column is nullable, so existing measures get NULL and need no default. A measure
            // with no copy recipient keeps it NULL.
            migrationBuilder.AddColumn<int>(
                name: "CopyToId",
                table: "Measures",
                type: "int",
                nullable: true);

            // This works like CopyToId, but it belongs to the finished state of a measure. It is
            // also nullable, so existing rows stay valid.
            migrationBuilder.AddColumn<int>(
                name: "FinishedCopyToId",
                table: "Measures",
                type: "int",
                nullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "AreaDescription",
                table: "LocationsAreas",
                type: "nvarchar(250)",
                maxLength: 250,
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)",
                oldNullable: true);

            // The postal code column is the tightest limit in this migration, at 20 characters.
            migrationBuilder.AlterColumn<string>(
                name: "ZipAddress",
                table: "Locations",
                type: "nvarchar(20)",
                maxLength: 20,
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)",
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "Version",
                table: "Locations",
                type: "nvarchar(10)",
                maxLength: 10,
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)",
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "StreetAddress",
                table: "Locations",
                type: "nvarchar(250)",
                maxLength: 250,
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)",
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "Description",
                table: "Locations",
                type: "nvarchar(250)",
                maxLength: 250,
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)",
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "CityAddress",
                table: "Locations",
                type: "nvarchar(250)",
                maxLength: 250,
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)",
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "No",
                table: "Effectiveness",
                type: "nvarchar(50)",
                maxLength: 50,
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)",
                oldNullable: true);

            // The Effectiveness copies of the measure descriptions use the same lengths as their
            // Measures sources, 250 and 600. Values taken from a measure therefore always fit.
            migrationBuilder.AlterColumn<string>(
                name: "MeasuresTesteeDescription",
                table: "Effectiveness",
                type: "nvarchar(250)",
                maxLength: 250,
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)",
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "MeasuresTesteeAddress",
                table: "Effectiveness",
                type: "nvarchar(600)",
                maxLength: 600,
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)",
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "MeasuresSubdivisionDescription",
                table: "Effectiveness",
                type: "nvarchar(250)",
                maxLength: 250,
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)",
                oldNullable: true);

            // This is the same column as on Persons, added separately for the identity users. It
            // stays NULL for existing accounts.
            migrationBuilder.AddColumn<string>(
                name: "LastEmailError",
                table: "AspNetUsers",
                type: "nvarchar(1000)",
                maxLength: 1000,
                nullable: true);

            // Description here stays nvarchar(max), unlike the descriptions narrowed above.
            // TesteeScope is required, so every seeded or later row must carry a scope name.
            migrationBuilder.CreateTable(
                name: "AreaScopes",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    Description = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Sort = table.Column<int>(type: "int", nullable: false),
                    TesteeScope = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    HasDerivedAreas = table.Column<bool>(type: "bit", nullable: false)
                },
                constraints: table =>
                {
                    // The seed below inserts Ids 1 to 3 explicitly under IDENTITY_INSERT. After
                    // that, SQL Server continues the identity from the highest inserted value, so
                    // the next generated Id is 4 and does not collide.
                    table.PrimaryKey("PK_AreaScopes", x => x.Id);
                });

            // SQL Server does not index foreign-key columns by itself. These indexes are created
            // before the keys so lookups and checks on the referencing column do not scan
            // Measures.
            migrationBuilder.CreateIndex(
                name: "IX_Measures_CopyToId",
                table: "Measures",
                column: "CopyToId");

            migrationBuilder.CreateIndex(
                name: "IX_Measures_FinishedCopyToId",
                table: "Measures",
                column: "FinishedCopyToId");

            // Without an onDelete, AddForeignKey uses NoAction. A Person that a Measure still
            // references through CopyToId cannot be deleted until the measure's reference is
            // cleared.
            migrationBuilder.AddForeignKey(
                name: "FK_Measures_Persons_CopyToId",
                table: "Measures",
                column: "CopyToId",
                principalTable: "Persons",
                principalColumn: "Id");

            // This follows the same NoAction rule as CopyToId, here for FinishedCopyToId.
            migrationBuilder.AddForeignKey(
                name: "FK_Measures_Persons_FinishedCopyToId",
                table: "Measures",
                column: "FinishedCopyToId",
                principalTable: "Persons",
                principalColumn: "Id");
            // End of generated schema changes.

            // The three testee scopes. Areas.Scope holds these ids (SeedData.cre_data_Areas.sql);
            // the controllers select them by TesteeScope and HasDerivedAreas.
            migrationBuilder.Sql(@"SET IDENTITY_INSERT AreaScopes ON;
INSERT INTO AreaScopes (Id, Description, Sort, TesteeScope, HasDerivedAreas)
VALUES (1, N'Geschäftsstelle', 10, N'payingoffice', 1),
       (2, N'Gebäude', 20, N'building', 1),
       (3, N'Organisation', 30, N'organisation', 1);
SET IDENTITY_INSERT AreaScopes OFF;");

            // The Fluid templates of the three measure e-mails; the handlers read the active
            // template by EventName and render it with a MeasureEmailDTO.
            migrationBuilder.InsertData(
                table: "EmailTemplates",
                columns: new[] { "Active", "EventName", "FluidTemplate" },
                columnTypes: new[] { "bit", "nvarchar(max)", "nvarchar(max)" },
                values: new object[,]
                {
                    { true, "MeasureChangeEmail", MeasureChangeEmailTemplate },
                    { true, "MeasureCloseEmail", MeasureCloseEmailTemplate },
                    { true, "MeasurePastDueEmail", MeasurePastDueEmailTemplate }
                });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // This removes every EmailTemplates row with one of the three event names, not only
            // the rows Up inserted. A template added or edited later under the same name is
            // removed too. It runs first because it does not depend on any of the schema changes
            // that follow.
            migrationBuilder.Sql("DELETE FROM EmailTemplates WHERE EventName IN (N'MeasureChangeEmail', N'MeasureCloseEmail', N'MeasurePastDueEmail')");

            // Schema changes back to the DV01.03 model (generated).
            migrationBuilder.DropForeignKey(
                name: "FK_Measures_Persons_CopyToId",
                table: "Measures");

            // Both keys must be dropped before their indexes and columns below, or SQL Server
            // rejects the column drop.
            migrationBuilder.DropForeignKey(
                name: "FK_Measures_Persons_FinishedCopyToId",
                table: "Measures");

            // Dropping the table also removes the three seeded scopes, so unlike the templates
            // they need no separate DELETE.
            migrationBuilder.DropTable(
                name: "AreaScopes");

            // The indexes on CopyToId and FinishedCopyToId must go before those columns are
            // dropped, because SQL Server refuses to drop a column that an index still uses. The
            // foreign keys above must also be gone before the columns go.
            migrationBuilder.DropIndex(
                name: "IX_Measures_CopyToId",
                table: "Measures");

            migrationBuilder.DropIndex(
                name: "IX_Measures_FinishedCopyToId",
                table: "Measures");

            // Dropping LastEmailError discards any recorded mail errors for persons. Up cannot
            // restore them.
            migrationBuilder.DropColumn(
                name: "LastEmailError",
                table: "Persons");

            // The foreign key and index on this column were dropped above. Dropping the column
            // removes every measure's copy recipient.
            migrationBuilder.DropColumn(
                name: "CopyToId",
                table: "Measures");

            migrationBuilder.DropColumn(
                name: "FinishedCopyToId",
                table: "Measures");

            // This discards the mail errors stored on identity users, in the same way as on
            // Persons.
            migrationBuilder.DropColumn(
                name: "LastEmailError",
                table: "AspNetUsers");

            // Widening back to nvarchar(max) never fails on existing data. Down is safe to run
            // even after new rows were written under the shorter limits.
            migrationBuilder.AlterColumn<string>(
                name: "Description",
                table: "Subdivisions",
                type: "nvarchar(max)",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(250)",
                oldMaxLength: 250,
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "Version",
                table: "Questions",
                type: "nvarchar(max)",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(10)",
                oldMaxLength: 10,
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "Text",
                table: "Questions",
                type: "nvarchar(max)",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(2000)",
                oldMaxLength: 2000,
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "No",
                table: "Questions",
                type: "nvarchar(max)",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(50)",
                oldMaxLength: 50,
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "Mainarea",
                table: "Questions",
                type: "nvarchar(max)",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(250)",
                oldMaxLength: 250,
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "Legal2",
                table: "Questions",
                type: "nvarchar(max)",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(2000)",
                oldMaxLength: 2000,
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "Legal",
                table: "Questions",
                type: "nvarchar(max)",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(2000)",
                oldMaxLength: 2000,
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "Hint",
                table: "Questions",
                type: "nvarchar(max)",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(2000)",
                oldMaxLength: 2000,
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "Hazard",
                table: "Questions",
                type: "nvarchar(max)",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(2000)",
                oldMaxLength: 2000,
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "Description",
                table: "Questions",
                type: "nvarchar(max)",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(2000)",
                oldMaxLength: 2000,
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "Action",
                table: "Questions",
                type: "nvarchar(max)",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(2000)",
                oldMaxLength: 2000,
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "Lastname",
                table: "Persons",
                type: "nvarchar(max)",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(250)",
                oldMaxLength: 250,
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "Firstname",
                table: "Persons",
                type: "nvarchar(max)",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(250)",
                oldMaxLength: 250,
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "Email",
                table: "Persons",
                type: "nvarchar(max)",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(250)",
                oldMaxLength: 250,
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "AreaDescription",
                table: "PayingOfficesAreas",
                type: "nvarchar(max)",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(250)",
                oldMaxLength: 250,
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "Version",
                table: "PayingOffices",
                type: "nvarchar(max)",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(10)",
                oldMaxLength: 10,
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "Description",
                table: "PayingOffices",
                type: "nvarchar(max)",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(250)",
                oldMaxLength: 250,
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "Version",
                table: "PayingOfficePropertyCatalog",
                type: "nvarchar(max)",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(10)",
                oldMaxLength: 10,
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "No",
                table: "PayingOfficePropertyCatalog",
                type: "nvarchar(max)",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(50)",
                oldMaxLength: 50,
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "ChoiceGroup",
                table: "PayingOfficePropertyCatalog",
                type: "nvarchar(max)",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(50)",
                oldMaxLength: 50,
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "Description",
                table: "MemberRoles",
                type: "nvarchar(max)",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(250)",
                oldMaxLength: 250,
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "TesteeDescription",
                table: "Measures",
                type: "nvarchar(max)",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(250)",
                oldMaxLength: 250,
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "TesteeAddress",
                table: "Measures",
                type: "nvarchar(max)",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(600)",
                oldMaxLength: 600,
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "SubdivisionDescription",
                table: "Measures",
                type: "nvarchar(max)",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(250)",
                oldMaxLength: 250,
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "No",
                table: "Measures",
                type: "nvarchar(max)",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(50)",
                oldMaxLength: 50,
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "AreaDescription",
                table: "LocationsAreas",
                type: "nvarchar(max)",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(250)",
                oldMaxLength: 250,
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "ZipAddress",
                table: "Locations",
                type: "nvarchar(max)",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(20)",
                oldMaxLength: 20,
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "Version",
                table: "Locations",
                type: "nvarchar(max)",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(10)",
                oldMaxLength: 10,
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "StreetAddress",
                table: "Locations",
                type: "nvarchar(max)",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(250)",
                oldMaxLength: 250,
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "Description",
                table: "Locations",
                type: "nvarchar(max)",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(250)",
                oldMaxLength: 250,
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "CityAddress",
                table: "Locations",
                type: "nvarchar(max)",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(250)",
                oldMaxLength: 250,
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "No",
                table: "Effectiveness",
                type: "nvarchar(max)",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(50)",
                oldMaxLength: 50,
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "MeasuresTesteeDescription",
                table: "Effectiveness",
                type: "nvarchar(max)",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(250)",
                oldMaxLength: 250,
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "MeasuresTesteeAddress",
                table: "Effectiveness",
                type: "nvarchar(max)",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(600)",
                oldMaxLength: 600,
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "MeasuresSubdivisionDescription",
                table: "Effectiveness",
                type: "nvarchar(max)",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(250)",
                oldMaxLength: 250,
                oldNullable: true);
            // End of generated schema changes.
        }

        /// <summary>
        /// The Fluid text is kept in this migration rather than read from a shared file. Editing it
        /// only affects databases that apply V1.4 afterwards; databases that already ran it keep
        /// the rows they stored. The raw string drops the indentation of the closing quotes, so
        /// each line is stored starting at column zero.
        /// </summary>
        private const string MeasureChangeEmailTemplate = """
            Maßnahmen-Nr:               {{ No }}
            Ausführender:               {{ ExecutorDescription }}
            Verantwortlicher:           {{ ResponsibleDescription }}
            Zieltermin:                 {{ TargetDate | date: "%d.%m.%Y" }}
            Risiko:                     {{ RiskDescription }}

            Sehr geehrte Damen und Herren,

            eine Maßnahme, an der Sie beteiligt sind, wurde erstellt oder geändert.

            Beschreibung der Maßnahme:
            {{ Measurement }}

            Standort(e):
            {% for t in Testees -%}
            {{ t.Description }}, {{ t.Address }}
            {% endfor %}
            Zur Maßnahme: {{ DeepLink }}

            Mit freundlichen Grüßen

            JALREVIO Benachrichtigungsdienst
            """;

        /// <summary>
        /// This differs from the other two templates. It shows the Finished* executor, responsible,
        /// date and remark in place of the target date, and it has no DeepLink line. A
        /// MeasureEmailDTO used here needs those Finished* fields filled.
        /// </summary>
        private const string MeasureCloseEmailTemplate = """
            Maßnahmen-Nr:               {{ No }}
            Ausführender:               {{ FinishedExecutorDescription }}
            Verantwortlicher:           {{ FinishedResponsibleDescription }}
            Erledigt am:                {{ FinishedDate | date: "%d.%m.%Y" }}
            Risiko:                     {{ RiskDescription }}

            Sehr geehrte Damen und Herren,

            eine Ihnen zugewiesene Maßnahme wurde soeben als erledigt markiert.

            Beschreibung der Maßnahme:
            {{ Measurement }}

            Standort(e):
            {% for t in Testees -%}
            {{ t.Description }}, {{ t.Address }}
            {% endfor %}
            Details zur Umsetzung:
            {{ FinishedRemark }}

            Mit freundlichen Grüßen

            JALREVIO Benachrichtigungsdienst
            """;

        /// <summary>
        /// The wording matches the past-due case, where the target date is reached or exceeded. The
        /// header fields are the same as in the change template, so both read the same DTO fields.
        /// </summary>
        private const string MeasurePastDueEmailTemplate = """
            Maßnahmen-Nr:               {{ No }}
            Ausführender:               {{ ExecutorDescription }}
            Verantwortlicher:           {{ ResponsibleDescription }}
            Zieltermin:                 {{ TargetDate | date: "%d.%m.%Y" }}
            Risiko:                     {{ RiskDescription }}

            Sehr geehrte Damen und Herren,

            der Zieltermin einer Ihnen zugewiesenen Maßnahme ist erreicht oder überschritten.

            Beschreibung der Maßnahme:
            {{ Measurement }}

            Standort(e):
            {% for t in Testees -%}
            {{ t.Description }}, {{ t.Address }}
            {% endfor %}
            Zur Maßnahme: {{ DeepLink }}

            Mit freundlichen Grüßen

            JALREVIO Benachrichtigungsdienst
            """;
    }
}
