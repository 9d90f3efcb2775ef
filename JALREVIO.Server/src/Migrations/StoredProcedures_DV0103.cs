/*
 * Applies one schema step to the database behind ApplicationDbContext and describes the full
 * entity model as it stands once that step is in place. Up creates three tables, then runs five
 * resource scripts that install upsert procedures. Down runs the matching drop scripts in reverse
 * order and then removes the three tables. BuildTargetModel does not touch the database: EF reads
 * it as this migration's target model to compare against the model of the next migration. It
 * builds that model in three passes: columns and keys for each entity type, then relationships,
 * then the principal-side collection navigations.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
namespace JALREVIO.Server.Migrations;

/// <summary>
/// The DbContext attribute ties this migration to ApplicationDbContext, so only that context's
/// migration tooling sees it. The Migration attribute's ID is the string EF sorts migrations by and
/// records in the migrations history table of each database it updates. Changing the ID makes a
/// database that already ran this step treat it as pending and run Up again.
/// </summary>
[DbContext(typeof(JALREVIO.Server.Data.ApplicationDbContext))]
[Migration("20261007190020_StoredProcedures_DV01.03")]

public class StoredProcedures_DV0103 : Migration
{
    /// <summary>
    /// Creates the tables new in DV01.03, then installs the five upsert procedures from .sql
    /// scripts, one resource per procedure. The names
    /// are plain strings, so renaming or moving a script file means editing the matching string
    /// here or in Down.
    /// </summary>
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // The tables that the DV01.03 model adds to DV01.02 (CompaniesFileEntries, EmailProtocol,
        // EmailTemplates) are created first.
        migrationBuilder.CreateTable(
            name: "CompaniesFileEntries",
            columns: table => new
            {
                CompanyId = table.Column<int>(type: "int", nullable: false),
                FileEntryId = table.Column<int>(type: "int", nullable: false)
            },
            constraints: table =>
            {
                // The composite key allows one row per company and file-entry pair, so adding the
                // same pair twice fails. CompanyId leads the key, so lookups by company can use
                // this key's index. That is why the only extra index, created further down, is on
                // FileEntryId.
                table.PrimaryKey("PK_CompaniesFileEntries", x => new { x.CompanyId, x.FileEntryId });
                // CreateTable adds the constraint at once, so the Company table with its Id column
                // must already exist in the database when Up runs. With Cascade, deleting a
                // company row makes the database delete that company's link rows as well.
                table.ForeignKey(
                    name: "FK_CompaniesFileEntries_Company_CompanyId",
                    column: x => x.CompanyId,
                    principalTable: "Company",
                    principalColumn: "Id",
                    onDelete: ReferentialAction.Cascade);
                // With Cascade, deleting a FileEntries row removes every link row that points to
                // it. Deleting a company removes only its link rows and leaves the FileEntries
                // rows in place, because the cascade runs from principal to dependent only.
                table.ForeignKey(
                    name: "FK_CompaniesFileEntries_FileEntries_FileEntryId",
                    column: x => x.FileEntryId,
                    principalTable: "FileEntries",
                    principalColumn: "Id",
                    onDelete: ReferentialAction.Cascade);
            });

        // The identity annotation "1, 1" means seed 1 and increment 1, so the first row gets Id 1
        // and the next gets Id 2. Gaps can appear after failed inserts. The text columns accept
        // NULL. SentDate is a non-null datetime2 column, so every insert must carry a value for
        // it.
        migrationBuilder.CreateTable(
            name: "EmailProtocol",
            columns: table => new
            {
                Id = table.Column<int>(type: "int", nullable: false)
                    .Annotation("SqlServer:Identity", "1, 1"),
                AdditionalInfo = table.Column<string>(type: "nvarchar(max)", nullable: true),
                EventName = table.Column<string>(type: "nvarchar(max)", nullable: true),
                Recipients = table.Column<string>(type: "nvarchar(max)", nullable: true),
                SentDate = table.Column<DateTime>(type: "datetime2", nullable: false)
            },
            constraints: table =>
            {
                // A single-column key on the identity Id. Nothing else in this table is unique, so
                // the same event can be logged any number of times.
                table.PrimaryKey("PK_EmailProtocol", x => x.Id);
            });

        // Active is a non-null bit, so every row must say whether it is active. EventName is
        // nullable nvarchar(max) with no index or unique constraint, so several templates may name
        // the same event. SQL Server also cannot use an nvarchar(max) column as an index key.
        migrationBuilder.CreateTable(
            name: "EmailTemplates",
            columns: table => new
            {
                Id = table.Column<int>(type: "int", nullable: false)
                    .Annotation("SqlServer:Identity", "1, 1"),
                Active = table.Column<bool>(type: "bit", nullable: false),
                EventName = table.Column<string>(type: "nvarchar(max)", nullable: true),
                FluidTemplate = table.Column<string>(type: "nvarchar(max)", nullable: true)
            },
            constraints: table =>
            {
                // The identity Id is the only key of the template table. Any lookup by EventName
                // scans the table, because that column has no index.
                table.PrimaryKey("PK_EmailTemplates", x => x.Id);
            });

        // The key already serves lookups that start with CompanyId. This index covers the reverse
        // direction: finding all companies linked to one file entry. It also covers the
        // matching-row check the database makes when a FileEntries row is deleted and the cascade
        // runs.
        migrationBuilder.CreateIndex(
            name: "IX_CompaniesFileEntries_FileEntryId",
            table: "CompaniesFileEntries",
            column: "FileEntryId");

        // Each call adds its script to the same operation list as the CreateTable steps above, so
        // the scripts run after those tables exist. A script that fails stops the migration there,
        // and any steps after it in this list are not applied.
        MigrationUtility.ExecSqlFromResource(migrationBuilder, typeof(StoredProcedures), "StoredProcedures.cre_sp_upsert_area.sql");
        // The order of these five calls is mirrored in Down, where category is dropped second to
        // last. Keeping both lists aligned line for line makes a missing create or drop pair easy
        // to spot.
        MigrationUtility.ExecSqlFromResource(migrationBuilder, typeof(StoredProcedures), "StoredProcedures.cre_sp_upsert_category.sql");
        // The resource name follows the cre_sp_upsert_ pattern that Down pairs with a
        // del_sp_upsert_ name of the same suffix. If this suffix changes, the matching drop call
        // must change with it.
        MigrationUtility.ExecSqlFromResource(migrationBuilder, typeof(StoredProcedures), "StoredProcedures.cre_sp_upsert_areas_questions.sql");
        // Like the other four calls, this one passes the resource name as a plain string. A typo
        // shows up only when the migration runs, not at compile time.
        MigrationUtility.ExecSqlFromResource(migrationBuilder, typeof(StoredProcedures), "StoredProcedures.cre_sp_upsert_payingofficeproperty.sql");
        // This is the last install step of Up. Its drop is the first step of Down, so the
        // procedure installed last is removed first.
        MigrationUtility.ExecSqlFromResource(migrationBuilder, typeof(StoredProcedures), "StoredProcedures.cre_sp_upsert_question.sql");
    }
    /// <summary>
    /// Removes the same five procedures in the reverse order of Up. Each del_ script pairs with the
    /// cre_ script of the same suffix, so adding a procedure to Up needs its matching drop here.
    /// The tables created by Up are dropped last.
    /// </summary>
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // Down removes the procedures before dropping any tables, which is the reverse of Up,
        // where tables come first. Each del_ resource must exist alongside its cre_ counterpart,
        // or rolling back fails at this point.
        MigrationUtility.ExecSqlFromResource(migrationBuilder, typeof(StoredProcedures), "StoredProcedures.del_sp_upsert_question.sql");
        // The second drop undoes the fourth install in Up. The positions mirror each other so that
        // the two lists can be compared line by line.
        MigrationUtility.ExecSqlFromResource(migrationBuilder, typeof(StoredProcedures), "StoredProcedures.del_sp_upsert_payingofficeproperty.sql");
        // The drop for areas_questions sits in the middle of both lists, matching its install
        // position in Up.
        MigrationUtility.ExecSqlFromResource(migrationBuilder, typeof(StoredProcedures), "StoredProcedures.del_sp_upsert_areas_questions.sql");
        // Next to last, matching category's second position in Up.
        MigrationUtility.ExecSqlFromResource(migrationBuilder, typeof(StoredProcedures), "StoredProcedures.del_sp_upsert_category.sql");
        // The last drop undoes the first install in Up, which completes the reversal before the
        // tables are removed.
        MigrationUtility.ExecSqlFromResource(migrationBuilder, typeof(StoredProcedures), "StoredProcedures.del_sp_upsert_area.sql");

        // Dropping the table also removes its primary key, its two foreign keys and the
        // FileEntryId index, so no separate DropIndex or DropForeignKey step is needed. Any
        // company-to-file links stored since Up ran are lost. The Company and FileEntries rows
        // themselves stay.
        migrationBuilder.DropTable(
            name: "CompaniesFileEntries");

        // Dropping EmailProtocol discards every logged row. Rolling back and then forward again
        // leaves an empty table, and the identity count restarts at 1.
        migrationBuilder.DropTable(
            name: "EmailProtocol");

        // Dropping EmailTemplates discards all stored templates. Re-applying Up recreates the
        // structure only, not the rows.
        migrationBuilder.DropTable(
            name: "EmailTemplates");
    }
    /// <summary>
    /// This method describes every entity, column, key, index and relationship the context maps
    /// once this migration is applied. EF reads it through the migration's target model when it
    /// compares models, for example when it works out the difference to a later model. Editing it
    /// alters no table. If it disagrees with the real model, the next migration EF scaffolds will
    /// contain unexpected alterations.
    /// </summary>
    protected override void BuildTargetModel(ModelBuilder modelBuilder)
    {
        // ProductVersion records the EF Core version in use when this model was captured.
        // MaxIdentifierLength 128 is the SQL Server identifier limit. EF shortens any key, index
        // or constraint name it builds that would be longer.
        modelBuilder
            .HasAnnotation("ProductVersion", "10.0.12")
            .HasAnnotation("Relational:MaxIdentifierLength", 128);
        // Makes identity columns the default way SQL Server produces integer key values in this
        // model. That is why each int Id further down also carries UseIdentityColumn.
        SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);
        // Declares a named database sequence. Sequences declared this way are bigint by default
        // and step by 1, so with StartsAt(1000) the first NEXT VALUE FOR returns 1000 and the next
        // returns 1001.
        RelationalModelBuilderExtensions.HasSequence(modelBuilder, "seqChecklists")
            .StartsAt(1000L);
        // A second sequence, independent of the first. It keeps its own counter, also starting at
        // 1000, so values from the two may coincide.
        RelationalModelBuilderExtensions.HasSequence(modelBuilder, "seqDefects")
            .StartsAt(1000L);
        // Declared the same way, with its own counter starting at 1000.
        RelationalModelBuilderExtensions.HasSequence(modelBuilder, "seqEffectiveness")
            .StartsAt(1000L);
        // The last of the four sequences, also starting at 1000. Nothing in this method links any
        // sequence to a column, so the model alone does not say which code reads them.
        RelationalModelBuilderExtensions.HasSequence(modelBuilder, "seqMeasures")
            .StartsAt(1000L);
        // Maps the application's user type onto the standard ASP.NET Core Identity user columns,
        // plus a DepartmentId column. The relationship that uses DepartmentId is declared in the
        // second pass further down.
        modelBuilder.Entity("JALREVIO.Server.Identity.ApplicationUser", b =>
            {
                // nvarchar(450) keeps a string key within the SQL Server index key limit: 450
                // characters times 2 bytes per character is 900 bytes. The same width is used
                // below for every column that refers to a user or role Id.
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Id"), "nvarchar(450)");
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("AccessFailedCount"), "int");
                // As a concurrency token, the original ConcurrencyStamp is added to the WHERE
                // clause of each UPDATE and DELETE that EF sends. If another writer changed it
                // first, no row matches and SaveChanges throws DbUpdateConcurrencyException.
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("ConcurrencyStamp")
                    .IsConcurrencyToken(), "nvarchar(max)");
                // Nullable, so a user may have no department. The index declared below serves the
                // Department relationship set up in the second pass.
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("DepartmentId"), "int");
                // HasMaxLength(256) and the nvarchar(256) column type must agree. Otherwise the
                // next model comparison would see a change and produce an AlterColumn.
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Email")
                    .HasMaxLength(256), "nvarchar(256)");
                RelationalPropertyBuilderExtensions.HasColumnType<bool>(b.Property<bool>("EmailConfirmed"), "bit");
                RelationalPropertyBuilderExtensions.HasColumnType<bool>(b.Property<bool>("LockoutEnabled"), "bit");
                // A nullable datetimeoffset: null means no lockout end is recorded. A stored value
                // keeps its UTC offset.
                RelationalPropertyBuilderExtensions.HasColumnType<DateTimeOffset?>(b.Property<DateTimeOffset?>("LockoutEnd"), "datetimeoffset");
                // The normalized email is stored next to the raw email so that lookups can match
                // on one canonical form with an index. The index is declared below.
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("NormalizedEmail")
                    .HasMaxLength(256), "nvarchar(256)");
                // The normalized user name is the column the unique UserNameIndex below is built
                // on.
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("NormalizedUserName")
                    .HasMaxLength(256), "nvarchar(256)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("PasswordHash"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("PhoneNumber"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<bool>(b.Property<bool>("PhoneNumberConfirmed"), "bit");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("SecurityStamp"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<bool>(b.Property<bool>("TwoFactorEnabled"), "bit");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("UserName")
                    .HasMaxLength(256), "nvarchar(256)");
                // Id alone is the primary key.
                b.HasKey("Id");
                // Supports joins and filters from users to their department.
                b.HasIndex("DepartmentId");
                // EmailIndex is not unique, so at database level two users may share a normalized
                // email.
                RelationalIndexBuilderExtensions.HasDatabaseName(b.HasIndex("NormalizedEmail"), "EmailIndex");
                // A unique index on a nullable column in SQL Server would allow only one NULL row.
                // The filter leaves NULLs out of the index, so any number of users may have no
                // normalized name, while two equal non-null names are rejected.
                RelationalIndexBuilderExtensions.HasFilter(
                    RelationalIndexBuilderExtensions.HasDatabaseName(
                        b.HasIndex("NormalizedUserName")
                            .IsUnique(), "UserNameIndex"), "[NormalizedUserName] IS NOT NULL");
                // Keeps the standard Identity table name.
                RelationalEntityTypeBuilderExtensions.ToTable(b, "AspNetUsers");
            });
        // Maps EmailProtocolEntry onto the EmailProtocol table that Up creates. Column names,
        // types and nullability here must match that CreateTable, or a later model comparison will
        // try to alter the table.
        modelBuilder.Entity("JALREVIO.Shared.Emails.EmailProtocolEntry", b =>
            {
                // ValueGeneratedOnAdd means EF leaves Id out of the INSERT and reads back the
                // value the database assigns.
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id")
                    .ValueGeneratedOnAdd(), "int");
                // Links the generated Id to the identity column that Up created with seed 1 and
                // increment 1.
                SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(b.Property<int>("Id"));
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("AdditionalInfo"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("EventName"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Recipients"), "nvarchar(max)");
                // DateTime rather than DateTime? here, matching the non-null SentDate column in
                // Up.
                RelationalPropertyBuilderExtensions.HasColumnType<DateTime>(b.Property<DateTime>("SentDate"), "datetime2");
                b.HasKey("Id");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "EmailProtocol");
            });
        // Maps EmailTemplate onto the EmailTemplates table from Up. It has the same three data
        // columns and the same identity key as that CreateTable.
        modelBuilder.Entity("JALREVIO.Shared.Emails.EmailTemplate", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id")
                    .ValueGeneratedOnAdd(), "int");
                SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(b.Property<int>("Id"));
                // A non-nullable bool, matching the non-null bit column Active in Up.
                RelationalPropertyBuilderExtensions.HasColumnType<bool>(b.Property<bool>("Active"), "bit");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("EventName"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("FluidTemplate"), "nvarchar(max)");
                b.HasKey("Id");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "EmailTemplates");
            });
        // Area has no foreign keys of its own. Checkpoints use Area twice, once as the required
        // main area and once as the optional sub-area, as declared in the second pass.
        modelBuilder.Entity("JALREVIO.Shared.Entities.Area", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id")
                    .ValueGeneratedOnAdd(), "int");
                SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(b.Property<int>("Id"));
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Description"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<bool>(b.Property<bool>("IsSubArea"), "bit");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("No"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Scope"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Sort"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("SubAreaNo"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Version"), "nvarchar(max)");
                b.HasKey("Id");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "Areas");
            });
        // A join entity between areas and questions, carrying a Weight for each pair. Because of
        // the composite key, one question can appear only once in a given area.
        modelBuilder.Entity("JALREVIO.Shared.Entities.AreasQuestions", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("AreaId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("QuestionId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Weight"), "int");
                // AreaId leads the key, so lookups by area use the key index. That is why only
                // QuestionId gets its own index below.
                b.HasKey("AreaId", "QuestionId");
                b.HasIndex("QuestionId");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "AreasQuestions");
            });
        // A category can point to a parent category and to an area. Both are optional, so
        // top-level categories have a null ParentCategoryId.
        modelBuilder.Entity("JALREVIO.Shared.Entities.Category", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id")
                    .ValueGeneratedOnAdd(), "int");
                SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(b.Property<int>("Id"));
                // AreaId is int?, so a category need not belong to an area. The relationship below
                // therefore has no IsRequired.
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("AreaId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Description"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<bool>(b.Property<bool>("ForCompanies"), "bit");
                RelationalPropertyBuilderExtensions.HasColumnType<bool>(b.Property<bool>("ForLocations"), "bit");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("No"), "nvarchar(max)");
                // A self-reference to this same entity. Nothing in the model stops a category from
                // naming itself or forming a loop through other categories.
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("ParentCategoryId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Sort"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Type"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Version"), "nvarchar(max)");
                b.HasKey("Id");
                b.HasIndex("AreaId");
                b.HasIndex("ParentCategoryId");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "Categories");
            });
        // The six Cnt columns are non-nullable ints, so every checklist row stores each count,
        // with 0 as the C# default. Every foreign key here is nullable, so a checklist may exist
        // without a department, location, paying office, responsible person or subdivision.
        modelBuilder.Entity("JALREVIO.Shared.Entities.Checklist", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id")
                    .ValueGeneratedOnAdd(), "int");
                SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(b.Property<int>("Id"));
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("CntAll"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("CntAllAreas"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("CntFail"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("CntOk"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("CntOmit"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("CntWorkAreas"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("DepartmentId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<DateTime?>(b.Property<DateTime?>("FinishedDate"), "datetime2");
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("LocationId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("No"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("PayingOfficeId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Remark"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("ResponsibleId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Scope"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<DateTime?>(b.Property<DateTime?>("StartDate"), "datetime2");
                // IsRequired makes State a NOT NULL nvarchar(max). Inserting a checklist whose
                // State is null fails at the database.
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("State")
                    .IsRequired(), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("SubdivisionId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<DateTime?>(b.Property<DateTime?>("TargetDate"), "datetime2");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("TesteeAddress"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("TesteeDescription"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Version"), "nvarchar(max)");
                // Each of the five nullable foreign keys gets its own index below, matching the
                // five relationships declared in the second pass.
                b.HasKey("Id");
                b.HasIndex("DepartmentId");
                b.HasIndex("LocationId");
                b.HasIndex("PayingOfficeId");
                b.HasIndex("ResponsibleId");
                b.HasIndex("SubdivisionId");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "Checklists");
            });
        // Stores one row per checklist and area, with its own set of Cnt columns for that area.
        modelBuilder.Entity("JALREVIO.Shared.Entities.ChecklistsAreas", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("ChecklistId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("AreaId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("CntAll"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("CntFail"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("CntOk"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("CntOmit"), "int");
                // The composite key stops the same area from being added twice to one checklist.
                // AreaId gets a separate index because it is the second key column.
                b.HasKey("ChecklistId", "AreaId");
                b.HasIndex("AreaId");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "ChecklistsAreas");
            });
        // The key covers checklist and person only, so a person can be a member of a checklist
        // once. MemberRoleId is nullable, so a membership may have no role.
        modelBuilder.Entity("JALREVIO.Shared.Entities.ChecklistsMembers", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("ChecklistId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("PersonId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("MemberRoleId"), "int");
                b.HasKey("ChecklistId", "PersonId");
                b.HasIndex("MemberRoleId");
                b.HasIndex("PersonId");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "ChecklistsMembers");
            });
        // AreaId is required and SubAreaId optional. Both point to Area through separate
        // relationships. QuestionId is a nullable column with no index and no relationship
        // declared in this model, so it is stored as a plain integer.
        modelBuilder.Entity("JALREVIO.Shared.Entities.Checkpoint", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id")
                    .ValueGeneratedOnAdd(), "int");
                SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(b.Property<int>("Id"));
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Action"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("AreaId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("ChecklistId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Description"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Hazard"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Hint"), "nvarchar(max)");
                // A nullable datetime2, so a checkpoint that was never edited keeps LastEdit as
                // NULL.
                RelationalPropertyBuilderExtensions.HasColumnType<DateTime?>(b.Property<DateTime?>("LastEdit"), "datetime2");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Legal"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Legal2"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Mainarea"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("No"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Notes"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<bool>(b.Property<bool>("Omissible"), "bit");
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("QuestionId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Response"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("SubAreaId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Text"), "nvarchar(max)");
                // The three indexes below match the three relationships that Checkpoint declares
                // in the second pass.
                b.HasKey("Id");
                b.HasIndex("AreaId");
                b.HasIndex("ChecklistId");
                b.HasIndex("SubAreaId");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "Checkpoints");
            });
        // Links checkpoints to file entries. The composite key rejects attaching the same file
        // entry twice to one checkpoint.
        modelBuilder.Entity("JALREVIO.Shared.Entities.CheckpointsFileEntries", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("CheckpointId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("FileEntryId"), "int");
                b.HasKey("CheckpointId", "FileEntryId");
                b.HasIndex("FileEntryId");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "CheckpointsFileEntries");
            });
        // Besides the pair key, each row stores AreaDescription and AreaSort. These values belong
        // to one company's link to an area, not to the area itself.
        modelBuilder.Entity("JALREVIO.Shared.Entities.CompaniesAreas", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("CompanyId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("AreaId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("AreaDescription"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("AreaSort"), "int");
                b.HasKey("CompanyId", "AreaId");
                b.HasIndex("AreaId");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "CompaniesAreas");
            });
        // A pure link between companies and categories, with no payload. The order of the key
        // columns means lookups by category need the CategoryId index.
        modelBuilder.Entity("JALREVIO.Shared.Entities.CompaniesCategories", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("CompanyId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("CategoryId"), "int");
                b.HasKey("CompanyId", "CategoryId");
                b.HasIndex("CategoryId");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "CompaniesCategories");
            });
        // Describes the same table that Up creates: the same two-column key and the same
        // FileEntryId index. The relationships and their delete behaviour are declared in the
        // second pass.
        modelBuilder.Entity("JALREVIO.Shared.Entities.CompaniesFileEntries", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("CompanyId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("FileEntryId"), "int");
                b.HasKey("CompanyId", "FileEntryId");
                b.HasIndex("FileEntryId");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "CompaniesFileEntries");
            });
        // The table name is the singular Company, which is the principal table that the foreign
        // key in Up refers to by name.
        modelBuilder.Entity("JALREVIO.Shared.Entities.Company", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id")
                    .ValueGeneratedOnAdd(), "int");
                SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(b.Property<int>("Id"));
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("CityAddress"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("DepartmentId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Description"), "nvarchar(max)");
                // LastCheck and LastChecklistId are nullable and have no relationship or index
                // here. The model does not tie LastChecklistId to the Checklist entity.
                RelationalPropertyBuilderExtensions.HasColumnType<DateTime?>(b.Property<DateTime?>("LastCheck"), "datetime2");
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("LastChecklistId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Remark"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("ResponsibleId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("StreetAddress"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Version"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("ZipAddress"), "nvarchar(max)");
                b.HasKey("Id");
                b.HasIndex("DepartmentId");
                b.HasIndex("ResponsibleId");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "Company");
            });
        // CheckpointId is required, so every defect belongs to a checkpoint. MeasureId is
        // nullable: a defect may exist before any measure is attached to it.
        modelBuilder.Entity("JALREVIO.Shared.Entities.Defect", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id")
                    .ValueGeneratedOnAdd(), "int");
                SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(b.Property<int>("Id"));
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("CheckpointId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("DepartmentId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("LocationId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("MeasureId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("No"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("PayingOfficeId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Scope"), "int");
                // Required, as in Checklist and Measure: each defect row must hold a non-null
                // State string.
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("State")
                    .IsRequired(), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("TesteeAddress"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("TesteeDescription"), "nvarchar(max)");
                b.HasKey("Id");
                b.HasIndex("CheckpointId");
                b.HasIndex("DepartmentId");
                b.HasIndex("LocationId");
                b.HasIndex("MeasureId");
                b.HasIndex("PayingOfficeId");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "Defects");
            });
        // The composite key gives one row per defect and file entry. Both sides are required in
        // the relationship declared below.
        modelBuilder.Entity("JALREVIO.Shared.Entities.DefectsFileEntries", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("DefectId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("FileEntryId"), "int");
                b.HasKey("DefectId", "FileEntryId");
                b.HasIndex("FileEntryId");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "DefectsFileEntries");
            });
        // Department holds only an identity Id and a Description. Several other entities refer to
        // it through nullable DepartmentId columns.
        modelBuilder.Entity("JALREVIO.Shared.Entities.Department", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id")
                    .ValueGeneratedOnAdd(), "int");
                SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(b.Property<int>("Id"));
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Description"), "nvarchar(max)");
                b.HasKey("Id");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "Departments");
            });
        // ResultingMeasureId is a plain nullable column. The ResultingMeasure navigation declared
        // later is carried by Measure.CreatingEffectivenessId instead, so this column takes no
        // part in that relationship.
        modelBuilder.Entity("JALREVIO.Shared.Entities.Effectiveness", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id")
                    .ValueGeneratedOnAdd(), "int");
                SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(b.Property<int>("Id"));
                RelationalPropertyBuilderExtensions.HasColumnType<DateTime?>(b.Property<DateTime?>("FinishedDate"), "datetime2");
                RelationalPropertyBuilderExtensions.HasColumnType<bool>(b.Property<bool>("HasBoardMotion"), "bit");
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("MeasuresScope"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("MeasuresSubdivisionDescription"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("MeasuresTesteeAddress"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("MeasuresTesteeDescription"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("No"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Remark"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("ResponsibleId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("ResultingMeasureId"), "int");
                // Required, like the other State columns in this model.
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("State")
                    .IsRequired(), "nvarchar(max)");
                b.HasKey("Id");
                b.HasIndex("ResponsibleId");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "Effectiveness");
            });
        // The key is effectiveness plus file entry. DefectId and MeasureId are nullable extra
        // columns with no relationship or index declared in this model.
        modelBuilder.Entity("JALREVIO.Shared.Entities.EffectivenessFileEntries", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("EffectivenessId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("FileEntryId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("DefectId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("MeasureId"), "int");
                b.HasKey("EffectivenessId", "FileEntryId");
                b.HasIndex("FileEntryId");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "EffectivenessFileEntries");
            });
        // Each glossary entry can point to a category, checkpoint, paying-office property or
        // question, each through its own optional foreign key. The entity maps to the table named
        // Glossary, not GlossaryEntry.
        modelBuilder.Entity("JALREVIO.Shared.Entities.GlossaryEntry", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id")
                    .ValueGeneratedOnAdd(), "int");
                SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(b.Property<int>("Id"));
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("CategoryId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("CheckpointId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Description"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("PayingOfficePropertyId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("QuestionId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Word"), "nvarchar(max)");
                // Every one of the four optional foreign keys has its own index, which keeps
                // lookups of glossary entries from each principal type indexed.
                b.HasKey("Id");
                b.HasIndex("CategoryId");
                b.HasIndex("CheckpointId");
                b.HasIndex("PayingOfficePropertyId");
                b.HasIndex("QuestionId");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "Glossary");
            });
        // A location has its own last-check fields and separate paying-office fields: a flag, a
        // validity flag, a last-check time and a last checklist Id. None of these Id columns is
        // bound to a relationship here.
        modelBuilder.Entity("JALREVIO.Shared.Entities.Location", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id")
                    .ValueGeneratedOnAdd(), "int");
                SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(b.Property<int>("Id"));
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("CityAddress"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("DepartmentId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Description"), "nvarchar(max)");
                // Non-nullable bits, so each location row states all three flags. A new row
                // defaults to false when the C# property is not set.
                RelationalPropertyBuilderExtensions.HasColumnType<bool>(b.Property<bool>("HasCashCenter"), "bit");
                RelationalPropertyBuilderExtensions.HasColumnType<bool>(b.Property<bool>("HasPayingOffice"), "bit");
                RelationalPropertyBuilderExtensions.HasColumnType<bool>(b.Property<bool>("IsPayingOfficeValid"), "bit");
                RelationalPropertyBuilderExtensions.HasColumnType<DateTime?>(b.Property<DateTime?>("LastCheck"), "datetime2");
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("LastChecklistId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<DateTime?>(b.Property<DateTime?>("PayingOfficeLastCheck"), "datetime2");
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("PayingOfficeLastChecklistId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Remark"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("ResponsibleId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("StreetAddress"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Version"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("ZipAddress"), "nvarchar(max)");
                b.HasKey("Id");
                b.HasIndex("DepartmentId");
                b.HasIndex("ResponsibleId");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "Locations");
            });
        // Like CompaniesAreas, each row carries a sort value and description for that location's
        // own link to an area.
        modelBuilder.Entity("JALREVIO.Shared.Entities.LocationsAreas", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("LocationId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("AreaId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("AreaDescription"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("AreaSort"), "int");
                b.HasKey("LocationId", "AreaId");
                b.HasIndex("AreaId");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "LocationsAreas");
            });
        // Links locations to categories. The composite key rejects duplicate pairs.
        modelBuilder.Entity("JALREVIO.Shared.Entities.LocationsCategories", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("LocationId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("CategoryId"), "int");
                b.HasKey("LocationId", "CategoryId");
                b.HasIndex("CategoryId");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "LocationsCategories");
            });
        // Links locations to file entries. Deleting either side is covered by the ClientCascade
        // relationships declared below.
        modelBuilder.Entity("JALREVIO.Shared.Entities.LocationsFileEntries", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("LocationId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("FileEntryId"), "int");
                b.HasKey("LocationId", "FileEntryId");
                b.HasIndex("FileEntryId");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "LocationsFileEntries");
            });
        // Measure has the most relationships in the model: two to Effectiveness and four to
        // Person, plus location and paying office. Each is optional, because every foreign key
        // column here is nullable.
        modelBuilder.Entity("JALREVIO.Shared.Entities.Measure", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id")
                    .ValueGeneratedOnAdd(), "int");
                SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(b.Property<int>("Id"));
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("CreatingEffectivenessId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("EffectivenessId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("ExecutorId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<DateTime?>(b.Property<DateTime?>("FinishedDate"), "datetime2");
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("FinishedExecutorId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("FinishedRemark"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("FinishedResponsibleId"), "int");
                // Impact, Probability and Risk are separate nullable ints. The model stores Risk
                // as its own column and does not derive it from the other two.
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("Impact"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("LocationId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Measurement"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("No"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("PayingOfficeId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("Probability"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Remark"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("ResponsibleId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("Risk"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("Scope"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<DateTime?>(b.Property<DateTime?>("StartDate"), "datetime2");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("State")
                    .IsRequired(), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("SubdivisionDescription"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<DateTime?>(b.Property<DateTime?>("TargetDate"), "datetime2");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("TesteeAddress"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("TesteeDescription"), "nvarchar(max)");
                b.HasKey("Id");
                // The unique filtered index makes the Effectiveness-to-Measure link one-to-one. At
                // most one measure can have a given CreatingEffectivenessId, while any number of
                // measures with NULL are allowed because the filter leaves NULLs out.
                RelationalIndexBuilderExtensions.HasFilter(
                    b.HasIndex("CreatingEffectivenessId")
                        .IsUnique(), "[CreatingEffectivenessId] IS NOT NULL");
                // EffectivenessId is an ordinary non-unique index, so many measures can share an
                // effectiveness through the Measures collection. This is separate from the
                // one-to-one CreatingEffectiveness link.
                b.HasIndex("EffectivenessId");
                b.HasIndex("ExecutorId");
                b.HasIndex("FinishedExecutorId");
                b.HasIndex("FinishedResponsibleId");
                b.HasIndex("LocationId");
                b.HasIndex("PayingOfficeId");
                b.HasIndex("ResponsibleId");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "Measures");
            });
        // The key is measure plus file entry. DefectId is an extra optional foreign key, indexed,
        // that points a file link at a defect.
        modelBuilder.Entity("JALREVIO.Shared.Entities.MeasuresFileEntries", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("MeasureId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("FileEntryId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("DefectId"), "int");
                b.HasKey("MeasureId", "FileEntryId");
                b.HasIndex("DefectId");
                b.HasIndex("FileEntryId");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "MeasuresFileEntries");
            });
        // MemberRole is referred to by ChecklistsMembers.MemberRoleId and Person.PrimaryRoleId,
        // both optional.
        modelBuilder.Entity("JALREVIO.Shared.Entities.MemberRole", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id")
                    .ValueGeneratedOnAdd(), "int");
                SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(b.Property<int>("Id"));
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Description"), "nvarchar(max)");
                b.HasKey("Id");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "MemberRoles");
            });
        // A paying office can point to a location, a department and a responsible person, all
        // optional. The last-check fields are plain columns with no relationship.
        modelBuilder.Entity("JALREVIO.Shared.Entities.PayingOffice", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id")
                    .ValueGeneratedOnAdd(), "int");
                SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(b.Property<int>("Id"));
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("DepartmentId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Description"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<DateTime?>(b.Property<DateTime?>("LastCheck"), "datetime2");
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("LastChecklistId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("LocationId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Remark"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("ResponsibleId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Version"), "nvarchar(max)");
                b.HasKey("Id");
                b.HasIndex("DepartmentId");
                b.HasIndex("LocationId");
                b.HasIndex("ResponsibleId");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "PayingOffices");
            });
        // Maps to the table PayingOfficePropertyCatalog. Type and RemarkType are required strings.
        // Parents and ChoiceGroup are free-text columns, so the model enforces no structure on
        // them.
        modelBuilder.Entity("JALREVIO.Shared.Entities.PayingOfficeProperty", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id")
                    .ValueGeneratedOnAdd(), "int");
                SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(b.Property<int>("Id"));
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("AreaId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("ChoiceGroup"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Description"), "nvarchar(max)");
                // Indent, Sort and Tab are non-nullable ints, so every property row has a value
                // for each, with 0 as the default.
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Indent"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("No"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Parents"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("RemarkHint"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("RemarkType")
                    .IsRequired(), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Sort"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Tab"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Type")
                    .IsRequired(), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Version"), "nvarchar(max)");
                b.HasKey("Id");
                b.HasIndex("AreaId");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "PayingOfficePropertyCatalog");
            });
        // Stores each paying office's link to an area, with its own description and sort value, in
        // the same shape as CompaniesAreas and LocationsAreas.
        modelBuilder.Entity("JALREVIO.Shared.Entities.PayingOfficesAreas", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("PayingOfficeId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("AreaId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("AreaDescription"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("AreaSort"), "int");
                b.HasKey("PayingOfficeId", "AreaId");
                b.HasIndex("AreaId");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "PayingOfficesAreas");
            });
        // Stores one row per paying office and catalog property. It holds whether the property is
        // Selected and an optional Remark.
        modelBuilder.Entity("JALREVIO.Shared.Entities.PayingOfficesProperties", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("PayingOfficeId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("PropertyId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Remark"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<bool>(b.Property<bool>("Selected"), "bit");
                // The composite key allows one answer per office and property. PropertyId gets its
                // own index for lookups from the catalog side.
                b.HasKey("PayingOfficeId", "PropertyId");
                b.HasIndex("PropertyId");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "PayingOfficesProperties");
            });
        // Person has two optional references, a department and a primary member role. Email here
        // is unbounded and separate from the Identity user's Email.
        modelBuilder.Entity("JALREVIO.Shared.Entities.Person", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id")
                    .ValueGeneratedOnAdd(), "int");
                SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(b.Property<int>("Id"));
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("DepartmentId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Email"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Firstname"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Lastname"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("PrimaryRoleId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Remark"), "nvarchar(max)");
                b.HasKey("Id");
                b.HasIndex("DepartmentId");
                b.HasIndex("PrimaryRoleId");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "Persons");
            });
        // SubAreaId is a nullable column with no index and no relationship here. Questions link to
        // areas through the AreasQuestions join instead.
        modelBuilder.Entity("JALREVIO.Shared.Entities.Question", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id")
                    .ValueGeneratedOnAdd(), "int");
                SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(b.Property<int>("Id"));
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Action"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Description"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Hazard"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Hint"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Legal"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Legal2"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Mainarea"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<bool>(b.Property<bool>("MentalHealthRelated"), "bit");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("No"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<bool>(b.Property<bool>("Omissible"), "bit");
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("SubAreaId"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Text"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Version"), "nvarchar(max)");
                b.HasKey("Id");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "Questions");
            });
        // Subdivision holds only an Id and a Description. Checklist.SubdivisionId is its only
        // foreign key reference in this model.
        modelBuilder.Entity("JALREVIO.Shared.Entities.Subdivision", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id")
                    .ValueGeneratedOnAdd(), "int");
                SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(b.Property<int>("Id"));
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Description"), "nvarchar(max)");
                b.HasKey("Id");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "Subdivisions");
            });
        // FileEntry has no foreign keys. It is the shared target of every …FileEntries link table,
        // each of which holds its own link rows.
        modelBuilder.Entity("JALREVIO.Shared.FileEntries.FileEntry", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id")
                    .ValueGeneratedOnAdd(), "int");
                SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(b.Property<int>("Id"));
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Description"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("DisplayFilename"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("FileType"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<DateTime?>(b.Property<DateTime?>("LastEdit"), "datetime2");
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Sort"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("StorageLocation"), "nvarchar(max)");
                // A non-nullable int. The model only stores it and keeps no link to the number of
                // link rows.
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("UsageCounter"), "int");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Variant1StorageLocation"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Variant2StorageLocation"), "nvarchar(max)");
                b.HasKey("Id");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "FileEntries");
            });
        // The standard Identity role table. Like users, its Id is nvarchar(450) to stay within the
        // 900-byte index key limit.
        modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityRole", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Id"), "nvarchar(450)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("ConcurrencyStamp")
                    .IsConcurrencyToken(), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Name")
                    .HasMaxLength(256), "nvarchar(256)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("NormalizedName")
                    .HasMaxLength(256), "nvarchar(256)");
                b.HasKey("Id");
                // Same pattern as UserNameIndex: unique for non-null normalized names, while the
                // filter lets any number of NULL names coexist.
                RelationalIndexBuilderExtensions.HasFilter(
                    RelationalIndexBuilderExtensions.HasDatabaseName(
                        b.HasIndex("NormalizedName")
                            .IsUnique(), "RoleNameIndex"), "[NormalizedName] IS NOT NULL");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "AspNetRoles");
            });
        // Role claims get an identity int key. RoleId is required, so each claim must belong to a
        // role.
        modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityRoleClaim<string>", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id")
                    .ValueGeneratedOnAdd(), "int");
                SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(b.Property<int>("Id"));
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("ClaimType"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("ClaimValue"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("RoleId")
                    .IsRequired(), "nvarchar(450)");
                b.HasKey("Id");
                b.HasIndex("RoleId");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "AspNetRoleClaims");
            });
        // User claims follow the role-claim layout. UserId is a required nvarchar(450) that
        // matches the user Id width.
        modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityUserClaim<string>", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id")
                    .ValueGeneratedOnAdd(), "int");
                SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(b.Property<int>("Id"));
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("ClaimType"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("ClaimValue"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("UserId")
                    .IsRequired(), "nvarchar(450)");
                b.HasKey("Id");
                b.HasIndex("UserId");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "AspNetUserClaims");
            });
        // The key is the pair LoginProvider and ProviderKey. Both are capped at 128 characters, so
        // the key is at most 2 × 128 × 2 = 512 bytes, within the 900-byte limit.
        modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityUserLogin<string>", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("LoginProvider")
                    .HasMaxLength(128), "nvarchar(128)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("ProviderKey")
                    .HasMaxLength(128), "nvarchar(128)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("ProviderDisplayName"), "nvarchar(max)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("UserId")
                    .IsRequired(), "nvarchar(450)");
                b.HasKey("LoginProvider", "ProviderKey");
                b.HasIndex("UserId");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "AspNetUserLogins");
            });
        // A pure link between users and roles. The composite key means a user holds a given role
        // only once.
        modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityUserRole<string>", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("UserId"), "nvarchar(450)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("RoleId"), "nvarchar(450)");
                b.HasKey("UserId", "RoleId");
                b.HasIndex("RoleId");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "AspNetUserRoles");
            });
        // Tokens are keyed by user, provider and name together, so each user can store one token
        // per provider and name.
        modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityUserToken<string>", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("UserId"), "nvarchar(450)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("LoginProvider")
                    .HasMaxLength(128), "nvarchar(128)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Name")
                    .HasMaxLength(128), "nvarchar(128)");
                RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Value"), "nvarchar(max)");
                b.HasKey("UserId", "LoginProvider", "Name");
                RelationalEntityTypeBuilderExtensions.ToTable(b, "AspNetUserTokens");
            });
        // The second pass declares relationships. It comes after every entity type is defined, so
        // each HasOne can name any type by its string name. A user's department is optional, and
        // no delete behaviour is set, which leaves EF's default for optional relationships.
        modelBuilder.Entity("JALREVIO.Server.Identity.ApplicationUser", b =>
            {
                b.HasOne("JALREVIO.Shared.Entities.Department", "Department")
                    .WithMany()
                    .HasForeignKey("DepartmentId");
                b.Navigation("Department");
            });
        modelBuilder.Entity("JALREVIO.Shared.Entities.AreasQuestions", b =>
            {
                // ClientCascade means that when an Area is deleted through a context that tracks
                // its AreasQuestions rows, EF deletes those rows too. IsRequired makes AreaId
                // non-nullable, so a row cannot exist without its area.
                b.HasOne("JALREVIO.Shared.Entities.Area", "Area")
                    .WithMany("AreasQuestions")
                    .HasForeignKey("AreaId")
                    .OnDelete(DeleteBehavior.ClientCascade)
                    .IsRequired();
                // The same rule on the question side: deleting a tracked Question deletes its
                // tracked AreasQuestions rows. Both sides have inverse collections named
                // AreasQuestions.
                b.HasOne("JALREVIO.Shared.Entities.Question", "Question")
                    .WithMany("AreasQuestions")
                    .HasForeignKey("QuestionId")
                    .OnDelete(DeleteBehavior.ClientCascade)
                    .IsRequired();
                b.Navigation("Area");
                b.Navigation("Question");
            });
        modelBuilder.Entity("JALREVIO.Shared.Entities.Category", b =>
            {
                // WithMany() without a name means Area has no collection of its categories. The
                // link can be followed only from Category.
                b.HasOne("JALREVIO.Shared.Entities.Area", "Area")
                    .WithMany()
                    .HasForeignKey("AreaId");
                // A self-referencing optional relationship. Deleting a parent category follows
                // EF's default for optional links, which does not delete the child categories.
                b.HasOne("JALREVIO.Shared.Entities.Category", "ParentCategory")
                    .WithMany()
                    .HasForeignKey("ParentCategoryId");
                b.Navigation("Area");
                b.Navigation("ParentCategory");
            });
        // All five Checklist references are optional and have no inverse collections. Deleting a
        // department, location, paying office, person or subdivision therefore follows the
        // optional default and does not cascade to checklists.
        modelBuilder.Entity("JALREVIO.Shared.Entities.Checklist", b =>
            {
                b.HasOne("JALREVIO.Shared.Entities.Department", "Department")
                    .WithMany()
                    .HasForeignKey("DepartmentId");
                b.HasOne("JALREVIO.Shared.Entities.Location", "Location")
                    .WithMany()
                    .HasForeignKey("LocationId");
                b.HasOne("JALREVIO.Shared.Entities.PayingOffice", "PayingOffice")
                    .WithMany()
                    .HasForeignKey("PayingOfficeId");
                b.HasOne("JALREVIO.Shared.Entities.Person", "Responsible")
                    .WithMany()
                    .HasForeignKey("ResponsibleId");
                b.HasOne("JALREVIO.Shared.Entities.Subdivision", "Subdivision")
                    .WithMany()
                    .HasForeignKey("SubdivisionId");
                b.Navigation("Department");
                b.Navigation("Location");
                b.Navigation("PayingOffice");
                b.Navigation("Responsible");
                b.Navigation("Subdivision");
            });
        modelBuilder.Entity("JALREVIO.Shared.Entities.ChecklistsAreas", b =>
            {
                // Only Checklist has an inverse collection here (ChecklistsAreas). Area has none,
                // so the per-checklist area rows are reachable only from the checklist side.
                b.HasOne("JALREVIO.Shared.Entities.Area", "Area")
                    .WithMany()
                    .HasForeignKey("AreaId")
                    .OnDelete(DeleteBehavior.ClientCascade)
                    .IsRequired();
                b.HasOne("JALREVIO.Shared.Entities.Checklist", "Checklist")
                    .WithMany("ChecklistsAreas")
                    .HasForeignKey("ChecklistId")
                    .OnDelete(DeleteBehavior.ClientCascade)
                    .IsRequired();
                b.Navigation("Area");
                b.Navigation("Checklist");
            });
        modelBuilder.Entity("JALREVIO.Shared.Entities.ChecklistsMembers", b =>
            {
                // Deleting a tracked checklist removes its tracked membership rows. The collection
                // name ChecklistsMembers must match the one declared for Checklist in the third
                // pass.
                b.HasOne("JALREVIO.Shared.Entities.Checklist", "Checklist")
                    .WithMany("ChecklistsMembers")
                    .HasForeignKey("ChecklistId")
                    .OnDelete(DeleteBehavior.ClientCascade)
                    .IsRequired();
                // The role is optional, so a membership can outlive its role according to EF's
                // default for optional links, not a cascade.
                b.HasOne("JALREVIO.Shared.Entities.MemberRole", "MemberRole")
                    .WithMany()
                    .HasForeignKey("MemberRoleId");
                // The person side is required and ClientCascade, so deleting a tracked Person also
                // deletes that person's tracked memberships.
                b.HasOne("JALREVIO.Shared.Entities.Person", "Person")
                    .WithMany()
                    .HasForeignKey("PersonId")
                    .OnDelete(DeleteBehavior.ClientCascade)
                    .IsRequired();
                b.Navigation("Checklist");
                b.Navigation("MemberRole");
                b.Navigation("Person");
            });
        modelBuilder.Entity("JALREVIO.Shared.Entities.Checkpoint", b =>
            {
                // Checkpoint has two relationships to Area, using AreaId and SubAreaId. Naming the
                // navigations Area and SubArea keeps EF from merging them into one relationship.
                b.HasOne("JALREVIO.Shared.Entities.Area", "Area")
                    .WithMany()
                    .HasForeignKey("AreaId")
                    .OnDelete(DeleteBehavior.ClientCascade)
                    .IsRequired();
                // Deleting a tracked checklist removes its tracked checkpoints. Defects also point
                // to checkpoints with ClientCascade, so the removal can continue further down the
                // chain for tracked entities.
                b.HasOne("JALREVIO.Shared.Entities.Checklist", "Checklist")
                    .WithMany("Checkpoints")
                    .HasForeignKey("ChecklistId")
                    .OnDelete(DeleteBehavior.ClientCascade)
                    .IsRequired();
                // The sub-area is optional and has no delete behaviour, so deleting an area used
                // as a sub-area does not cascade to checkpoints.
                b.HasOne("JALREVIO.Shared.Entities.Area", "SubArea")
                    .WithMany()
                    .HasForeignKey("SubAreaId");
                b.Navigation("Area");
                b.Navigation("Checklist");
                b.Navigation("SubArea");
            });
        modelBuilder.Entity("JALREVIO.Shared.Entities.CheckpointsFileEntries", b =>
            {
                // Both sides of this link are required with ClientCascade. Deleting a tracked
                // checkpoint or a tracked file entry removes the tracked link rows, but not the
                // entity on the other side.
                b.HasOne("JALREVIO.Shared.Entities.Checkpoint", "Checkpoint")
                    .WithMany("CheckpointsFileEntries")
                    .HasForeignKey("CheckpointId")
                    .OnDelete(DeleteBehavior.ClientCascade)
                    .IsRequired();
                b.HasOne("JALREVIO.Shared.FileEntries.FileEntry", "FileEntry")
                    .WithMany()
                    .HasForeignKey("FileEntryId")
                    .OnDelete(DeleteBehavior.ClientCascade)
                    .IsRequired();
                b.Navigation("Checkpoint");
                b.Navigation("FileEntry");
            });
        // Only Company exposes the link rows, through IncludedAreas. Area has no collection back.
        modelBuilder.Entity("JALREVIO.Shared.Entities.CompaniesAreas", b =>
            {
                b.HasOne("JALREVIO.Shared.Entities.Area", "Area")
                    .WithMany()
                    .HasForeignKey("AreaId")
                    .OnDelete(DeleteBehavior.ClientCascade)
                    .IsRequired();
                b.HasOne("JALREVIO.Shared.Entities.Company", "Company")
                    .WithMany("IncludedAreas")
                    .HasForeignKey("CompanyId")
                    .OnDelete(DeleteBehavior.ClientCascade)
                    .IsRequired();
                b.Navigation("Area");
                b.Navigation("Company");
            });
        modelBuilder.Entity("JALREVIO.Shared.Entities.CompaniesCategories", b =>
            {
                // Deleting a tracked category deletes its tracked company links. The company
                // side's collection is CompaniesCategories.
                b.HasOne("JALREVIO.Shared.Entities.Category", "Category")
                    .WithMany()
                    .HasForeignKey("CategoryId")
                    .OnDelete(DeleteBehavior.ClientCascade)
                    .IsRequired();
                b.HasOne("JALREVIO.Shared.Entities.Company", "Company")
                    .WithMany("CompaniesCategories")
                    .HasForeignKey("CompanyId")
                    .OnDelete(DeleteBehavior.ClientCascade)
                    .IsRequired();
                b.Navigation("Category");
                b.Navigation("Company");
            });
        modelBuilder.Entity("JALREVIO.Shared.Entities.CompaniesFileEntries", b =>
            {
                // These are the model-side relationships for the table that Up creates. Company
                // exposes its links as CompaniesFileEntries, and FileEntry has no inverse
                // collection.
                b.HasOne("JALREVIO.Shared.Entities.Company", "Company")
                    .WithMany("CompaniesFileEntries")
                    .HasForeignKey("CompanyId")
                    .OnDelete(DeleteBehavior.ClientCascade)
                    .IsRequired();
                b.HasOne("JALREVIO.Shared.FileEntries.FileEntry", "FileEntry")
                    .WithMany()
                    .HasForeignKey("FileEntryId")
                    .OnDelete(DeleteBehavior.ClientCascade)
                    .IsRequired();
                b.Navigation("Company");
                b.Navigation("FileEntry");
            });
        // A company's department and responsible person are both optional references with no
        // inverse collection.
        modelBuilder.Entity("JALREVIO.Shared.Entities.Company", b =>
            {
                b.HasOne("JALREVIO.Shared.Entities.Department", "Department")
                    .WithMany()
                    .HasForeignKey("DepartmentId");
                b.HasOne("JALREVIO.Shared.Entities.Person", "Responsible")
                    .WithMany()
                    .HasForeignKey("ResponsibleId");
                b.Navigation("Department");
                b.Navigation("Responsible");
            });
        modelBuilder.Entity("JALREVIO.Shared.Entities.Defect", b =>
            {
                // The checkpoint is required with ClientCascade, so removing a tracked checkpoint
                // removes its tracked defects. Checkpoint has no Defects collection.
                b.HasOne("JALREVIO.Shared.Entities.Checkpoint", "Checkpoint")
                    .WithMany()
                    .HasForeignKey("CheckpointId")
                    .OnDelete(DeleteBehavior.ClientCascade)
                    .IsRequired();
                b.HasOne("JALREVIO.Shared.Entities.Department", "Department")
                    .WithMany()
                    .HasForeignKey("DepartmentId");
                b.HasOne("JALREVIO.Shared.Entities.Location", "Location")
                    .WithMany()
                    .HasForeignKey("LocationId");
                // Measure.Defects is the inverse. The link is optional, so a defect can exist
                // without a measure, and deleting a measure does not cascade to defects.
                b.HasOne("JALREVIO.Shared.Entities.Measure", "Measure")
                    .WithMany("Defects")
                    .HasForeignKey("MeasureId");
                b.HasOne("JALREVIO.Shared.Entities.PayingOffice", "PayingOffice")
                    .WithMany()
                    .HasForeignKey("PayingOfficeId");
                b.Navigation("Checkpoint");
                b.Navigation("Department");
                b.Navigation("Location");
                b.Navigation("Measure");
                b.Navigation("PayingOffice");
            });
        modelBuilder.Entity("JALREVIO.Shared.Entities.DefectsFileEntries", b =>
            {
                // Defect exposes DefectsFileEntries. Deleting a tracked defect or file entry
                // removes the tracked link rows.
                b.HasOne("JALREVIO.Shared.Entities.Defect", "Defect")
                    .WithMany("DefectsFileEntries")
                    .HasForeignKey("DefectId")
                    .OnDelete(DeleteBehavior.ClientCascade)
                    .IsRequired();
                b.HasOne("JALREVIO.Shared.FileEntries.FileEntry", "FileEntry")
                    .WithMany()
                    .HasForeignKey("FileEntryId")
                    .OnDelete(DeleteBehavior.ClientCascade)
                    .IsRequired();
                b.Navigation("Defect");
                b.Navigation("FileEntry");
            });
        // Effectiveness has one declared reference, its optional Responsible person. Its other
        // links come from Measure and EffectivenessFileEntries.
        modelBuilder.Entity("JALREVIO.Shared.Entities.Effectiveness", b =>
            {
                b.HasOne("JALREVIO.Shared.Entities.Person", "Responsible")
                    .WithMany()
                    .HasForeignKey("ResponsibleId");
                b.Navigation("Responsible");
            });
        modelBuilder.Entity("JALREVIO.Shared.Entities.EffectivenessFileEntries", b =>
            {
                // The effectiveness side exposes EffectivenessFileEntries. Both foreign keys are
                // required and ClientCascade, so a link row cannot outlive either end inside a
                // tracking context.
                b.HasOne("JALREVIO.Shared.Entities.Effectiveness", "Effectiveness")
                    .WithMany("EffectivenessFileEntries")
                    .HasForeignKey("EffectivenessId")
                    .OnDelete(DeleteBehavior.ClientCascade)
                    .IsRequired();
                b.HasOne("JALREVIO.Shared.FileEntries.FileEntry", "FileEntry")
                    .WithMany()
                    .HasForeignKey("FileEntryId")
                    .OnDelete(DeleteBehavior.ClientCascade)
                    .IsRequired();
                b.Navigation("Effectiveness");
                b.Navigation("FileEntry");
            });
        modelBuilder.Entity("JALREVIO.Shared.Entities.GlossaryEntry", b =>
            {
                // A null navigation name means GlossaryEntry has no property back to its category.
                // Only the principal side's Glossary collection reaches these rows.
                b.HasOne("JALREVIO.Shared.Entities.Category", null)
                    .WithMany("Glossary")
                    .HasForeignKey("CategoryId");
                // Same shape for checkpoints: no back-reference on the entry, only a
                // Checkpoint.Glossary collection.
                b.HasOne("JALREVIO.Shared.Entities.Checkpoint", null)
                    .WithMany("Glossary")
                    .HasForeignKey("CheckpointId");
                // The entry keeps only the key column PayingOfficePropertyId. The property type
                // exposes its entries through Glossary.
                b.HasOne("JALREVIO.Shared.Entities.PayingOfficeProperty", null)
                    .WithMany("Glossary")
                    .HasForeignKey("PayingOfficePropertyId");
                // The fourth optional owner. An entry may fill any or none of the four keys,
                // because the model sets no rule among them.
                b.HasOne("JALREVIO.Shared.Entities.Question", null)
                    .WithMany("Glossary")
                    .HasForeignKey("QuestionId");
            });
        // A location's department and responsible person are optional and have no inverse
        // collections.
        modelBuilder.Entity("JALREVIO.Shared.Entities.Location", b =>
            {
                b.HasOne("JALREVIO.Shared.Entities.Department", "Department")
                    .WithMany()
                    .HasForeignKey("DepartmentId");
                b.HasOne("JALREVIO.Shared.Entities.Person", "Responsible")
                    .WithMany()
                    .HasForeignKey("ResponsibleId");
                b.Navigation("Department");
                b.Navigation("Responsible");
            });
        // Location exposes these rows as IncludedAreas, the same collection name Company and
        // PayingOffice use for their own area links.
        modelBuilder.Entity("JALREVIO.Shared.Entities.LocationsAreas", b =>
            {
                b.HasOne("JALREVIO.Shared.Entities.Area", "Area")
                    .WithMany()
                    .HasForeignKey("AreaId")
                    .OnDelete(DeleteBehavior.ClientCascade)
                    .IsRequired();
                b.HasOne("JALREVIO.Shared.Entities.Location", "Location")
                    .WithMany("IncludedAreas")
                    .HasForeignKey("LocationId")
                    .OnDelete(DeleteBehavior.ClientCascade)
                    .IsRequired();
                b.Navigation("Area");
                b.Navigation("Location");
            });
        // Deleting a tracked location or category removes the tracked link rows between them.
        modelBuilder.Entity("JALREVIO.Shared.Entities.LocationsCategories", b =>
            {
                b.HasOne("JALREVIO.Shared.Entities.Category", "Category")
                    .WithMany()
                    .HasForeignKey("CategoryId")
                    .OnDelete(DeleteBehavior.ClientCascade)
                    .IsRequired();
                b.HasOne("JALREVIO.Shared.Entities.Location", "Location")
                    .WithMany("LocationsCategories")
                    .HasForeignKey("LocationId")
                    .OnDelete(DeleteBehavior.ClientCascade)
                    .IsRequired();
                b.Navigation("Category");
                b.Navigation("Location");
            });
        // Location exposes its file links as LocationsFileEntries. FileEntry exposes none.
        modelBuilder.Entity("JALREVIO.Shared.Entities.LocationsFileEntries", b =>
            {
                b.HasOne("JALREVIO.Shared.FileEntries.FileEntry", "FileEntry")
                    .WithMany()
                    .HasForeignKey("FileEntryId")
                    .OnDelete(DeleteBehavior.ClientCascade)
                    .IsRequired();
                b.HasOne("JALREVIO.Shared.Entities.Location", "Location")
                    .WithMany("LocationsFileEntries")
                    .HasForeignKey("LocationId")
                    .OnDelete(DeleteBehavior.ClientCascade)
                    .IsRequired();
                b.Navigation("FileEntry");
                b.Navigation("Location");
            });
        // Measure depends on most other entities. Each reference here is optional, so deleting a
        // person, location, paying office or effectiveness never cascades to measures.
        modelBuilder.Entity("JALREVIO.Shared.Entities.Measure", b =>
            {
                // For a one-to-one link EF cannot infer which side holds the foreign key, so
                // HasForeignKey names Measure explicitly. The unique filtered index on
                // CreatingEffectivenessId above enforces that one effectiveness creates at most
                // one measure.
                b.HasOne("JALREVIO.Shared.Entities.Effectiveness", "CreatingEffectiveness")
                    .WithOne("ResultingMeasure")
                    .HasForeignKey("JALREVIO.Shared.Entities.Measure", "CreatingEffectivenessId");
                // A separate one-to-many link through EffectivenessId. A measure can therefore
                // belong to one effectiveness through Measures and be created by an effectiveness
                // through CreatingEffectiveness, each with its own column.
                b.HasOne("JALREVIO.Shared.Entities.Effectiveness", "Effectiveness")
                    .WithMany("Measures")
                    .HasForeignKey("EffectivenessId");
                // Four Person references each need a distinct navigation name, or EF could not
                // tell which foreign key column belongs to which relationship.
                b.HasOne("JALREVIO.Shared.Entities.Person", "Executor")
                    .WithMany()
                    .HasForeignKey("ExecutorId");
                b.HasOne("JALREVIO.Shared.Entities.Person", "FinishedExecutor")
                    .WithMany()
                    .HasForeignKey("FinishedExecutorId");
                b.HasOne("JALREVIO.Shared.Entities.Person", "FinishedResponsible")
                    .WithMany()
                    .HasForeignKey("FinishedResponsibleId");
                b.HasOne("JALREVIO.Shared.Entities.Location", "Location")
                    .WithMany()
                    .HasForeignKey("LocationId");
                b.HasOne("JALREVIO.Shared.Entities.PayingOffice", "PayingOffice")
                    .WithMany()
                    .HasForeignKey("PayingOfficeId");
                b.HasOne("JALREVIO.Shared.Entities.Person", "Responsible")
                    .WithMany()
                    .HasForeignKey("ResponsibleId");
                b.Navigation("CreatingEffectiveness");
                b.Navigation("Effectiveness");
                b.Navigation("Executor");
                b.Navigation("FinishedExecutor");
                b.Navigation("FinishedResponsible");
                b.Navigation("Location");
                b.Navigation("PayingOffice");
                b.Navigation("Responsible");
            });
        // The defect reference is optional and not part of the key, so deleting a defect does not
        // delete the file link through this relationship.
        modelBuilder.Entity("JALREVIO.Shared.Entities.MeasuresFileEntries", b =>
            {
                b.HasOne("JALREVIO.Shared.Entities.Defect", "Defect")
                    .WithMany()
                    .HasForeignKey("DefectId");
                b.HasOne("JALREVIO.Shared.FileEntries.FileEntry", "FileEntry")
                    .WithMany()
                    .HasForeignKey("FileEntryId")
                    .OnDelete(DeleteBehavior.ClientCascade)
                    .IsRequired();
                // The measure side exposes MeasuresFileEntries. Deleting a tracked measure deletes
                // its tracked file links.
                b.HasOne("JALREVIO.Shared.Entities.Measure", "Measure")
                    .WithMany("MeasuresFileEntries")
                    .HasForeignKey("MeasureId")
                    .OnDelete(DeleteBehavior.ClientCascade)
                    .IsRequired();
                b.Navigation("Defect");
                b.Navigation("FileEntry");
                b.Navigation("Measure");
            });
        // A paying office's location, department and responsible person are all optional, with no
        // inverse collections.
        modelBuilder.Entity("JALREVIO.Shared.Entities.PayingOffice", b =>
            {
                b.HasOne("JALREVIO.Shared.Entities.Department", "Department")
                    .WithMany()
                    .HasForeignKey("DepartmentId");
                b.HasOne("JALREVIO.Shared.Entities.Location", "Location")
                    .WithMany()
                    .HasForeignKey("LocationId");
                b.HasOne("JALREVIO.Shared.Entities.Person", "Responsible")
                    .WithMany()
                    .HasForeignKey("ResponsibleId");
                b.Navigation("Department");
                b.Navigation("Location");
                b.Navigation("Responsible");
            });
        // A catalog property may be bound to an area. Area has no collection of properties.
        modelBuilder.Entity("JALREVIO.Shared.Entities.PayingOfficeProperty", b =>
            {
                b.HasOne("JALREVIO.Shared.Entities.Area", "Area")
                    .WithMany()
                    .HasForeignKey("AreaId");
                b.Navigation("Area");
            });
        // PayingOffice exposes these rows as IncludedAreas. Both foreign keys are required with
        // ClientCascade.
        modelBuilder.Entity("JALREVIO.Shared.Entities.PayingOfficesAreas", b =>
            {
                b.HasOne("JALREVIO.Shared.Entities.Area", "Area")
                    .WithMany()
                    .HasForeignKey("AreaId")
                    .OnDelete(DeleteBehavior.ClientCascade)
                    .IsRequired();
                b.HasOne("JALREVIO.Shared.Entities.PayingOffice", "PayingOffice")
                    .WithMany("IncludedAreas")
                    .HasForeignKey("PayingOfficeId")
                    .OnDelete(DeleteBehavior.ClientCascade)
                    .IsRequired();
                b.Navigation("Area");
                b.Navigation("PayingOffice");
            });
        // The paying office side exposes PayingOfficesProperties. The catalog side has no
        // collection, so the answers for a property are reached through queries on this entity.
        modelBuilder.Entity("JALREVIO.Shared.Entities.PayingOfficesProperties", b =>
            {
                b.HasOne("JALREVIO.Shared.Entities.PayingOffice", "PayingOffice")
                    .WithMany("PayingOfficesProperties")
                    .HasForeignKey("PayingOfficeId")
                    .OnDelete(DeleteBehavior.ClientCascade)
                    .IsRequired();
                // Deleting a tracked catalog property deletes the tracked answers that reference
                // it.
                b.HasOne("JALREVIO.Shared.Entities.PayingOfficeProperty", "Property")
                    .WithMany()
                    .HasForeignKey("PropertyId")
                    .OnDelete(DeleteBehavior.ClientCascade)
                    .IsRequired();
                b.Navigation("PayingOffice");
                b.Navigation("Property");
            });
        // A person's department and primary role are optional references with no inverse
        // collections.
        modelBuilder.Entity("JALREVIO.Shared.Entities.Person", b =>
            {
                b.HasOne("JALREVIO.Shared.Entities.Department", "Department")
                    .WithMany()
                    .HasForeignKey("DepartmentId");
                b.HasOne("JALREVIO.Shared.Entities.MemberRole", "PrimaryRole")
                    .WithMany()
                    .HasForeignKey("PrimaryRoleId");
                b.Navigation("Department");
                b.Navigation("PrimaryRole");
            });
        // The Identity link entities use null navigation names, so the claim, login, role-link and
        // token types hold only key columns. Deleting a tracked role or user removes their tracked
        // rows.
        modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityRoleClaim<string>", b =>
            {
                b.HasOne("Microsoft.AspNetCore.Identity.IdentityRole", null)
                    .WithMany()
                    .HasForeignKey("RoleId")
                    .OnDelete(DeleteBehavior.ClientCascade)
                    .IsRequired();
            });
        // User claims depend on the application's user type, not the base IdentityUser, so they
        // are tied to ApplicationUser here.
        modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityUserClaim<string>", b =>
            {
                b.HasOne("JALREVIO.Server.Identity.ApplicationUser", null)
                    .WithMany()
                    .HasForeignKey("UserId")
                    .OnDelete(DeleteBehavior.ClientCascade)
                    .IsRequired();
            });
        // A login row cannot exist without its user, because UserId is required here.
        modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityUserLogin<string>", b =>
            {
                b.HasOne("JALREVIO.Server.Identity.ApplicationUser", null)
                    .WithMany()
                    .HasForeignKey("UserId")
                    .OnDelete(DeleteBehavior.ClientCascade)
                    .IsRequired();
            });
        // The user-role link depends on both sides. Deleting a tracked role or a tracked user
        // removes the tracked link rows.
        modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityUserRole<string>", b =>
            {
                b.HasOne("Microsoft.AspNetCore.Identity.IdentityRole", null)
                    .WithMany()
                    .HasForeignKey("RoleId")
                    .OnDelete(DeleteBehavior.ClientCascade)
                    .IsRequired();
                b.HasOne("JALREVIO.Server.Identity.ApplicationUser", null)
                    .WithMany()
                    .HasForeignKey("UserId")
                    .OnDelete(DeleteBehavior.ClientCascade)
                    .IsRequired();
            });
        // Tokens depend on their user in the same way as claims and logins.
        modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityUserToken<string>", b =>
            {
                b.HasOne("JALREVIO.Server.Identity.ApplicationUser", null)
                    .WithMany()
                    .HasForeignKey("UserId")
                    .OnDelete(DeleteBehavior.ClientCascade)
                    .IsRequired();
            });
        // The third pass declares principal-side collection navigations. Each name here must match
        // a WithMany name above, or EF would treat it as a separate relationship.
        modelBuilder.Entity("JALREVIO.Shared.Entities.Area", b =>
            {
                b.Navigation("AreasQuestions");
            });
        // The collection filled by GlossaryEntry.CategoryId.
        modelBuilder.Entity("JALREVIO.Shared.Entities.Category", b =>
            {
                b.Navigation("Glossary");
            });
        // Checklist exposes three collections. ChecklistsAreas, ChecklistsMembers and Checkpoints
        // are the targets of the ClientCascade links declared above.
        modelBuilder.Entity("JALREVIO.Shared.Entities.Checklist", b =>
            {
                b.Navigation("ChecklistsAreas");
                b.Navigation("ChecklistsMembers");
                b.Navigation("Checkpoints");
            });
        // Checkpoint exposes its file links and its glossary entries.
        modelBuilder.Entity("JALREVIO.Shared.Entities.Checkpoint", b =>
            {
                b.Navigation("CheckpointsFileEntries");
                b.Navigation("Glossary");
            });
        // Company exposes CompaniesFileEntries, whose table Up creates, next to its category and
        // area links.
        modelBuilder.Entity("JALREVIO.Shared.Entities.Company", b =>
            {
                b.Navigation("CompaniesCategories");
                b.Navigation("CompaniesFileEntries");
                b.Navigation("IncludedAreas");
            });
        // Only the file links are exposed. Defect has no collection of measures.
        modelBuilder.Entity("JALREVIO.Shared.Entities.Defect", b =>
            {
                b.Navigation("DefectsFileEntries");
            });
        // ResultingMeasure is a single reference, the inverse of the one-to-one link. Measures is
        // the collection for the separate EffectivenessId link.
        modelBuilder.Entity("JALREVIO.Shared.Entities.Effectiveness", b =>
            {
                b.Navigation("EffectivenessFileEntries");
                b.Navigation("Measures");
                b.Navigation("ResultingMeasure");
            });
        // Location exposes the same three kinds of link collections as Company.
        modelBuilder.Entity("JALREVIO.Shared.Entities.Location", b =>
            {
                b.Navigation("IncludedAreas");
                b.Navigation("LocationsCategories");
                b.Navigation("LocationsFileEntries");
            });
        // Defects is the inverse of Defect.MeasureId. MeasuresFileEntries holds the measure's file
        // links.
        modelBuilder.Entity("JALREVIO.Shared.Entities.Measure", b =>
            {
                b.Navigation("Defects");
                b.Navigation("MeasuresFileEntries");
            });
        // PayingOffice exposes its area links and its per-property answers.
        modelBuilder.Entity("JALREVIO.Shared.Entities.PayingOffice", b =>
            {
                b.Navigation("IncludedAreas");
                b.Navigation("PayingOfficesProperties");
            });
        // The catalog property exposes only its glossary entries.
        modelBuilder.Entity("JALREVIO.Shared.Entities.PayingOfficeProperty", b =>
            {
                b.Navigation("Glossary");
            });
        // Question exposes its area links and its glossary entries. These are the last navigations
        // in the model.
        modelBuilder.Entity("JALREVIO.Shared.Entities.Question", b =>
            {
                b.Navigation("AreasQuestions");
                b.Navigation("Glossary");
            });
    }
}
