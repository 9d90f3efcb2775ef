/*
 * Registers an Entity Framework Core migration for ApplicationDbContext. Its Up method has no
 * table or column operations of its own; it only makes eleven calls to
 * MigrationUtility.SqlFromResource, in a fixed order. BuildTargetModel records the relational
 * model for SQL Server that the database should match once this migration has run. That model is
 * declared in three passes. The first pass sets columns, keys, indexes and table names for every
 * entity. The second adds relationships between entities. The third lists the remaining collection
 * and reference navigations on principal types. Migrations are ordered by their ID string, and the
 * same string is stored in the migrations history table when Up succeeds.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace JALREVIO.Server.Migrations
{
    /// <summary>
    /// EF Core finds this migration through these two attributes. DbContext ties it to
    /// ApplicationDbContext, so it is applied only to that context's database. The Migration ID
    /// string sets its place among that context's migrations, which are applied in ID order. The ID
    /// is also the value written to the history table, so renaming it makes EF treat the migration
    /// as not yet applied.
    /// </summary>
    [DbContext(typeof(JALREVIO.Server.Data.ApplicationDbContext))]
    [Migration("20261007190109_DataMigration_DV01.03")]
    public class DataMigration_DV0103 : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The eleven calls run from top to bottom, and each receives the same builder, so
            // anything they record on it is applied in exactly this order. The letter suffixes A
            // to F in the DV01.01 group and A to D in the DV01.02 group follow the call order. A
            // new script must therefore be called at the right position, not only added as a
            // resource. The interpolated strings contain no placeholders, so each resource name is
            // a constant. Every call passes the same StoredProcedures type.
            MigrationUtility.SqlFromResource(migrationBuilder, typeof(StoredProcedures), $"DataMigrationDV0103.from_DV01.01_A_upd_checklists_.sql");
            MigrationUtility.SqlFromResource(migrationBuilder, typeof(StoredProcedures), $"DataMigrationDV0103.from_DV01.01_B_upd_company.sql");
            MigrationUtility.SqlFromResource(migrationBuilder, typeof(StoredProcedures), $"DataMigrationDV0103.from_DV01.01_C_upd_locations.sql");
            MigrationUtility.SqlFromResource(migrationBuilder, typeof(StoredProcedures), $"DataMigrationDV0103.from_DV01.01_D_upd_payingoffices.sql");
            MigrationUtility.SqlFromResource(migrationBuilder, typeof(StoredProcedures), $"DataMigrationDV0103.from_DV01.01_E_upd_fileentries.sql");
            // Last of the six DV01.01 calls. Everything recorded for the DV01.01 group is on the
            // builder before any DV01.02 call is made.
            MigrationUtility.SqlFromResource(migrationBuilder, typeof(StoredProcedures), $"DataMigrationDV0103.from_DV01.01_F_upd_measures.sql");
            // The DV01.02 group starts here. Its four calls come after all six DV01.01 calls, so
            // anything they record runs after everything the first group recorded within this
            // migration.
            MigrationUtility.SqlFromResource(migrationBuilder, typeof(StoredProcedures), $"DataMigrationDV0103.from_DV01.02_A_upd_company.sql");
            MigrationUtility.SqlFromResource(migrationBuilder, typeof(StoredProcedures), $"DataMigrationDV0103.from_DV01.02_B_upd_locations.sql");
            MigrationUtility.SqlFromResource(migrationBuilder, typeof(StoredProcedures), $"DataMigrationDV0103.from_DV01.02_C_upd_payingoffices.sql");
            MigrationUtility.SqlFromResource(migrationBuilder, typeof(StoredProcedures), $"DataMigrationDV0103.from_DV01.02_D_upd_cashcenter.sql");
            // TrimEmail is the last call, after both groups. Whatever it records runs after the
            // ten preceding scripts.
            MigrationUtility.SqlFromResource(migrationBuilder, typeof(StoredProcedures), $"DataMigrationDV0103.TrimEmail.sql");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
        }

        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // ProductVersion records the EF Core version that generated this model.
            // MaxIdentifierLength 128 is the SQL Server identifier limit; EF shortens generated
            // names for keys, indexes and constraints to fit within it.
            modelBuilder
                .HasAnnotation("ProductVersion", "10.0.12")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Makes IDENTITY columns the model-wide value-generation strategy for SQL Server. Each
            // integer Id below is marked ValueGeneratedOnAdd and UseIdentityColumn, so EF leaves
            // Id out of the INSERT, the database assigns it, and EF reads it back after
            // SaveChanges. With the default seed and increment of 1, the first row in an empty
            // table gets Id 1, the next gets 2.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

            // Four named sequences are declared in the default schema (the null schema argument)
            // and use the default long type. StartsAt(1000L) makes the first NEXT VALUE FOR return
            // 1000, then 1001 and so on, with the default increment of 1. No property in this
            // model is configured with any of them, so they stand apart from the identity Id
            // columns.
            RelationalModelBuilderExtensions.HasSequence(modelBuilder, "seqChecklists", (string)null)
                .StartsAt(1000L);

            // A separate sequence object with the same start value. Drawing 1000 from
            // seqChecklists does not advance seqDefects, which still returns 1000 on its own first
            // call.
            RelationalModelBuilderExtensions.HasSequence(modelBuilder, "seqDefects", (string)null)
                .StartsAt(1000L);

            RelationalModelBuilderExtensions.HasSequence(modelBuilder, "seqEffectiveness", (string)null)
                .StartsAt(1000L);

            RelationalModelBuilderExtensions.HasSequence(modelBuilder, "seqMeasures", (string)null)
                .StartsAt(1000L);

            // First pass for the Identity user type, which is named from the server project while
            // the domain entities below come from the shared project. Because the type is named by
            // a string, this model is built from these calls alone and not from the current class.
            modelBuilder.Entity("JALREVIO.Server.Identity.ApplicationUser", b =>
            {
                // The string key is held as nvarchar(450). At two bytes per character, 450
                // characters fill the 900-byte SQL Server index key limit. This lets the primary
                // key, and the UserId columns in the Identity tables further down that point here,
                // be indexed.
                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Id"),
                    "nvarchar(450)");

                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("AccessFailedCount"),
                    "int");

                // Marked as a concurrency token, so EF puts the originally read value into the
                // WHERE clause of UPDATE and DELETE statements. If another writer has changed it,
                // zero rows match and SaveChanges throws DbUpdateConcurrencyException.
                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("ConcurrencyStamp")
                        .IsConcurrencyToken(),
                    "nvarchar(max)");

                // Nullable, so a user can exist without a department. The Department relationship
                // declared in the second pass uses this column and is optional for that reason.
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(
                    b.Property<int?>("DepartmentId"),
                    "int");

                // HasMaxLength(256) and the explicit column type both say 256. Changing one
                // without the other puts the model and the column out of step.
                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Email")
                        .HasMaxLength(256),
                    "nvarchar(256)");

                RelationalPropertyBuilderExtensions.HasColumnType<bool>(
                    b.Property<bool>("EmailConfirmed"),
                    "bit");

                RelationalPropertyBuilderExtensions.HasColumnType<bool>(
                    b.Property<bool>("LockoutEnabled"),
                    "bit");

                // Stored with its UTC offset, unlike the datetime2 columns elsewhere, which keep
                // no offset. It is nullable, so a user can have no lockout end stored.
                RelationalPropertyBuilderExtensions.HasColumnType<DateTimeOffset?>(
                    b.Property<DateTimeOffset?>("LockoutEnd"),
                    "datetimeoffset");

                // Capped at 256 rather than max because SQL Server cannot use an nvarchar(max)
                // column as an index key. Both normalized columns are indexed further down.
                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("NormalizedEmail")
                        .HasMaxLength(256),
                    "nvarchar(256)");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("NormalizedUserName")
                        .HasMaxLength(256),
                    "nvarchar(256)");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("PasswordHash"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("PhoneNumber"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<bool>(
                    b.Property<bool>("PhoneNumberConfirmed"),
                    "bit");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("SecurityStamp"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<bool>(
                    b.Property<bool>("TwoFactorEnabled"),
                    "bit");

                // Same 256 cap as the other name and email columns. UserName itself is not
                // indexed; only its normalized form is.
                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("UserName")
                        .HasMaxLength(256),
                    "nvarchar(256)");

                b.HasKey("Id");

                // EF creates an index on each foreign key column by convention. Joins to
                // Departments, and the reference check SQL Server makes when a department row is
                // deleted, then avoid a table scan.
                b.HasIndex("DepartmentId");

                // EmailIndex is not unique, so the database allows two users with the same
                // normalized email.
                RelationalIndexBuilderExtensions.HasDatabaseName(
                    b.HasIndex("NormalizedEmail"),
                    "EmailIndex");

                // Unique, but filtered to rows where the normalized name is not null. Without the
                // filter, SQL Server treats NULL as a value in a unique index and allows only one
                // null row. With it, any number of users can have no name, while two users with
                // the same non-null normalized name are refused.
                RelationalIndexBuilderExtensions.HasFilter(
                    RelationalIndexBuilderExtensions.HasDatabaseName(
                        b.HasIndex("NormalizedUserName")
                            .IsUnique(),
                        "UserNameIndex"),
                    "[NormalizedUserName] IS NOT NULL");

                // A null schema argument maps the table into the database's default schema.
                RelationalEntityTypeBuilderExtensions.ToTable(
                    b,
                    "AspNetUsers",
                    (string)null);
            });

            // EmailProtocolEntry maps to the EmailProtocol table. It has an identity key, a
            // non-null SentDate and three nullable nvarchar(max) text columns.
            modelBuilder.Entity("JALREVIO.Shared.Emails.EmailProtocolEntry", b =>
            {
                // ValueGeneratedOnAdd together with UseIdentityColumn, repeated on every integer
                // Id below, is what makes the column IDENTITY. EF therefore never sends an
                // explicit Id on insert.
                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd(),
                    "int");

                SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(
                    b.Property<int>("Id"));

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("AdditionalInfo"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("EventName"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Recipients"),
                    "nvarchar(max)");

                // A non-nullable DateTime gives a NOT NULL datetime2 column. datetime2 keeps no
                // offset, so the caller decides whether local or UTC time is written.
                RelationalPropertyBuilderExtensions.HasColumnType<DateTime>(
                    b.Property<DateTime>("SentDate"),
                    "datetime2");

                b.HasKey("Id");

                RelationalEntityTypeBuilderExtensions.ToTable(
                    b,
                    "EmailProtocol");
            });

            // Templates carry an Active bit and an EventName. No index or uniqueness rule is set
            // on EventName, so several rows, active or not, may share one event name.
            modelBuilder.Entity("JALREVIO.Shared.Emails.EmailTemplate", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd(),
                    "int");

                SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(
                    b.Property<int>("Id"));

                RelationalPropertyBuilderExtensions.HasColumnType<bool>(
                    b.Property<bool>("Active"),
                    "bit");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("EventName"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("FluidTemplate"),
                    "nvarchar(max)");

                b.HasKey("Id");

                RelationalEntityTypeBuilderExtensions.ToTable(
                    b,
                    "EmailTemplates");
            });

            // Area rows are marked by the IsSubArea bit. Entities refer to Area through separate
            // columns, such as AreaId and SubAreaId on Checkpoint, which both point at this table.
            modelBuilder.Entity("JALREVIO.Shared.Entities.Area", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd(),
                    "int");

                SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(
                    b.Property<int>("Id"));

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Description"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<bool>(
                    b.Property<bool>("IsSubArea"),
                    "bit");

                // No and SubAreaNo are free nvarchar(max) text without indexes, so nothing here
                // keeps them unique or links one to the other.
                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("No"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("Scope"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("Sort"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("SubAreaNo"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Version"),
                    "nvarchar(max)");

                b.HasKey("Id");

                RelationalEntityTypeBuilderExtensions.ToTable(
                    b,
                    "Areas");
            });

            // Join table between areas and questions that also carries a Weight. Because the key
            // is the pair itself, a given area and question can be linked only once.
            modelBuilder.Entity("JALREVIO.Shared.Entities.AreasQuestions", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("AreaId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("QuestionId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("Weight"),
                    "int");

                // AreaId leads the composite key, so the key's own index already serves lookups by
                // area, and only QuestionId gets a separate index on the next line. Example: all
                // questions of area 5 are found through the key, and all areas of question 7
                // through the QuestionId index. The other join tables below follow the same
                // pattern.
                b.HasKey("AreaId", "QuestionId");

                b.HasIndex("QuestionId");

                RelationalEntityTypeBuilderExtensions.ToTable(
                    b,
                    "AreasQuestions");
            });

            // Category can nest through the self-referencing ParentCategoryId and can optionally
            // belong to an area. Both relationships are declared in the second pass.
            modelBuilder.Entity("JALREVIO.Shared.Entities.Category", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd(),
                    "int");

                SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(
                    b.Property<int>("Id"));

                RelationalPropertyBuilderExtensions.HasColumnType<int?>(
                    b.Property<int?>("AreaId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Description"),
                    "nvarchar(max)");

                // Two independent bits. A category may have both, either or neither set, because
                // nothing here constrains them.
                RelationalPropertyBuilderExtensions.HasColumnType<bool>(
                    b.Property<bool>("ForCompanies"),
                    "bit");

                RelationalPropertyBuilderExtensions.HasColumnType<bool>(
                    b.Property<bool>("ForLocations"),
                    "bit");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("No"),
                    "nvarchar(max)");

                // Nullable, so a top-level category has no parent. The self relationship uses the
                // default delete behaviour for optional keys, under which the database does not
                // cascade. EF therefore has to null out the loaded children before the parent row
                // can be deleted.
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(
                    b.Property<int?>("ParentCategoryId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("Sort"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("Type"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Version"),
                    "nvarchar(max)");

                b.HasKey("Id");

                b.HasIndex("AreaId");

                b.HasIndex("ParentCategoryId");

                RelationalEntityTypeBuilderExtensions.ToTable(
                    b,
                    "Categories");
            });

            // Checklist holds stored counters, dates, a required State and five optional
            // references: department, location, paying office, responsible person and subdivision.
            // Each of those references is indexed below.
            modelBuilder.Entity("JALREVIO.Shared.Entities.Checklist", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd(),
                    "int");

                SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(
                    b.Property<int>("Id"));

                // The six counters are non-nullable ints with no computed-column or default
                // configuration. They hold whatever value is saved, and an unset property stores
                // the CLR default of 0.
                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("CntAll"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("CntAllAreas"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("CntFail"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("CntOk"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("CntOmit"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("CntWorkAreas"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<int?>(
                    b.Property<int?>("DepartmentId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<DateTime?>(
                    b.Property<DateTime?>("FinishedDate"),
                    "datetime2");

                RelationalPropertyBuilderExtensions.HasColumnType<int?>(
                    b.Property<int?>("LocationId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("No"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<int?>(
                    b.Property<int?>("PayingOfficeId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Remark"),
                    "nvarchar(max)");

                // ResponsibleId points at a Person row, not at an Identity user. The second pass
                // maps it through the Responsible navigation.
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(
                    b.Property<int?>("ResponsibleId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("Scope"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<DateTime?>(
                    b.Property<DateTime?>("StartDate"),
                    "datetime2");

                // IsRequired makes State NOT NULL. Every other string column on Checklist is
                // nullable.
                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("State")
                        .IsRequired(),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<int?>(
                    b.Property<int?>("SubdivisionId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<DateTime?>(
                    b.Property<DateTime?>("TargetDate"),
                    "datetime2");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("TesteeAddress"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("TesteeDescription"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Version"),
                    "nvarchar(max)");

                b.HasKey("Id");

                // One index for each of the five foreign key columns used by the relationships in
                // the second pass, added by EF's convention.
                b.HasIndex("DepartmentId");

                b.HasIndex("LocationId");

                b.HasIndex("PayingOfficeId");

                b.HasIndex("ResponsibleId");

                b.HasIndex("SubdivisionId");

                RelationalEntityTypeBuilderExtensions.ToTable(
                    b,
                    "Checklists");
            });

            // Per-area counters for a checklist, with the same four Cnt columns as the
            // corresponding counters on Checklist. The pair key stops one area from appearing
            // twice in the same checklist.
            modelBuilder.Entity("JALREVIO.Shared.Entities.ChecklistsAreas", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("ChecklistId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("AreaId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("CntAll"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("CntFail"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("CntOk"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("CntOmit"),
                    "int");

                // ChecklistId leads the key, so a checklist's area rows are read through the key
                // index. AreaId therefore needs the separate index below.
                b.HasKey("ChecklistId", "AreaId");

                b.HasIndex("AreaId");

                RelationalEntityTypeBuilderExtensions.ToTable(
                    b,
                    "ChecklistsAreas");
            });

            // The key is (ChecklistId, PersonId), so a person joins a given checklist at most once
            // and holds at most one MemberRoleId there. The role is optional.
            modelBuilder.Entity("JALREVIO.Shared.Entities.ChecklistsMembers", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("ChecklistId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("PersonId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<int?>(
                    b.Property<int?>("MemberRoleId"),
                    "int");

                b.HasKey("ChecklistId", "PersonId");

                // MemberRoleId and PersonId both get indexes because each is a foreign key and
                // neither leads the primary key.
                b.HasIndex("MemberRoleId");

                b.HasIndex("PersonId");

                RelationalEntityTypeBuilderExtensions.ToTable(
                    b,
                    "ChecklistsMembers");
            });

            // Checkpoint shares field names with Question, such as Text, Hazard, Action, Legal,
            // Legal2, Mainarea, Hint and Omissible, and adds its own Response, Notes and LastEdit.
            // QuestionId has no relationship in this model, so it gets no foreign key constraint
            // and no index.
            modelBuilder.Entity("JALREVIO.Shared.Entities.Checkpoint", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd(),
                    "int");

                SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(
                    b.Property<int>("Id"));

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Action"),
                    "nvarchar(max)");

                // AreaId is a non-nullable int, which makes the Area relationship required.
                // SubAreaId further down is nullable, and its relationship is optional.
                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("AreaId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("ChecklistId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Description"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Hazard"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Hint"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<DateTime?>(
                    b.Property<DateTime?>("LastEdit"),
                    "datetime2");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Legal"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Legal2"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Mainarea"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("No"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Notes"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<bool>(
                    b.Property<bool>("Omissible"),
                    "bit");

                // A plain nullable int. Unlike AreaId and SubAreaId, it is not tied to any table
                // by this model.
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(
                    b.Property<int?>("QuestionId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Response"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<int?>(
                    b.Property<int?>("SubAreaId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Text"),
                    "nvarchar(max)");

                b.HasKey("Id");

                // Indexes cover the three foreign key columns AreaId, ChecklistId and SubAreaId.
                b.HasIndex("AreaId");

                b.HasIndex("ChecklistId");

                b.HasIndex("SubAreaId");

                RelationalEntityTypeBuilderExtensions.ToTable(
                    b,
                    "Checkpoints");
            });

            // Links checkpoints to file entries. A file entry can also be linked from the other
            // join tables ending in FileEntries (companies, defects, effectiveness, locations and
            // measures), so one FileEntries row can be shared by several owners.
            modelBuilder.Entity("JALREVIO.Shared.Entities.CheckpointsFileEntries", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("CheckpointId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("FileEntryId"),
                    "int");

                // CheckpointId leads the key, so FileEntryId gets its own index for lookups from
                // the file side.
                b.HasKey("CheckpointId", "FileEntryId");

                b.HasIndex("FileEntryId");

                RelationalEntityTypeBuilderExtensions.ToTable(
                    b,
                    "CheckpointsFileEntries");
            });

            // Besides the pair key, each row stores its own AreaDescription and AreaSort. These
            // are columns of this table, and nothing in the model keeps them in step with
            // Area.Description or Area.Sort.
            modelBuilder.Entity("JALREVIO.Shared.Entities.CompaniesAreas", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("CompanyId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("AreaId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("AreaDescription"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("AreaSort"),
                    "int");

                // CompanyId leads the key, so AreaId is indexed separately below.
                b.HasKey("CompanyId", "AreaId");

                b.HasIndex("AreaId");

                RelationalEntityTypeBuilderExtensions.ToTable(
                    b,
                    "CompaniesAreas");
            });

            // Plain company-to-category join with no extra columns. The pair key allows each
            // category once per company.
            modelBuilder.Entity("JALREVIO.Shared.Entities.CompaniesCategories", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("CompanyId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("CategoryId"),
                    "int");

                b.HasKey("CompanyId", "CategoryId");

                b.HasIndex("CategoryId");

                RelationalEntityTypeBuilderExtensions.ToTable(
                    b,
                    "CompaniesCategories");
            });

            // Company-to-file join. Both sides cascade in the second pass, so the row disappears
            // when either the company or the file entry is deleted.
            modelBuilder.Entity("JALREVIO.Shared.Entities.CompaniesFileEntries", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("CompanyId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("FileEntryId"),
                    "int");

                b.HasKey("CompanyId", "FileEntryId");

                b.HasIndex("FileEntryId");

                RelationalEntityTypeBuilderExtensions.ToTable(
                    b,
                    "CompaniesFileEntries");
            });

            // Mapped to the singular table name Company, while most other tables use plural names,
            // so raw SQL has to use the name given to ToTable below. LastChecklistId has no
            // relationship here, so it carries no foreign key to Checklists.
            modelBuilder.Entity("JALREVIO.Shared.Entities.Company", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd(),
                    "int");

                SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(
                    b.Property<int>("Id"));

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("CityAddress"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<int?>(
                    b.Property<int?>("DepartmentId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Description"),
                    "nvarchar(max)");

                // LastCheck and LastChecklistId are two separate nullable columns. The model does
                // not require both to be set together.
                RelationalPropertyBuilderExtensions.HasColumnType<DateTime?>(
                    b.Property<DateTime?>("LastCheck"),
                    "datetime2");

                RelationalPropertyBuilderExtensions.HasColumnType<int?>(
                    b.Property<int?>("LastChecklistId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Remark"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<int?>(
                    b.Property<int?>("ResponsibleId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("StreetAddress"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Version"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("ZipAddress"),
                    "nvarchar(max)");

                b.HasKey("Id");

                b.HasIndex("DepartmentId");

                b.HasIndex("ResponsibleId");

                RelationalEntityTypeBuilderExtensions.ToTable(
                    b,
                    "Company");
            });

            // A defect belongs to exactly one checkpoint through a required, cascading
            // relationship. It can optionally refer to a measure, department, location and paying
            // office.
            modelBuilder.Entity("JALREVIO.Shared.Entities.Defect", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd(),
                    "int");

                SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(
                    b.Property<int>("Id"));

                // Non-nullable, so every defect must name a checkpoint. Deleting that checkpoint
                // deletes the defect through the cascade set in the second pass.
                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("CheckpointId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<int?>(
                    b.Property<int?>("DepartmentId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<int?>(
                    b.Property<int?>("LocationId"),
                    "int");

                // Nullable link to a measure. Measure exposes the defects that point at it as its
                // Defects collection.
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(
                    b.Property<int?>("MeasureId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("No"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<int?>(
                    b.Property<int?>("PayingOfficeId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("Scope"),
                    "int");

                // State is NOT NULL here, as it is on Checklist, Effectiveness and Measure.
                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("State")
                        .IsRequired(),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("TesteeAddress"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("TesteeDescription"),
                    "nvarchar(max)");

                b.HasKey("Id");

                // One index per foreign key column. There are five, matching the five
                // relationships declared for Defect in the second pass.
                b.HasIndex("CheckpointId");

                b.HasIndex("DepartmentId");

                b.HasIndex("LocationId");

                b.HasIndex("MeasureId");

                b.HasIndex("PayingOfficeId");

                RelationalEntityTypeBuilderExtensions.ToTable(
                    b,
                    "Defects");
            });

            // Defect-to-file join with the same key and index layout as the other file join
            // tables.
            modelBuilder.Entity("JALREVIO.Shared.Entities.DefectsFileEntries", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("DefectId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("FileEntryId"),
                    "int");

                b.HasKey("DefectId", "FileEntryId");

                b.HasIndex("FileEntryId");

                RelationalEntityTypeBuilderExtensions.ToTable(
                    b,
                    "DefectsFileEntries");
            });

            // Department has only a Description. Users, checklists, companies, defects, locations,
            // paying offices and persons refer to it, all through optional, non-cascading
            // relationships.
            modelBuilder.Entity("JALREVIO.Shared.Entities.Department", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd(),
                    "int");

                SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(
                    b.Property<int>("Id"));

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Description"),
                    "nvarchar(max)");

                b.HasKey("Id");

                RelationalEntityTypeBuilderExtensions.ToTable(
                    b,
                    "Departments");
            });

            // Effectiveness is linked to measures in two ways, both configured from the Measure
            // side. One is a one-to-many through Measure.EffectivenessId; the other is a
            // one-to-one through Measure.CreatingEffectivenessId.
            modelBuilder.Entity("JALREVIO.Shared.Entities.Effectiveness", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd(),
                    "int");

                SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(
                    b.Property<int>("Id"));

                RelationalPropertyBuilderExtensions.HasColumnType<DateTime?>(
                    b.Property<DateTime?>("FinishedDate"),
                    "datetime2");

                RelationalPropertyBuilderExtensions.HasColumnType<bool>(
                    b.Property<bool>("HasBoardMotion"),
                    "bit");

                // The columns prefixed Measures are stored on this row. Nothing in the model fills
                // them from the Measures table.
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(
                    b.Property<int?>("MeasuresScope"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("MeasuresSubdivisionDescription"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("MeasuresTesteeAddress"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("MeasuresTesteeDescription"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("No"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Remark"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<int?>(
                    b.Property<int?>("ResponsibleId"),
                    "int");

                // ResultingMeasureId is a plain nullable column. The ResultingMeasure navigation
                // declared later is backed by Measure.CreatingEffectivenessId, not by this column,
                // and no index or foreign key is created for it.
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(
                    b.Property<int?>("ResultingMeasureId"),
                    "int");

                // State is the only required text column on Effectiveness.
                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("State")
                        .IsRequired(),
                    "nvarchar(max)");

                b.HasKey("Id");

                b.HasIndex("ResponsibleId");

                RelationalEntityTypeBuilderExtensions.ToTable(
                    b,
                    "Effectiveness");
            });

            // Join between effectiveness records and file entries, keyed by the pair.
            modelBuilder.Entity("JALREVIO.Shared.Entities.EffectivenessFileEntries", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("EffectivenessId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("FileEntryId"),
                    "int");

                // DefectId and MeasureId are extra nullable columns with no relationship or index
                // here, so the database does not check them against Defects or Measures.
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(
                    b.Property<int?>("DefectId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<int?>(
                    b.Property<int?>("MeasureId"),
                    "int");

                b.HasKey("EffectivenessId", "FileEntryId");

                b.HasIndex("FileEntryId");

                RelationalEntityTypeBuilderExtensions.ToTable(
                    b,
                    "EffectivenessFileEntries");
            });

            // A glossary entry maps to the Glossary table and has four nullable owner columns.
            // Each is optional, so an entry may have none, one or several set, and nothing here
            // limits that.
            modelBuilder.Entity("JALREVIO.Shared.Entities.GlossaryEntry", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd(),
                    "int");

                SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(
                    b.Property<int>("Id"));

                RelationalPropertyBuilderExtensions.HasColumnType<int?>(
                    b.Property<int?>("CategoryId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<int?>(
                    b.Property<int?>("CheckpointId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Description"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<int?>(
                    b.Property<int?>("PayingOfficePropertyId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<int?>(
                    b.Property<int?>("QuestionId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Word"),
                    "nvarchar(max)");

                b.HasKey("Id");

                // One index per owner column, each backing one of the four optional relationships
                // declared later.
                b.HasIndex("CategoryId");

                b.HasIndex("CheckpointId");

                b.HasIndex("PayingOfficePropertyId");

                b.HasIndex("QuestionId");

                RelationalEntityTypeBuilderExtensions.ToTable(
                    b,
                    "Glossary");
            });

            // Location keeps two sets of last-check data: LastCheck with LastChecklistId, and
            // PayingOfficeLastCheck with PayingOfficeLastChecklistId. Neither checklist id has a
            // relationship, so both are plain ints without foreign keys.
            modelBuilder.Entity("JALREVIO.Shared.Entities.Location", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd(),
                    "int");

                SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(
                    b.Property<int>("Id"));

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("CityAddress"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<int?>(
                    b.Property<int?>("DepartmentId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Description"),
                    "nvarchar(max)");

                // Three independent bits. The model does not tie HasPayingOffice to whether any
                // PayingOffices row has a LocationId pointing here.
                RelationalPropertyBuilderExtensions.HasColumnType<bool>(
                    b.Property<bool>("HasCashCenter"),
                    "bit");

                RelationalPropertyBuilderExtensions.HasColumnType<bool>(
                    b.Property<bool>("HasPayingOffice"),
                    "bit");

                RelationalPropertyBuilderExtensions.HasColumnType<bool>(
                    b.Property<bool>("IsPayingOfficeValid"),
                    "bit");

                RelationalPropertyBuilderExtensions.HasColumnType<DateTime?>(
                    b.Property<DateTime?>("LastCheck"),
                    "datetime2");

                RelationalPropertyBuilderExtensions.HasColumnType<int?>(
                    b.Property<int?>("LastChecklistId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<DateTime?>(
                    b.Property<DateTime?>("PayingOfficeLastCheck"),
                    "datetime2");

                RelationalPropertyBuilderExtensions.HasColumnType<int?>(
                    b.Property<int?>("PayingOfficeLastChecklistId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Remark"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<int?>(
                    b.Property<int?>("ResponsibleId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("StreetAddress"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Version"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("ZipAddress"),
                    "nvarchar(max)");

                b.HasKey("Id");

                b.HasIndex("DepartmentId");

                b.HasIndex("ResponsibleId");

                RelationalEntityTypeBuilderExtensions.ToTable(
                    b,
                    "Locations");
            });

            // Same shape as CompaniesAreas, with a pair key and its own AreaDescription and
            // AreaSort columns, here keyed by location.
            modelBuilder.Entity("JALREVIO.Shared.Entities.LocationsAreas", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("LocationId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("AreaId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("AreaDescription"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("AreaSort"),
                    "int");

                // LocationId leads the key, so AreaId is indexed separately below.
                b.HasKey("LocationId", "AreaId");

                b.HasIndex("AreaId");

                RelationalEntityTypeBuilderExtensions.ToTable(
                    b,
                    "LocationsAreas");
            });

            // Location-to-category join with no extra columns.
            modelBuilder.Entity("JALREVIO.Shared.Entities.LocationsCategories", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("LocationId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("CategoryId"),
                    "int");

                b.HasKey("LocationId", "CategoryId");

                b.HasIndex("CategoryId");

                RelationalEntityTypeBuilderExtensions.ToTable(
                    b,
                    "LocationsCategories");
            });

            // Location-to-file join. Both foreign keys cascade in the second pass.
            modelBuilder.Entity("JALREVIO.Shared.Entities.LocationsFileEntries", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("LocationId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("FileEntryId"),
                    "int");

                b.HasKey("LocationId", "FileEntryId");

                b.HasIndex("FileEntryId");

                RelationalEntityTypeBuilderExtensions.ToTable(
                    b,
                    "LocationsFileEntries");
            });

            // Measure has eight relationships, all optional. Two go to Effectiveness, four to
            // Person (Executor, FinishedExecutor, FinishedResponsible, Responsible), and one each
            // to Location and PayingOffice.
            modelBuilder.Entity("JALREVIO.Shared.Entities.Measure", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd(),
                    "int");

                SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(
                    b.Property<int>("Id"));

                RelationalPropertyBuilderExtensions.HasColumnType<int?>(
                    b.Property<int?>("CreatingEffectivenessId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<int?>(
                    b.Property<int?>("EffectivenessId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<int?>(
                    b.Property<int?>("ExecutorId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<DateTime?>(
                    b.Property<DateTime?>("FinishedDate"),
                    "datetime2");

                RelationalPropertyBuilderExtensions.HasColumnType<int?>(
                    b.Property<int?>("FinishedExecutorId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("FinishedRemark"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<int?>(
                    b.Property<int?>("FinishedResponsibleId"),
                    "int");

                // Impact, Probability and Risk are three separate nullable ints, and none is a
                // computed column.
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(
                    b.Property<int?>("Impact"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<int?>(
                    b.Property<int?>("LocationId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Measurement"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("No"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<int?>(
                    b.Property<int?>("PayingOfficeId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<int?>(
                    b.Property<int?>("Probability"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Remark"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<int?>(
                    b.Property<int?>("ResponsibleId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<int?>(
                    b.Property<int?>("Risk"),
                    "int");

                // Scope is nullable here, whereas Checklist and Defect map it as a non-nullable
                // int.
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(
                    b.Property<int?>("Scope"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<DateTime?>(
                    b.Property<DateTime?>("StartDate"),
                    "datetime2");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("State")
                        .IsRequired(),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("SubdivisionDescription"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<DateTime?>(
                    b.Property<DateTime?>("TargetDate"),
                    "datetime2");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("TesteeAddress"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("TesteeDescription"),
                    "nvarchar(max)");

                b.HasKey("Id");

                // This unique index, filtered to non-null values, enforces the one-to-one with
                // Effectiveness. At most one measure can name a given CreatingEffectivenessId,
                // while any number can leave it null. Example: inserting a second measure with
                // CreatingEffectivenessId 12 fails, but two measures with null both succeed.
                RelationalIndexBuilderExtensions.HasFilter(
                    b.HasIndex("CreatingEffectivenessId")
                        .IsUnique(),
                    "[CreatingEffectivenessId] IS NOT NULL");

                // An ordinary non-unique index, so many measures may share one EffectivenessId.
                b.HasIndex("EffectivenessId");

                // The four Person columns each get their own index, because each backs a separate
                // relationship.
                b.HasIndex("ExecutorId");

                b.HasIndex("FinishedExecutorId");

                b.HasIndex("FinishedResponsibleId");

                b.HasIndex("LocationId");

                b.HasIndex("PayingOfficeId");

                b.HasIndex("ResponsibleId");

                RelationalEntityTypeBuilderExtensions.ToTable(
                    b,
                    "Measures");
            });

            // Measure-to-file join keyed by (MeasureId, FileEntryId).
            modelBuilder.Entity("JALREVIO.Shared.Entities.MeasuresFileEntries", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("MeasureId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("FileEntryId"),
                    "int");

                // DefectId is not part of the key. Unlike the DefectId on
                // EffectivenessFileEntries, it has a relationship and the index below.
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(
                    b.Property<int?>("DefectId"),
                    "int");

                b.HasKey("MeasureId", "FileEntryId");

                b.HasIndex("DefectId");

                b.HasIndex("FileEntryId");

                RelationalEntityTypeBuilderExtensions.ToTable(
                    b,
                    "MeasuresFileEntries");
            });

            // MemberRole is referenced by ChecklistsMembers.MemberRoleId and by
            // Person.PrimaryRoleId, both optionally.
            modelBuilder.Entity("JALREVIO.Shared.Entities.MemberRole", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd(),
                    "int");

                SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(
                    b.Property<int>("Id"));

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Description"),
                    "nvarchar(max)");

                b.HasKey("Id");

                RelationalEntityTypeBuilderExtensions.ToTable(
                    b,
                    "MemberRoles");
            });

            // A paying office optionally points at a location, department and responsible person.
            // LastChecklistId has no relationship, so it is a plain int.
            modelBuilder.Entity("JALREVIO.Shared.Entities.PayingOffice", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd(),
                    "int");

                SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(
                    b.Property<int>("Id"));

                RelationalPropertyBuilderExtensions.HasColumnType<int?>(
                    b.Property<int?>("DepartmentId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Description"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<DateTime?>(
                    b.Property<DateTime?>("LastCheck"),
                    "datetime2");

                RelationalPropertyBuilderExtensions.HasColumnType<int?>(
                    b.Property<int?>("LastChecklistId"),
                    "int");

                // Nullable. Deleting a location does not remove its paying offices; EF nulls
                // LocationId on loaded ones instead.
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(
                    b.Property<int?>("LocationId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Remark"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<int?>(
                    b.Property<int?>("ResponsibleId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Version"),
                    "nvarchar(max)");

                b.HasKey("Id");

                b.HasIndex("DepartmentId");

                b.HasIndex("LocationId");

                b.HasIndex("ResponsibleId");

                RelationalEntityTypeBuilderExtensions.ToTable(
                    b,
                    "PayingOffices");
            });

            // Maps to the PayingOfficePropertyCatalog table, which differs from the type name.
            // Parents is free text in this model, not a foreign key. Type and RemarkType are the
            // required columns.
            modelBuilder.Entity("JALREVIO.Shared.Entities.PayingOfficeProperty", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd(),
                    "int");

                SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(
                    b.Property<int>("Id"));

                RelationalPropertyBuilderExtensions.HasColumnType<int?>(
                    b.Property<int?>("AreaId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("ChoiceGroup"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Description"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("Indent"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("No"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Parents"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("RemarkHint"),
                    "nvarchar(max)");

                // IsRequired makes RemarkType NOT NULL. RemarkHint, just above, stays nullable.
                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("RemarkType")
                        .IsRequired(),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("Sort"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("Tab"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Type")
                        .IsRequired(),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Version"),
                    "nvarchar(max)");

                b.HasKey("Id");

                b.HasIndex("AreaId");

                RelationalEntityTypeBuilderExtensions.ToTable(
                    b,
                    "PayingOfficePropertyCatalog");
            });

            // Same shape as the other area join tables, here keyed by paying office.
            modelBuilder.Entity("JALREVIO.Shared.Entities.PayingOfficesAreas", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("PayingOfficeId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("AreaId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("AreaDescription"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("AreaSort"),
                    "int");

                b.HasKey("PayingOfficeId", "AreaId");

                b.HasIndex("AreaId");

                RelationalEntityTypeBuilderExtensions.ToTable(
                    b,
                    "PayingOfficesAreas");
            });

            // One row per paying office and catalog property, holding a Selected bit and a Remark.
            // The pair key allows each property only once per office.
            modelBuilder.Entity("JALREVIO.Shared.Entities.PayingOfficesProperties", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("PayingOfficeId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("PropertyId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Remark"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<bool>(
                    b.Property<bool>("Selected"),
                    "bit");

                // PayingOfficeId leads the key, so PropertyId is indexed separately below.
                b.HasKey("PayingOfficeId", "PropertyId");

                b.HasIndex("PropertyId");

                RelationalEntityTypeBuilderExtensions.ToTable(
                    b,
                    "PayingOfficesProperties");
            });

            // Person is a domain table of its own. It shares no foreign key with AspNetUsers in
            // this model. Checklists, companies, locations, paying offices, effectiveness records,
            // measures and checklist memberships refer to it.
            modelBuilder.Entity("JALREVIO.Shared.Entities.Person", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd(),
                    "int");

                SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(
                    b.Property<int>("Id"));

                RelationalPropertyBuilderExtensions.HasColumnType<int?>(
                    b.Property<int?>("DepartmentId"),
                    "int");

                // Email here is unindexed nvarchar(max), unlike the 256-character Email and
                // indexed NormalizedEmail on AspNetUsers.
                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Email"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Firstname"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Lastname"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<int?>(
                    b.Property<int?>("PrimaryRoleId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Remark"),
                    "nvarchar(max)");

                b.HasKey("Id");

                b.HasIndex("DepartmentId");

                b.HasIndex("PrimaryRoleId");

                RelationalEntityTypeBuilderExtensions.ToTable(
                    b,
                    "Persons");
            });

            // Question has no outgoing foreign keys in this model. AreasQuestions and
            // GlossaryEntry point at it.
            modelBuilder.Entity("JALREVIO.Shared.Entities.Question", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd(),
                    "int");

                SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(
                    b.Property<int>("Id"));

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Action"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Description"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Hazard"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Hint"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Legal"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Legal2"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Mainarea"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<bool>(
                    b.Property<bool>("MentalHealthRelated"),
                    "bit");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("No"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<bool>(
                    b.Property<bool>("Omissible"),
                    "bit");

                // A plain nullable int with no relationship or index, unlike Checkpoint.SubAreaId,
                // which is a foreign key to Area.
                RelationalPropertyBuilderExtensions.HasColumnType<int?>(
                    b.Property<int?>("SubAreaId"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Text"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Version"),
                    "nvarchar(max)");

                b.HasKey("Id");

                RelationalEntityTypeBuilderExtensions.ToTable(
                    b,
                    "Questions");
            });

            // Subdivision has only a Description and is referenced only by
            // Checklist.SubdivisionId.
            modelBuilder.Entity("JALREVIO.Shared.Entities.Subdivision", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd(),
                    "int");

                SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(
                    b.Property<int>("Id"));

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Description"),
                    "nvarchar(max)");

                b.HasKey("Id");

                RelationalEntityTypeBuilderExtensions.ToTable(
                    b,
                    "Subdivisions");
            });

            // FileEntry holds descriptive and location text plus Sort and UsageCounter.
            // UsageCounter is an ordinary int with no link to how many join rows point here. All
            // six file join tables cascade from FileEntry, so deleting a file entry removes its
            // links everywhere.
            modelBuilder.Entity("JALREVIO.Shared.FileEntries.FileEntry", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd(),
                    "int");

                SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(
                    b.Property<int>("Id"));

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Description"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("DisplayFilename"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("FileType"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<DateTime?>(
                    b.Property<DateTime?>("LastEdit"),
                    "datetime2");

                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("Sort"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("StorageLocation"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("UsageCounter"),
                    "int");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Variant1StorageLocation"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Variant2StorageLocation"),
                    "nvarchar(max)");

                b.HasKey("Id");

                RelationalEntityTypeBuilderExtensions.ToTable(
                    b,
                    "FileEntries");
            });

            // The Identity role table. Its string key is nvarchar(450), as for the user Id.
            modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityRole", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Id"),
                    "nvarchar(450)");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("ConcurrencyStamp")
                        .IsConcurrencyToken(),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Name")
                        .HasMaxLength(256),
                    "nvarchar(256)");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("NormalizedName")
                        .HasMaxLength(256),
                    "nvarchar(256)");

                b.HasKey("Id");

                // Same filtered-unique pattern as UserNameIndex: role names are unique once set,
                // and any number of rows may have a null name.
                RelationalIndexBuilderExtensions.HasFilter(
                    RelationalIndexBuilderExtensions.HasDatabaseName(
                        b.HasIndex("NormalizedName")
                            .IsUnique(),
                        "RoleNameIndex"),
                    "[NormalizedName] IS NOT NULL");

                RelationalEntityTypeBuilderExtensions.ToTable(
                    b,
                    "AspNetRoles",
                    (string)null);
            });

            // Role claims are keyed by an identity Id, so one role may carry the same claim type
            // more than once.
            modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityRoleClaim<string>", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd(),
                    "int");

                SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(
                    b.Property<int>("Id"));

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("ClaimType"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("ClaimValue"),
                    "nvarchar(max)");

                // RoleId is required and typed nvarchar(450) to match IdentityRole.Id, the column
                // it references.
                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("RoleId")
                        .IsRequired(),
                    "nvarchar(450)");

                b.HasKey("Id");

                b.HasIndex("RoleId");

                RelationalEntityTypeBuilderExtensions.ToTable(
                    b,
                    "AspNetRoleClaims",
                    (string)null);
            });

            modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityUserClaim<string>", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<int>(
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd(),
                    "int");

                SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(
                    b.Property<int>("Id"));

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("ClaimType"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("ClaimValue"),
                    "nvarchar(max)");

                // UserId is required and matches the nvarchar(450) type of AspNetUsers.Id.
                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("UserId")
                        .IsRequired(),
                    "nvarchar(450)");

                b.HasKey("Id");

                b.HasIndex("UserId");

                RelationalEntityTypeBuilderExtensions.ToTable(
                    b,
                    "AspNetUserClaims",
                    (string)null);
            });

            // External logins are keyed by provider plus provider key, so each external login
            // belongs to one user.
            modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityUserLogin<string>", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("LoginProvider")
                        .HasMaxLength(128),
                    "nvarchar(128)");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("ProviderKey")
                        .HasMaxLength(128),
                    "nvarchar(128)");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("ProviderDisplayName"),
                    "nvarchar(max)");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("UserId")
                        .IsRequired(),
                    "nvarchar(450)");

                // Each part is capped at 128 characters, so the composite key is at most 256 plus
                // 256 bytes, which is 512 bytes, within the 900-byte index limit.
                b.HasKey("LoginProvider", "ProviderKey");

                b.HasIndex("UserId");

                RelationalEntityTypeBuilderExtensions.ToTable(
                    b,
                    "AspNetUserLogins",
                    (string)null);
            });

            // The user-role link is keyed by (UserId, RoleId), so a user holds a role at most
            // once. RoleId is indexed separately because it does not lead the key.
            modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityUserRole<string>", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("UserId"),
                    "nvarchar(450)");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("RoleId"),
                    "nvarchar(450)");

                b.HasKey("UserId", "RoleId");

                b.HasIndex("RoleId");

                RelationalEntityTypeBuilderExtensions.ToTable(
                    b,
                    "AspNetUserRoles",
                    (string)null);
            });

            modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityUserToken<string>", b =>
            {
                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("UserId"),
                    "nvarchar(450)");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("LoginProvider")
                        .HasMaxLength(128),
                    "nvarchar(128)");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Name")
                        .HasMaxLength(128),
                    "nvarchar(128)");

                RelationalPropertyBuilderExtensions.HasColumnType<string>(
                    b.Property<string>("Value"),
                    "nvarchar(max)");

                // The three-part key allows one stored Value per user, login provider and token
                // name.
                b.HasKey("UserId", "LoginProvider", "Name");

                RelationalEntityTypeBuilderExtensions.ToTable(
                    b,
                    "AspNetUserTokens",
                    (string)null);
            });

            // Second pass. Entity with the same name returns the builder configured above, so
            // these blocks add relationships to existing types and do not define new ones.
            modelBuilder.Entity("JALREVIO.Server.Identity.ApplicationUser", b =>
            {
                // Optional one-to-many with no collection on Department (an empty WithMany).
                // Without OnDelete, optional relationships use ClientSetNull: the database
                // constraint does not cascade, and EF sets DepartmentId to null on loaded users
                // before the department is deleted.
                b.HasOne("JALREVIO.Shared.Entities.Department", "Department")
                    .WithMany()
                    .HasForeignKey("DepartmentId");

                b.Navigation("Department");
            });

            modelBuilder.Entity("JALREVIO.Shared.Entities.AreasQuestions", b =>
            {
                // Required and cascading from both sides. Deleting an area or a question deletes
                // the AreasQuestions rows that pair them, and each side exposes those rows through
                // its AreasQuestions collection.
                b.HasOne("JALREVIO.Shared.Entities.Area", "Area")
                    .WithMany("AreasQuestions")
                    .HasForeignKey("AreaId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.HasOne("JALREVIO.Shared.Entities.Question", "Question")
                    .WithMany("AreasQuestions")
                    .HasForeignKey("QuestionId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.Navigation("Area");

                b.Navigation("Question");
            });

            modelBuilder.Entity("JALREVIO.Shared.Entities.Category", b =>
            {
                b.HasOne("JALREVIO.Shared.Entities.Area", "Area")
                    .WithMany()
                    .HasForeignKey("AreaId");

                // Self-reference. ParentCategory is another Categories row, and under the default
                // delete behaviour the database does not remove child categories together with
                // their parent.
                b.HasOne("JALREVIO.Shared.Entities.Category", "ParentCategory")
                    .WithMany()
                    .HasForeignKey("ParentCategoryId");

                b.Navigation("Area");

                b.Navigation("ParentCategory");
            });

            modelBuilder.Entity("JALREVIO.Shared.Entities.Checklist", b =>
            {
                // All five Checklist relationships are optional and non-cascading. Deleting a
                // referenced row leaves checklists in place, with EF nulling the key on the ones
                // it has loaded; rows it has not loaded make the database refuse the delete.
                b.HasOne("JALREVIO.Shared.Entities.Department", "Department")
                    .WithMany()
                    .HasForeignKey("DepartmentId");

                b.HasOne("JALREVIO.Shared.Entities.Location", "Location")
                    .WithMany()
                    .HasForeignKey("LocationId");

                b.HasOne("JALREVIO.Shared.Entities.PayingOffice", "PayingOffice")
                    .WithMany()
                    .HasForeignKey("PayingOfficeId");

                // The navigation is named Responsible while the target type is Person. Company,
                // Location, Effectiveness, PayingOffice and Measure use the same naming.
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
                b.HasOne("JALREVIO.Shared.Entities.Area", "Area")
                    .WithMany()
                    .HasForeignKey("AreaId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                // Deleting a checklist cascades to its ChecklistsAreas, ChecklistsMembers and
                // Checkpoints rows. Through Checkpoint it continues to Defects and
                // CheckpointsFileEntries, and from Defect to DefectsFileEntries.
                b.HasOne("JALREVIO.Shared.Entities.Checklist", "Checklist")
                    .WithMany("ChecklistsAreas")
                    .HasForeignKey("ChecklistId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.Navigation("Area");

                b.Navigation("Checklist");
            });

            modelBuilder.Entity("JALREVIO.Shared.Entities.ChecklistsMembers", b =>
            {
                b.HasOne("JALREVIO.Shared.Entities.Checklist", "Checklist")
                    .WithMany("ChecklistsMembers")
                    .HasForeignKey("ChecklistId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.HasOne("JALREVIO.Shared.Entities.MemberRole", "MemberRole")
                    .WithMany()
                    .HasForeignKey("MemberRoleId");

                // Required and cascading, so deleting a person removes their membership in every
                // checklist.
                b.HasOne("JALREVIO.Shared.Entities.Person", "Person")
                    .WithMany()
                    .HasForeignKey("PersonId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.Navigation("Checklist");

                b.Navigation("MemberRole");

                b.Navigation("Person");
            });

            modelBuilder.Entity("JALREVIO.Shared.Entities.Checkpoint", b =>
            {
                // Required cascade from Area. Deleting an area deletes checkpoints whose AreaId
                // names it and, further down the chain, their defects.
                b.HasOne("JALREVIO.Shared.Entities.Area", "Area")
                    .WithMany()
                    .HasForeignKey("AreaId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.HasOne("JALREVIO.Shared.Entities.Checklist", "Checklist")
                    .WithMany("Checkpoints")
                    .HasForeignKey("ChecklistId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                // A second relationship to Area, through SubAreaId. It is optional and does not
                // cascade, so only the AreaId path deletes checkpoints when an area is removed.
                b.HasOne("JALREVIO.Shared.Entities.Area", "SubArea")
                    .WithMany()
                    .HasForeignKey("SubAreaId");

                b.Navigation("Area");

                b.Navigation("Checklist");

                b.Navigation("SubArea");
            });

            modelBuilder.Entity("JALREVIO.Shared.Entities.CheckpointsFileEntries", b =>
            {
                b.HasOne("JALREVIO.Shared.Entities.Checkpoint", "Checkpoint")
                    .WithMany("CheckpointsFileEntries")
                    .HasForeignKey("CheckpointId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                // Cascading from FileEntry. Deleting a file entry removes its checkpoint links but
                // not the checkpoints.
                b.HasOne("JALREVIO.Shared.FileEntries.FileEntry", "FileEntry")
                    .WithMany()
                    .HasForeignKey("FileEntryId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.Navigation("Checkpoint");

                b.Navigation("FileEntry");
            });

            modelBuilder.Entity("JALREVIO.Shared.Entities.CompaniesAreas", b =>
            {
                b.HasOne("JALREVIO.Shared.Entities.Area", "Area")
                    .WithMany()
                    .HasForeignKey("AreaId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                // Company calls this collection IncludedAreas; Location and PayingOffice use the
                // same name for their own area join tables.
                b.HasOne("JALREVIO.Shared.Entities.Company", "Company")
                    .WithMany("IncludedAreas")
                    .HasForeignKey("CompanyId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.Navigation("Area");

                b.Navigation("Company");
            });

            modelBuilder.Entity("JALREVIO.Shared.Entities.CompaniesCategories", b =>
            {
                b.HasOne("JALREVIO.Shared.Entities.Category", "Category")
                    .WithMany()
                    .HasForeignKey("CategoryId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.HasOne("JALREVIO.Shared.Entities.Company", "Company")
                    .WithMany("CompaniesCategories")
                    .HasForeignKey("CompanyId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.Navigation("Category");

                b.Navigation("Company");
            });

            modelBuilder.Entity("JALREVIO.Shared.Entities.CompaniesFileEntries", b =>
            {
                b.HasOne("JALREVIO.Shared.Entities.Company", "Company")
                    .WithMany("CompaniesFileEntries")
                    .HasForeignKey("CompanyId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.HasOne("JALREVIO.Shared.FileEntries.FileEntry", "FileEntry")
                    .WithMany()
                    .HasForeignKey("FileEntryId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.Navigation("Company");

                b.Navigation("FileEntry");
            });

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
                // Checkpoint has no Defects collection (an empty WithMany), so a checkpoint's
                // defects are reached by querying Defects by CheckpointId.
                b.HasOne("JALREVIO.Shared.Entities.Checkpoint", "Checkpoint")
                    .WithMany()
                    .HasForeignKey("CheckpointId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.HasOne("JALREVIO.Shared.Entities.Department", "Department")
                    .WithMany()
                    .HasForeignKey("DepartmentId");

                b.HasOne("JALREVIO.Shared.Entities.Location", "Location")
                    .WithMany()
                    .HasForeignKey("LocationId");

                // Optional and non-cascading. Deleting a measure leaves its defects, and EF sets
                // MeasureId to null on the ones it has loaded.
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
                b.HasOne("JALREVIO.Shared.Entities.Defect", "Defect")
                    .WithMany("DefectsFileEntries")
                    .HasForeignKey("DefectId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.HasOne("JALREVIO.Shared.FileEntries.FileEntry", "FileEntry")
                    .WithMany()
                    .HasForeignKey("FileEntryId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.Navigation("Defect");

                b.Navigation("FileEntry");
            });

            modelBuilder.Entity("JALREVIO.Shared.Entities.Effectiveness", b =>
            {
                b.HasOne("JALREVIO.Shared.Entities.Person", "Responsible")
                    .WithMany()
                    .HasForeignKey("ResponsibleId");

                b.Navigation("Responsible");
            });

            modelBuilder.Entity("JALREVIO.Shared.Entities.EffectivenessFileEntries", b =>
            {
                b.HasOne("JALREVIO.Shared.Entities.Effectiveness", "Effectiveness")
                    .WithMany("EffectivenessFileEntries")
                    .HasForeignKey("EffectivenessId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.HasOne("JALREVIO.Shared.FileEntries.FileEntry", "FileEntry")
                    .WithMany()
                    .HasForeignKey("FileEntryId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.Navigation("Effectiveness");

                b.Navigation("FileEntry");
            });

            modelBuilder.Entity("JALREVIO.Shared.Entities.GlossaryEntry", b =>
            {
                // No navigation name on the entry side: an entry has no reference back to its
                // owner, only the owner's Glossary collection. The foreign key column is named
                // explicitly because there is no navigation from which to derive it. The same
                // holds for the three blocks that follow.
                b.HasOne("JALREVIO.Shared.Entities.Category", null)
                    .WithMany("Glossary")
                    .HasForeignKey("CategoryId");

                b.HasOne("JALREVIO.Shared.Entities.Checkpoint", null)
                    .WithMany("Glossary")
                    .HasForeignKey("CheckpointId");

                b.HasOne("JALREVIO.Shared.Entities.PayingOfficeProperty", null)
                    .WithMany("Glossary")
                    .HasForeignKey("PayingOfficePropertyId");

                b.HasOne("JALREVIO.Shared.Entities.Question", null)
                    .WithMany("Glossary")
                    .HasForeignKey("QuestionId");
            });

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

            modelBuilder.Entity("JALREVIO.Shared.Entities.LocationsAreas", b =>
            {
                b.HasOne("JALREVIO.Shared.Entities.Area", "Area")
                    .WithMany()
                    .HasForeignKey("AreaId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.HasOne("JALREVIO.Shared.Entities.Location", "Location")
                    .WithMany("IncludedAreas")
                    .HasForeignKey("LocationId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.Navigation("Area");

                b.Navigation("Location");
            });

            modelBuilder.Entity("JALREVIO.Shared.Entities.LocationsCategories", b =>
            {
                b.HasOne("JALREVIO.Shared.Entities.Category", "Category")
                    .WithMany()
                    .HasForeignKey("CategoryId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.HasOne("JALREVIO.Shared.Entities.Location", "Location")
                    .WithMany("LocationsCategories")
                    .HasForeignKey("LocationId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.Navigation("Category");

                b.Navigation("Location");
            });

            modelBuilder.Entity("JALREVIO.Shared.Entities.LocationsFileEntries", b =>
            {
                b.HasOne("JALREVIO.Shared.FileEntries.FileEntry", "FileEntry")
                    .WithMany()
                    .HasForeignKey("FileEntryId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.HasOne("JALREVIO.Shared.Entities.Location", "Location")
                    .WithMany("LocationsFileEntries")
                    .HasForeignKey("LocationId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.Navigation("FileEntry");

                b.Navigation("Location");
            });

            modelBuilder.Entity("JALREVIO.Shared.Entities.Measure", b =>
            {
                // WithOne makes this relationship one-to-one. Because both sides are single
                // references, HasForeignKey must name the dependent type, here Measure, so the key
                // sits in Measure.CreatingEffectivenessId. The filtered unique index from the
                // first pass enforces the single match.
                b.HasOne("JALREVIO.Shared.Entities.Effectiveness", "CreatingEffectiveness")
                    .WithOne("ResultingMeasure")
                    .HasForeignKey("JALREVIO.Shared.Entities.Measure", "CreatingEffectivenessId");

                // A separate one-to-many to the same type, exposed as Effectiveness.Measures. The
                // two relationships are independent, so one measure can point at different
                // Effectiveness rows through CreatingEffectivenessId and EffectivenessId.
                b.HasOne("JALREVIO.Shared.Entities.Effectiveness", "Effectiveness")
                    .WithMany("Measures")
                    .HasForeignKey("EffectivenessId");

                // The four Person relationships differ only in navigation name and key column.
                // Each is optional and non-cascading, so the database refuses to delete a person
                // while measures it has not loaded still refer to them.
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

            modelBuilder.Entity("JALREVIO.Shared.Entities.MeasuresFileEntries", b =>
            {
                // Optional, non-cascading, and with no collection on Defect. A row here that names
                // a defect keeps the database from deleting that defect unless EF has loaded the
                // row and nulled its DefectId first.
                b.HasOne("JALREVIO.Shared.Entities.Defect", "Defect")
                    .WithMany()
                    .HasForeignKey("DefectId");

                b.HasOne("JALREVIO.Shared.FileEntries.FileEntry", "FileEntry")
                    .WithMany()
                    .HasForeignKey("FileEntryId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                // Required cascade from Measure. Deleting a measure removes its file links,
                // including those that also name a defect.
                b.HasOne("JALREVIO.Shared.Entities.Measure", "Measure")
                    .WithMany("MeasuresFileEntries")
                    .HasForeignKey("MeasureId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.Navigation("Defect");

                b.Navigation("FileEntry");

                b.Navigation("Measure");
            });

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

            modelBuilder.Entity("JALREVIO.Shared.Entities.PayingOfficeProperty", b =>
            {
                b.HasOne("JALREVIO.Shared.Entities.Area", "Area")
                    .WithMany()
                    .HasForeignKey("AreaId");

                b.Navigation("Area");
            });

            modelBuilder.Entity("JALREVIO.Shared.Entities.PayingOfficesAreas", b =>
            {
                b.HasOne("JALREVIO.Shared.Entities.Area", "Area")
                    .WithMany()
                    .HasForeignKey("AreaId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.HasOne("JALREVIO.Shared.Entities.PayingOffice", "PayingOffice")
                    .WithMany("IncludedAreas")
                    .HasForeignKey("PayingOfficeId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.Navigation("Area");

                b.Navigation("PayingOffice");
            });

            modelBuilder.Entity("JALREVIO.Shared.Entities.PayingOfficesProperties", b =>
            {
                b.HasOne("JALREVIO.Shared.Entities.PayingOffice", "PayingOffice")
                    .WithMany("PayingOfficesProperties")
                    .HasForeignKey("PayingOfficeId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                // Required cascade from the catalog. Deleting a property removes every paying
                // office's selection row for it.
                b.HasOne("JALREVIO.Shared.Entities.PayingOfficeProperty", "Property")
                    .WithMany()
                    .HasForeignKey("PropertyId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.Navigation("PayingOffice");

                b.Navigation("Property");
            });

            modelBuilder.Entity("JALREVIO.Shared.Entities.Person", b =>
            {
                b.HasOne("JALREVIO.Shared.Entities.Department", "Department")
                    .WithMany()
                    .HasForeignKey("DepartmentId");

                // PrimaryRole points at the same MemberRoles table used by ChecklistsMembers. It
                // is optional and does not cascade.
                b.HasOne("JALREVIO.Shared.Entities.MemberRole", "PrimaryRole")
                    .WithMany()
                    .HasForeignKey("PrimaryRoleId");

                b.Navigation("Department");

                b.Navigation("PrimaryRole");
            });

            modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityRoleClaim<string>", b =>
            {
                // The Identity relationships have no navigations on either side (a null name and
                // an empty WithMany). Deleting a role removes its claims here and its user-role
                // rows below.
                b.HasOne("Microsoft.AspNetCore.Identity.IdentityRole", null)
                    .WithMany()
                    .HasForeignKey("RoleId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();
            });

            modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityUserClaim<string>", b =>
            {
                // Deleting a user cascades to that user's claims, and through the next blocks to
                // their logins, role links and tokens.
                b.HasOne("JALREVIO.Server.Identity.ApplicationUser", null)
                    .WithMany()
                    .HasForeignKey("UserId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();
            });

            modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityUserLogin<string>", b =>
            {
                b.HasOne("JALREVIO.Server.Identity.ApplicationUser", null)
                    .WithMany()
                    .HasForeignKey("UserId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();
            });

            modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityUserRole<string>", b =>
            {
                b.HasOne("Microsoft.AspNetCore.Identity.IdentityRole", null)
                    .WithMany()
                    .HasForeignKey("RoleId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.HasOne("JALREVIO.Server.Identity.ApplicationUser", null)
                    .WithMany()
                    .HasForeignKey("UserId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();
            });

            modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityUserToken<string>", b =>
            {
                b.HasOne("JALREVIO.Server.Identity.ApplicationUser", null)
                    .WithMany()
                    .HasForeignKey("UserId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();
            });

            // Third pass. The navigations named in the WithMany and WithOne calls above are listed
            // again on their principal types. This only registers the navigations; it adds no
            // columns or constraints.
            modelBuilder.Entity("JALREVIO.Shared.Entities.Area", b =>
            {
                b.Navigation("AreasQuestions");
            });

            modelBuilder.Entity("JALREVIO.Shared.Entities.Category", b =>
            {
                b.Navigation("Glossary");
            });

            modelBuilder.Entity("JALREVIO.Shared.Entities.Checklist", b =>
            {
                // Checklist's three collections correspond to the three cascading relationships
                // from ChecklistsAreas, ChecklistsMembers and Checkpoint.
                b.Navigation("ChecklistsAreas");

                b.Navigation("ChecklistsMembers");

                b.Navigation("Checkpoints");
            });

            modelBuilder.Entity("JALREVIO.Shared.Entities.Checkpoint", b =>
            {
                b.Navigation("CheckpointsFileEntries");

                b.Navigation("Glossary");
            });

            modelBuilder.Entity("JALREVIO.Shared.Entities.Company", b =>
            {
                b.Navigation("CompaniesCategories");

                b.Navigation("CompaniesFileEntries");

                b.Navigation("IncludedAreas");
            });

            modelBuilder.Entity("JALREVIO.Shared.Entities.Defect", b =>
            {
                b.Navigation("DefectsFileEntries");
            });

            modelBuilder.Entity("JALREVIO.Shared.Entities.Effectiveness", b =>
            {
                b.Navigation("EffectivenessFileEntries");

                b.Navigation("Measures");

                // ResultingMeasure is listed with the collections but is a single reference,
                // because its relationship was configured with WithOne.
                b.Navigation("ResultingMeasure");
            });

            modelBuilder.Entity("JALREVIO.Shared.Entities.Location", b =>
            {
                b.Navigation("IncludedAreas");

                b.Navigation("LocationsCategories");

                b.Navigation("LocationsFileEntries");
            });

            modelBuilder.Entity("JALREVIO.Shared.Entities.Measure", b =>
            {
                // Defects is filled from Defect.MeasureId and MeasuresFileEntries from
                // MeasuresFileEntries.MeasureId.
                b.Navigation("Defects");

                b.Navigation("MeasuresFileEntries");
            });

            modelBuilder.Entity("JALREVIO.Shared.Entities.PayingOffice", b =>
            {
                b.Navigation("IncludedAreas");

                b.Navigation("PayingOfficesProperties");
            });

            modelBuilder.Entity("JALREVIO.Shared.Entities.PayingOfficeProperty", b =>
            {
                b.Navigation("Glossary");
            });

            modelBuilder.Entity("JALREVIO.Shared.Entities.Question", b =>
            {
                // Question has two inverse collections, but neither Checkpoint.QuestionId nor the
                // other plain QuestionId columns feed them; only AreasQuestions and GlossaryEntry
                // rows do.
                b.Navigation("AreasQuestions");

                b.Navigation("Glossary");
            });
        }
    }
}
