/*
 * Seeds the application's base catalog data as a migration bound to ApplicationDbContext. Up runs
 * seven embedded SQL resources, named for roles, areas, categories, questions, area-question
 * links, the paying-office property catalog and member roles. Down runs the matching delete
 * resources in reverse order. Neither method issues schema operations of its own, only these
 * resource calls. BuildTargetModel records the full entity model as it stands once this migration
 * is applied, which EF Core reads as the migration's target model. Its entity blocks come in three
 * passes: columns, keys and indexes; then relationships; then navigations on the principal types.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using JALREVIO.Server.Data;
using JALREVIO.Server.Identity;
using JALREVIO.Shared.Entities;
using JALREVIO.Shared.Emails;
using JALREVIO.Shared.FileEntries;
using Microsoft.AspNetCore.Identity;

#nullable disable

namespace JALREVIO.Server.Migrations
{
    /// <summary>
    /// Seed data defining the basic data, version 01.03
    /// </summary>
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20261007190044_SeedData_DV01.03")]
    public class SeedData_DV0103 : Migration
    {
        /// <summary>
        /// Each call hands MigrationUtility.SqlFromResource this migration's builder, the
        /// StoredProcedures type and a resource name under SeedData. The order matters because of
        /// the foreign keys in the model below. AreasQuestions rows need existing Areas and
        /// Questions through required keys. Categories and the paying-office property catalog carry
        /// AreaId keys into Areas. So Areas and Questions must run before the resources whose rows
        /// point at them.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Every resource run in Up has a counterpart in Down, with the cre_ prefix swapped for
            // del_. A seed resource added here therefore needs a matching delete resource at the
            // mirrored position in Down.
            MigrationUtility.SqlFromResource(migrationBuilder, typeof(StoredProcedures), "SeedData.cre_data_Roles.sql");
            // Areas come before categories, area-question links and the paying-office property
            // catalog. In the model below, each of these holds an AreaId that points into the
            // Areas table.
            MigrationUtility.SqlFromResource(migrationBuilder, typeof(StoredProcedures), "SeedData.cre_data_Areas.sql");
            // Category links to an Area through an optional AreaId, and to a parent through
            // ParentCategoryId, which points back into the same Categories table. A row naming a
            // parent category needs that parent to exist at the moment the row is inserted.
            MigrationUtility.SqlFromResource(migrationBuilder, typeof(StoredProcedures), "SeedData.cre_data_Categories.sql");
            // Questions come before AreasQuestions for the same reason as Areas: each link row's
            // QuestionId is a required key into Questions.
            MigrationUtility.SqlFromResource(migrationBuilder, typeof(StoredProcedures), "SeedData.cre_data_Questions.sql");
            // Runs only after both the areas and the questions resources, because every
            // AreasQuestions row needs a valid AreaId and QuestionId. Its composite key AreaId
            // plus QuestionId rejects a second row for the same pair. For example, area 3 with
            // question 7 can appear once, with one Weight.
            MigrationUtility.SqlFromResource(migrationBuilder, typeof(StoredProcedures), "SeedData.cre_data_AreasQuestions.sql");
            // PayingOfficeProperty.AreaId is an optional key into Areas. A catalog row may leave
            // it null. If it is set, the area must already exist, which is why this resource runs
            // after the areas resource.
            MigrationUtility.SqlFromResource(migrationBuilder, typeof(StoredProcedures), "SeedData.cre_data_PayingOfficePropertyCatalog.sql");

            // In the model below, MemberRoles is referenced only by Person.PrimaryRoleId and
            // ChecklistsMembers.MemberRoleId, both optional. None of the resources above point at
            // member roles, so this one can run last.
            MigrationUtility.SqlFromResource(migrationBuilder, typeof(StoredProcedures), "SeedData.cre_data_MemberRoles.sql");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Deletes run in the reverse of the Up order, so rows that hold keys are removed
            // before the rows they point at. MemberRoles, the last insert in Up, is the first
            // delete here.
            MigrationUtility.SqlFromResource(migrationBuilder, typeof(StoredProcedures), "SeedData.del_data_MemberRoles.sql");

            // Catalog rows hold an optional AreaId into Areas. Optional relations in this model
            // keep EF Core's non-cascading default, so these rows must be gone before the areas
            // delete runs.
            MigrationUtility.SqlFromResource(migrationBuilder, typeof(StoredProcedures), "SeedData.del_data_PayingOfficePropertyCatalog.sql");
            // Link rows are removed ahead of both Questions and Areas. Both of AreasQuestions'
            // keys cascade, so deleting an area or question would drop its links anyway. Running
            // this delete first leaves nothing for those cascades to do.
            MigrationUtility.SqlFromResource(migrationBuilder, typeof(StoredProcedures), "SeedData.del_data_AreasQuestions.sql");
            // Questions are deleted after their links and before Areas. Glossary rows can also
            // point at a question through an optional QuestionId, which has no cascade rule in
            // this model.
            MigrationUtility.SqlFromResource(migrationBuilder, typeof(StoredProcedures), "SeedData.del_data_Questions.sql");
            // Categories go before Areas because Category.AreaId is optional and does not cascade.
            // Child categories point at parents in the same table through ParentCategoryId, which
            // does not cascade either.
            MigrationUtility.SqlFromResource(migrationBuilder, typeof(StoredProcedures), "SeedData.del_data_Categories.sql");
            // If this resource deletes Area rows, the model's cascade rules reach well beyond the
            // seed tables. AreasQuestions, ChecklistsAreas, CompaniesAreas, LocationsAreas,
            // PayingOfficesAreas and Checkpoints (through the required AreaId) all cascade from
            // Areas. From Checkpoints the cascade continues into Defects and
            // CheckpointsFileEntries.
            MigrationUtility.SqlFromResource(migrationBuilder, typeof(StoredProcedures), "SeedData.del_data_Areas.sql");
            // Roles are deleted last, mirroring their position as the first insert in Up.
            MigrationUtility.SqlFromResource(migrationBuilder, typeof(StoredProcedures), "SeedData.del_data_Roles.sql");
        }

        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder
                .HasAnnotation("ProductVersion", "10.0.12")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Makes SQL Server IDENTITY the default way integer keys are generated across the
            // model. Each entity below still restates UseIdentityColumn on its own Id property.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

            // Four bigint sequences, each starting at 1000 with EF Core's default increment of 1.
            // For example, the first three values drawn from seqChecklists are 1000, 1001 and
            // 1002. No property in this model takes its default value from these sequences. A
            // value is drawn from one with NEXT VALUE FOR.
            RelationalModelBuilderExtensions.HasSequence<long>(modelBuilder, "seqChecklists")
                .StartsAt(1000L);

            RelationalModelBuilderExtensions.HasSequence<long>(modelBuilder, "seqDefects")
                .StartsAt(1000L);

            RelationalModelBuilderExtensions.HasSequence<long>(modelBuilder, "seqEffectiveness")
                .StartsAt(1000L);

            RelationalModelBuilderExtensions.HasSequence<long>(modelBuilder, "seqMeasures")
                .StartsAt(1000L);

            // The ASP.NET Core Identity user table AspNetUsers, extended with an optional
            // DepartmentId. String properties without IsRequired, such as Email and PhoneNumber,
            // map to nullable columns. The value-typed counters and flags are NOT NULL.
            modelBuilder.Entity("JALREVIO.Server.Identity.ApplicationUser", b =>
                {
                    // String keys are capped at 450 characters. At two bytes per character that is
                    // 900 bytes, SQL Server's limit for a clustered index key. This keeps the
                    // column usable as the primary key and in the UserId foreign-key indexes of
                    // the Identity tables further down.
                    RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Id"), "nvarchar(450)");

                    // ASP.NET Core Identity's lockout feature works from this failure counter
                    // together with LockoutEnabled and LockoutEnd.
                    RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("AccessFailedCount"), "int");

                    // As a concurrency token, this column is added to the WHERE clause of each
                    // UPDATE and DELETE that EF Core issues for a user. If another writer changed
                    // the stamp in between, no row matches and SaveChanges throws
                    // DbUpdateConcurrencyException rather than overwriting.
                    RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("ConcurrencyStamp")
                        .IsConcurrencyToken(), "nvarchar(max)");

                    RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("DepartmentId"), "int");

                    RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Email")
                        .HasMaxLength(256), "nvarchar(256)");

                    RelationalPropertyBuilderExtensions.HasColumnType<bool>(b.Property<bool>("EmailConfirmed"), "bit");

                    RelationalPropertyBuilderExtensions.HasColumnType<bool>(b.Property<bool>("LockoutEnabled"), "bit");

                    // Stored together with its UTC offset. In Identity, a null value or a time in
                    // the past means the user is not currently locked out.
                    RelationalPropertyBuilderExtensions.HasColumnType<DateTimeOffset?>(b.Property<DateTimeOffset?>("LockoutEnd"), "datetimeoffset");

                    // The normalized copies of email and user name are what lookups query, so they
                    // carry the indexes below. At 256 characters they take at most 512 bytes,
                    // inside SQL Server's index key limits.
                    RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("NormalizedEmail")
                        .HasMaxLength(256), "nvarchar(256)");

                    RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("NormalizedUserName")
                        .HasMaxLength(256), "nvarchar(256)");

                    RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("PasswordHash"), "nvarchar(max)");

                    RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("PhoneNumber"), "nvarchar(max)");

                    RelationalPropertyBuilderExtensions.HasColumnType<bool>(b.Property<bool>("PhoneNumberConfirmed"), "bit");

                    RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("SecurityStamp"), "nvarchar(max)");

                    RelationalPropertyBuilderExtensions.HasColumnType<bool>(b.Property<bool>("TwoFactorEnabled"), "bit");

                    RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("UserName")
                        .HasMaxLength(256), "nvarchar(256)");

                    b.HasKey("Id");

                    // Backs the Department relation declared in the relationship pass. By EF Core
                    // convention, each foreign-key column gets its own index unless it already
                    // leads another index.
                    b.HasIndex("DepartmentId");

                    // Named EmailIndex and not unique. The database therefore accepts two users
                    // with the same normalized email.
                    RelationalIndexBuilderExtensions.HasDatabaseName(b.HasIndex("NormalizedEmail"), "EmailIndex");

                    // Unique only among non-null values. Without the filter, SQL Server counts
                    // NULL as a value in a unique index, so only one row could lack a normalized
                    // name. With it, any number of such rows may exist, while two equal names are
                    // still rejected.
                    RelationalIndexBuilderExtensions.HasFilter(RelationalIndexBuilderExtensions.HasDatabaseName(b.HasIndex("NormalizedUserName")
                        .IsUnique(), "UserNameIndex"), "[NormalizedUserName] IS NOT NULL");

                    // Table names are set explicitly, so renaming the entity class leaves the
                    // table name as written here.
                    RelationalEntityTypeBuilderExtensions.ToTable(b, "AspNetUsers");
                });

            // The EmailProtocol table. EventName, Recipients and AdditionalInfo are free-length
            // nullable strings, while SentDate is a non-nullable datetime2, so every row must
            // carry a send time.
            modelBuilder.Entity("JALREVIO.Shared.Emails.EmailProtocolEntry", b =>
                {
                    // ValueGeneratedOnAdd on an identity column means the database assigns Id on
                    // insert and EF Core reads it back during SaveChanges. For example, an entity
                    // added with Id 0 holds its real key only after saving. The same pattern
                    // repeats for every entity below with an int Id.
                    RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id")
                        .ValueGeneratedOnAdd(), "int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(b.Property<int>("Id"));

                    RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("AdditionalInfo"), "nvarchar(max)");

                    RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("EventName"), "nvarchar(max)");

                    RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Recipients"), "nvarchar(max)");

                    RelationalPropertyBuilderExtensions.HasColumnType<DateTime>(b.Property<DateTime>("SentDate"), "datetime2");

                    b.HasKey("Id");

                    RelationalEntityTypeBuilderExtensions.ToTable(b, "EmailProtocol");
                });

            // Rows pair an EventName with template text in FluidTemplate and an Active flag.
            // EventName has neither a length limit nor an index, so the schema does not keep it
            // unique.
            modelBuilder.Entity("JALREVIO.Shared.Emails.EmailTemplate", b =>
                {
                    RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id")
                        .ValueGeneratedOnAdd(), "int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(b.Property<int>("Id"));

                    RelationalPropertyBuilderExtensions.HasColumnType<bool>(b.Property<bool>("Active"), "bit");

                    RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("EventName"), "nvarchar(max)");

                    RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("FluidTemplate"), "nvarchar(max)");

                    b.HasKey("Id");

                    RelationalEntityTypeBuilderExtensions.ToTable(b, "EmailTemplates");
                });

            // One table holds both areas and the rows flagged IsSubArea. Checkpoint points into it
            // twice, through AreaId and SubAreaId, and Category and PayingOfficeProperty point
            // into it through optional AreaId keys.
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

            // Link table between Areas and Questions, with a Weight for each pair. The composite
            // key allows each question once per area. Because that key's index leads with AreaId,
            // the separate QuestionId index serves lookups starting from a question.
            modelBuilder.Entity("JALREVIO.Shared.Entities.AreasQuestions", b =>
                {
                    RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("AreaId"), "int");

                    RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("QuestionId"), "int");

                    RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Weight"), "int");

                    b.HasKey("AreaId", "QuestionId");

                    b.HasIndex("QuestionId");

                    RelationalEntityTypeBuilderExtensions.ToTable(b, "AreasQuestions");
                });

            // Categories form a tree through the nullable ParentCategoryId, which points into this
            // same table; a null parent marks a root. ForCompanies and ForLocations are
            // independent flags. CompaniesCategories and LocationsCategories link categories to
            // companies and locations.
            modelBuilder.Entity("JALREVIO.Shared.Entities.Category", b =>
                {
                    RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id")
                        .ValueGeneratedOnAdd(), "int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(b.Property<int>("Id"));

                    RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("AreaId"), "int");

                    RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Description"), "nvarchar(max)");

                    RelationalPropertyBuilderExtensions.HasColumnType<bool>(b.Property<bool>("ForCompanies"), "bit");

                    RelationalPropertyBuilderExtensions.HasColumnType<bool>(b.Property<bool>("ForLocations"), "bit");

                    RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("No"), "nvarchar(max)");

                    RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("ParentCategoryId"), "int");

                    RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Sort"), "int");

                    RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Type"), "int");

                    RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Version"), "nvarchar(max)");

                    b.HasKey("Id");

                    b.HasIndex("AreaId");

                    b.HasIndex("ParentCategoryId");

                    RelationalEntityTypeBuilderExtensions.ToTable(b, "Categories");
                });

            // Checklists store running totals (CntAll, CntOk, CntFail, CntOmit, CntAllAreas,
            // CntWorkAreas) next to five optional links: department, location, paying office,
            // responsible person and subdivision. The totals are plain non-null ints. Nothing in
            // the schema computes them from the Checkpoints rows.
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

                    // State is the only required string of a checklist. IsRequired makes its
                    // column NOT NULL, while No, Remark, TesteeAddress, TesteeDescription and
                    // Version accept NULL.
                    RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("State")
                        .IsRequired(), "nvarchar(max)");

                    RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("SubdivisionId"), "int");

                    RelationalPropertyBuilderExtensions.HasColumnType<DateTime?>(b.Property<DateTime?>("TargetDate"), "datetime2");

                    RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("TesteeAddress"), "nvarchar(max)");

                    RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("TesteeDescription"), "nvarchar(max)");

                    RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Version"), "nvarchar(max)");

                    b.HasKey("Id");

                    b.HasIndex("DepartmentId");

                    b.HasIndex("LocationId");

                    b.HasIndex("PayingOfficeId");

                    b.HasIndex("ResponsibleId");

                    b.HasIndex("SubdivisionId");

                    RelationalEntityTypeBuilderExtensions.ToTable(b, "Checklists");
                });

            // Counters for one area within one checklist. The key ChecklistId plus AreaId allows
            // one row per pair. Both relations cascade, so deleting either the checklist or the
            // area removes the row.
            modelBuilder.Entity("JALREVIO.Shared.Entities.ChecklistsAreas", b =>
                {
                    RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("ChecklistId"), "int");

                    RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("AreaId"), "int");

                    RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("CntAll"), "int");

                    RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("CntFail"), "int");

                    RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("CntOk"), "int");

                    RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("CntOmit"), "int");

                    b.HasKey("ChecklistId", "AreaId");

                    b.HasIndex("AreaId");

                    RelationalEntityTypeBuilderExtensions.ToTable(b, "ChecklistsAreas");
                });

            // Members of a checklist. The key ChecklistId plus PersonId allows each person once
            // per checklist, so a person holds at most one MemberRoleId within a given checklist,
            // and that role may be null.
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

            // A checkpoint belongs to one checklist and one area, both required, and optionally to
            // a sub-area row of the same Areas table. Its text columns share names with Question's
            // columns and are stored on the checkpoint itself. QuestionId is a nullable int with
            // no relationship configured in this model.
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

                    b.HasKey("Id");

                    b.HasIndex("AreaId");

                    // Index for the Checklist relation. Loading a checklist's Checkpoints
                    // collection filters on this column.
                    b.HasIndex("ChecklistId");

                    b.HasIndex("SubAreaId");

                    RelationalEntityTypeBuilderExtensions.ToTable(b, "Checkpoints");
                });

            // Link table between checkpoints and file entries. Deleting a checkpoint removes only
            // its own link rows. Deleting a file entry removes its link rows for every checkpoint.
            // The FileEntryId index exists because the composite key leads with CheckpointId.
            modelBuilder.Entity("JALREVIO.Shared.Entities.CheckpointsFileEntries", b =>
                {
                    RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("CheckpointId"), "int");

                    RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("FileEntryId"), "int");

                    b.HasKey("CheckpointId", "FileEntryId");

                    b.HasIndex("FileEntryId");

                    RelationalEntityTypeBuilderExtensions.ToTable(b, "CheckpointsFileEntries");
                });

            // The areas included for a company, with AreaDescription and AreaSort stored on each
            // link row. These columns are separate from Area.Description and Area.Sort, so the
            // database does not update them when the area changes. LocationsAreas and
            // PayingOfficesAreas follow the same layout.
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

            // Link table assigning categories to companies. Both keys cascade, and the CategoryId
            // index covers lookups starting from a category.
            modelBuilder.Entity("JALREVIO.Shared.Entities.CompaniesCategories", b =>
                {
                    RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("CompanyId"), "int");

                    RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("CategoryId"), "int");

                    b.HasKey("CompanyId", "CategoryId");

                    b.HasIndex("CategoryId");

                    RelationalEntityTypeBuilderExtensions.ToTable(b, "CompaniesCategories");
                });

            modelBuilder.Entity("JALREVIO.Shared.Entities.CompaniesFileEntries", b =>
                {
                    RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("CompanyId"), "int");

                    RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("FileEntryId"), "int");

                    b.HasKey("CompanyId", "FileEntryId");

                    b.HasIndex("FileEntryId");

                    RelationalEntityTypeBuilderExtensions.ToTable(b, "CompaniesFileEntries");
                });

            // Companies carry address parts, a remark and last-check values. LastChecklistId is a
            // nullable int with no relationship configured, so the database does not match it
            // against Checklists.
            modelBuilder.Entity("JALREVIO.Shared.Entities.Company", b =>
                {
                    RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id")
                        .ValueGeneratedOnAdd(), "int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(b.Property<int>("Id"));

                    RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("CityAddress"), "nvarchar(max)");

                    RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("DepartmentId"), "int");

                    RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Description"), "nvarchar(max)");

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

            // Each defect hangs off one checkpoint through a required, cascading CheckpointId.
            // Through MeasureId, several defects can share an optional measure, which lists them
            // in its Defects collection.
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

                    // The only required string of a defect, NOT NULL in the database. Every other
                    // string column of Defects is nullable.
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

            modelBuilder.Entity("JALREVIO.Shared.Entities.DefectsFileEntries", b =>
                {
                    RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("DefectId"), "int");

                    RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("FileEntryId"), "int");

                    b.HasKey("DefectId", "FileEntryId");

                    b.HasIndex("FileEntryId");

                    RelationalEntityTypeBuilderExtensions.ToTable(b, "DefectsFileEntries");
                });

            // Departments hold only a description. Users, companies, checklists, defects,
            // locations, paying offices and persons refer to them through optional DepartmentId
            // columns, none of which cascades.
            modelBuilder.Entity("JALREVIO.Shared.Entities.Department", b =>
                {
                    RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id")
                        .ValueGeneratedOnAdd(), "int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(b.Property<int>("Id"));

                    RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Description"), "nvarchar(max)");

                    b.HasKey("Id");

                    RelationalEntityTypeBuilderExtensions.ToTable(b, "Departments");
                });

            // An effectiveness record relates to measures in two ways, configured in the
            // relationship pass. Many measures can point at it through Measure.EffectivenessId. At
            // most one measure can point at it through Measure.CreatingEffectivenessId, exposed
            // here as ResultingMeasure. The ResultingMeasureId column below belongs to this table
            // and is not the key of that relation.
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

                    RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("State")
                        .IsRequired(), "nvarchar(max)");

                    b.HasKey("Id");

                    b.HasIndex("ResponsibleId");

                    RelationalEntityTypeBuilderExtensions.ToTable(b, "Effectiveness");
                });

            // Keyed by EffectivenessId and FileEntryId. DefectId and MeasureId are plain nullable
            // ints with no relationship configured, so the database does not match them against
            // Defects or Measures.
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

            // A glossary entry pairs a Word with a Description. It can attach to a category,
            // checkpoint, paying-office property or question through four nullable keys. The
            // schema accepts any combination of them, including none or several at once.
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

                    b.HasKey("Id");

                    b.HasIndex("CategoryId");

                    b.HasIndex("CheckpointId");

                    b.HasIndex("PayingOfficePropertyId");

                    b.HasIndex("QuestionId");

                    RelationalEntityTypeBuilderExtensions.ToTable(b, "Glossary");
                });

            // Locations carry their own paying-office flags (HasPayingOffice, IsPayingOfficeValid,
            // HasCashCenter) and last-check values for both the location and its paying office.
            // PayingOffices rows point back to a location through PayingOffice.LocationId.
            modelBuilder.Entity("JALREVIO.Shared.Entities.Location", b =>
                {
                    RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id")
                        .ValueGeneratedOnAdd(), "int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(b.Property<int>("Id"));

                    RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("CityAddress"), "nvarchar(max)");

                    RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("DepartmentId"), "int");

                    RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Description"), "nvarchar(max)");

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

            // The areas included for a location. The layout and cascade rules are the same as
            // CompaniesAreas, with LocationId in place of CompanyId.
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

            // Link table assigning categories to locations. Both keys cascade, so removing a
            // category removes its assignment at every location.
            modelBuilder.Entity("JALREVIO.Shared.Entities.LocationsCategories", b =>
                {
                    RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("LocationId"), "int");

                    RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("CategoryId"), "int");

                    b.HasKey("LocationId", "CategoryId");

                    b.HasIndex("CategoryId");

                    RelationalEntityTypeBuilderExtensions.ToTable(b, "LocationsCategories");
                });

            modelBuilder.Entity("JALREVIO.Shared.Entities.LocationsFileEntries", b =>
                {
                    RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("LocationId"), "int");

                    RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("FileEntryId"), "int");

                    b.HasKey("LocationId", "FileEntryId");

                    b.HasIndex("FileEntryId");

                    RelationalEntityTypeBuilderExtensions.ToTable(b, "LocationsFileEntries");
                });

            // Measures refer to people in four roles: Executor, FinishedExecutor,
            // FinishedResponsible and Responsible. Each role is a separate optional key into
            // Persons with its own index. Probability, Impact and Risk are independent nullable
            // ints, and the schema derives none of them from the others.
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

                    // Required string, NOT NULL. State is required in the same way on checklists,
                    // defects and effectiveness records.
                    RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("State")
                        .IsRequired(), "nvarchar(max)");

                    RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("SubdivisionDescription"), "nvarchar(max)");

                    RelationalPropertyBuilderExtensions.HasColumnType<DateTime?>(b.Property<DateTime?>("TargetDate"), "datetime2");

                    RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("TesteeAddress"), "nvarchar(max)");

                    RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("TesteeDescription"), "nvarchar(max)");

                    b.HasKey("Id");

                    // Unique over non-null values only, so each effectiveness record can be the
                    // creating one for at most one measure. For example, a second measure with
                    // CreatingEffectivenessId 5 is rejected, while any number of measures with
                    // NULL are accepted.
                    RelationalIndexBuilderExtensions.HasFilter(b.HasIndex("CreatingEffectivenessId")
                        .IsUnique(), "[CreatingEffectivenessId] IS NOT NULL");

                    b.HasIndex("EffectivenessId");

                    b.HasIndex("ExecutorId");

                    b.HasIndex("FinishedExecutorId");

                    b.HasIndex("FinishedResponsibleId");

                    b.HasIndex("LocationId");

                    b.HasIndex("PayingOfficeId");

                    b.HasIndex("ResponsibleId");

                    RelationalEntityTypeBuilderExtensions.ToTable(b, "Measures");
                });

            // Keyed by MeasureId and FileEntryId. Here DefectId is a real optional key into
            // Defects, indexed and linked in the relationship pass, unlike the similar column in
            // EffectivenessFileEntries.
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

            // Member roles hold only a description. Person.PrimaryRoleId and
            // ChecklistsMembers.MemberRoleId point here through optional keys.
            modelBuilder.Entity("JALREVIO.Shared.Entities.MemberRole", b =>
                {
                    RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id")
                        .ValueGeneratedOnAdd(), "int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(b.Property<int>("Id"));

                    RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Description"), "nvarchar(max)");

                    b.HasKey("Id");

                    RelationalEntityTypeBuilderExtensions.ToTable(b, "MemberRoles");
                });

            // A paying office can belong to a location, a department and a responsible person,
            // each optional. Its IncludedAreas and PayingOfficesProperties collections hang off it
            // through cascading link tables.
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

            // The catalog of paying-office properties, stored in table
            // PayingOfficePropertyCatalog. Type and RemarkType are its only NOT NULL text columns.
            // Sort, Tab and Indent are non-null ints, and Parents and ChoiceGroup are free text.
            modelBuilder.Entity("JALREVIO.Shared.Entities.PayingOfficeProperty", b =>
                {
                    RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id")
                        .ValueGeneratedOnAdd(), "int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(b.Property<int>("Id"));

                    RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("AreaId"), "int");

                    RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("ChoiceGroup"), "nvarchar(max)");

                    RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Description"), "nvarchar(max)");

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

            // Areas included for a paying office. The layout and cascade rules are the same as
            // CompaniesAreas, with PayingOfficeId in place of CompanyId.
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

            // For each paying office, one row per catalog property, with a Selected flag and a
            // Remark. Both keys cascade, so removing a catalog property also removes its row at
            // every office.
            modelBuilder.Entity("JALREVIO.Shared.Entities.PayingOfficesProperties", b =>
                {
                    RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("PayingOfficeId"), "int");

                    RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("PropertyId"), "int");

                    RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Remark"), "nvarchar(max)");

                    RelationalPropertyBuilderExtensions.HasColumnType<bool>(b.Property<bool>("Selected"), "bit");

                    b.HasKey("PayingOfficeId", "PropertyId");

                    b.HasIndex("PropertyId");

                    RelationalEntityTypeBuilderExtensions.ToTable(b, "PayingOfficesProperties");
                });

            // Persons are kept in their own table, apart from AspNetUsers; no relationship in this
            // model connects the two. A person's PrimaryRoleId points into MemberRoles.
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

            // Questions hold no foreign keys of their own; SubAreaId is a nullable int with no
            // relationship configured. AreasQuestions and Glossary point at this table.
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

            // Subdivisions hold only a description. Checklist.SubdivisionId is the only key
            // pointing here.
            modelBuilder.Entity("JALREVIO.Shared.Entities.Subdivision", b =>
                {
                    RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id")
                        .ValueGeneratedOnAdd(), "int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(b.Property<int>("Id"));

                    RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Description"), "nvarchar(max)");

                    b.HasKey("Id");

                    RelationalEntityTypeBuilderExtensions.ToTable(b, "Subdivisions");
                });

            // File metadata: a storage location plus two variant locations, a display name, a file
            // type, Sort and a non-null UsageCounter. Six link tables refer to FileEntry, and each
            // cascades on FileEntryId. Deleting one entry removes it from checkpoints, companies,
            // defects, effectiveness records, locations and measures.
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

                    RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("UsageCounter"), "int");

                    RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Variant1StorageLocation"), "nvarchar(max)");

                    RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Variant2StorageLocation"), "nvarchar(max)");

                    b.HasKey("Id");

                    RelationalEntityTypeBuilderExtensions.ToTable(b, "FileEntries");
                });

            // Identity's role table, with the same 450-character key and the same filtered unique
            // index on the normalized name as the user table.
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

                    RelationalIndexBuilderExtensions.HasFilter(RelationalIndexBuilderExtensions.HasDatabaseName(b.HasIndex("NormalizedName")
                        .IsUnique(), "RoleNameIndex"), "[NormalizedName] IS NOT NULL");

                    RelationalEntityTypeBuilderExtensions.ToTable(b, "AspNetRoles");
                });

            // Role claims are rows of type and value under a required RoleId. The RoleId index
            // serves loading all claims of one role.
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

            // User claims mirror role claims, keyed to a user through the required UserId.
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

            // An external login is identified by the provider name plus the provider's key, each
            // capped at 128 characters. The pair is the primary key, so one external account
            // belongs to exactly one user.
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

            // The key UserId plus RoleId lets a user hold each role once. The RoleId index covers
            // finding all users of a role.
            modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityUserRole<string>", b =>
                {
                    RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("UserId"), "nvarchar(450)");

                    RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("RoleId"), "nvarchar(450)");

                    b.HasKey("UserId", "RoleId");

                    b.HasIndex("RoleId");

                    RelationalEntityTypeBuilderExtensions.ToTable(b, "AspNetUserRoles");
                });

            // Tokens are keyed by user, provider and token name, so a user holds one Value per
            // provider and name.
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

            // Second pass: calling Entity with a type name already configured above extends that
            // configuration, here with relationships. Relations without OnDelete are optional and
            // keep EF Core's ClientSetNull default. EF nulls the key on tracked dependents when
            // the principal is deleted through the context. In the database itself, the delete is
            // not cascaded while rows still point at it.
            modelBuilder.Entity("JALREVIO.Server.Identity.ApplicationUser", b =>
                {
                    b.HasOne("JALREVIO.Shared.Entities.Department", "Department")
                        .WithMany()
                        .HasForeignKey("DepartmentId");

                    b.Navigation("Department");
                });

            // Both sides are required and cascade, so removing an area or a question deletes its
            // link rows. WithMany names the AreasQuestions collections on Area and Question, which
            // the last pass declares.
            modelBuilder.Entity("JALREVIO.Shared.Entities.AreasQuestions", b =>
                {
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

            // Both relations are optional and non-cascading. Categories pointing at a deleted area
            // or parent category fall under the ClientSetNull rule described above.
            modelBuilder.Entity("JALREVIO.Shared.Entities.Category", b =>
                {
                    b.HasOne("JALREVIO.Shared.Entities.Area", "Area")
                        .WithMany()
                        .HasForeignKey("AreaId");

                    b.HasOne("JALREVIO.Shared.Entities.Category", "ParentCategory")
                        .WithMany()
                        .HasForeignKey("ParentCategoryId");

                    b.Navigation("Area");

                    b.Navigation("ParentCategory");
                });

            // Five optional references, none cascading. A checklist can outlive the department,
            // location, paying office, person or subdivision it names only if its key is cleared
            // first.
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

            // Only the checklist side names a collection (ChecklistsAreas). The empty WithMany
            // gives Area no inverse collection for this link.
            modelBuilder.Entity("JALREVIO.Shared.Entities.ChecklistsAreas", b =>
                {
                    b.HasOne("JALREVIO.Shared.Entities.Area", "Area")
                        .WithMany()
                        .HasForeignKey("AreaId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("JALREVIO.Shared.Entities.Checklist", "Checklist")
                        .WithMany("ChecklistsAreas")
                        .HasForeignKey("ChecklistId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Area");

                    b.Navigation("Checklist");
                });

            // Person is required and cascades, so deleting a person removes all of their checklist
            // memberships. MemberRole is optional and follows the non-cascading default.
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

                    b.HasOne("JALREVIO.Shared.Entities.Person", "Person")
                        .WithMany()
                        .HasForeignKey("PersonId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Checklist");

                    b.Navigation("MemberRole");

                    b.Navigation("Person");
                });

            // Area and SubArea are two relations to the same Areas table. Only AreaId is required
            // and cascades. Deleting an area therefore removes the checkpoints filed under it, but
            // not those that use it only as a sub-area.
            modelBuilder.Entity("JALREVIO.Shared.Entities.Checkpoint", b =>
                {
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

                    b.HasOne("JALREVIO.Shared.Entities.Area", "SubArea")
                        .WithMany()
                        .HasForeignKey("SubAreaId");

                    b.Navigation("Area");

                    b.Navigation("Checklist");

                    b.Navigation("SubArea");
                });

            // Checkpoint exposes these links as CheckpointsFileEntries. FileEntry gets no inverse
            // collection.
            modelBuilder.Entity("JALREVIO.Shared.Entities.CheckpointsFileEntries", b =>
                {
                    b.HasOne("JALREVIO.Shared.Entities.Checkpoint", "Checkpoint")
                        .WithMany("CheckpointsFileEntries")
                        .HasForeignKey("CheckpointId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("JALREVIO.Shared.FileEntries.FileEntry", "FileEntry")
                        .WithMany()
                        .HasForeignKey("FileEntryId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Checkpoint");

                    b.Navigation("FileEntry");
                });

            // Company exposes these links as IncludedAreas. Location and PayingOffice use the same
            // collection name for their own area link tables.
            modelBuilder.Entity("JALREVIO.Shared.Entities.CompaniesAreas", b =>
                {
                    b.HasOne("JALREVIO.Shared.Entities.Area", "Area")
                        .WithMany()
                        .HasForeignKey("AreaId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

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

            // Company exposes its files as CompaniesFileEntries. Both sides cascade.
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

            // Cascade example: deleting one checklist removes its Checkpoints. That in turn
            // removes each checkpoint's Defects and CheckpointsFileEntries, and each removed
            // defect's DefectsFileEntries. The FileEntries rows themselves remain.
            modelBuilder.Entity("JALREVIO.Shared.Entities.Defect", b =>
                {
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

                    // The inverse collection Defects on Measure lists all defects sharing this
                    // measure. Deleting a measure does not cascade to them.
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

            // Defect exposes its files as DefectsFileEntries. Both keys are required and cascade.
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

            // The only relationship configured from the effectiveness side. Its measure relations
            // are declared on Measure further down.
            modelBuilder.Entity("JALREVIO.Shared.Entities.Effectiveness", b =>
                {
                    b.HasOne("JALREVIO.Shared.Entities.Person", "Responsible")
                        .WithMany()
                        .HasForeignKey("ResponsibleId");

                    b.Navigation("Responsible");
                });

            // Effectiveness exposes these links as EffectivenessFileEntries. The DefectId and
            // MeasureId columns of this table take part in no relation here.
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

            // A null navigation name means GlossaryEntry has no property back to its category,
            // checkpoint, property or question; only the principals' Glossary collections exist.
            // None of the four relations cascades.
            modelBuilder.Entity("JALREVIO.Shared.Entities.GlossaryEntry", b =>
                {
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

            // Same department and responsible-person pattern as Company, both optional and
            // non-cascading.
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

            // WithOne makes CreatingEffectiveness and ResultingMeasure a one-to-one relation whose
            // key sits on Measure, backed by the unique filtered index declared earlier. WithMany
            // makes Effectiveness and Measures one-to-many through EffectivenessId. The schema
            // lets a measure point at the same or different effectiveness records through the two
            // keys.
            modelBuilder.Entity("JALREVIO.Shared.Entities.Measure", b =>
                {
                    b.HasOne("JALREVIO.Shared.Entities.Effectiveness", "CreatingEffectiveness")
                        .WithOne("ResultingMeasure")
                        .HasForeignKey("JALREVIO.Shared.Entities.Measure", "CreatingEffectivenessId");

                    b.HasOne("JALREVIO.Shared.Entities.Effectiveness", "Effectiveness")
                        .WithMany("Measures")
                        .HasForeignKey("EffectivenessId");

                    // Executor, FinishedExecutor, FinishedResponsible and Responsible are four
                    // independent relations to Persons, each with its own key column and
                    // navigation.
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

            // Defect is optional and has no inverse collection. The measure and file sides are
            // required and cascade.
            modelBuilder.Entity("JALREVIO.Shared.Entities.MeasuresFileEntries", b =>
                {
                    b.HasOne("JALREVIO.Shared.Entities.Defect", "Defect")
                        .WithMany()
                        .HasForeignKey("DefectId");

                    b.HasOne("JALREVIO.Shared.FileEntries.FileEntry", "FileEntry")
                        .WithMany()
                        .HasForeignKey("FileEntryId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("JALREVIO.Shared.Entities.Measure", "Measure")
                        .WithMany("MeasuresFileEntries")
                        .HasForeignKey("MeasureId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Defect");

                    b.Navigation("FileEntry");

                    b.Navigation("Measure");
                });

            // Location is optional here, and no collection of offices is declared on Location.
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

            // The office side exposes PayingOfficesProperties. The catalog side has no inverse
            // collection.
            modelBuilder.Entity("JALREVIO.Shared.Entities.PayingOfficesProperties", b =>
                {
                    b.HasOne("JALREVIO.Shared.Entities.PayingOffice", "PayingOffice")
                        .WithMany("PayingOfficesProperties")
                        .HasForeignKey("PayingOfficeId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("JALREVIO.Shared.Entities.PayingOfficeProperty", "Property")
                        .WithMany()
                        .HasForeignKey("PropertyId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("PayingOffice");

                    b.Navigation("Property");
                });

            // PrimaryRole points into MemberRoles, the same table ChecklistsMembers uses for
            // per-checklist roles.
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

            // The Identity link tables name no navigations on either side. Each cascades from its
            // role or user, so deleting a role removes its claims and user-role rows.
            modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityRoleClaim<string>", b =>
                {
                    b.HasOne("Microsoft.AspNetCore.Identity.IdentityRole", null)
                        .WithMany()
                        .HasForeignKey("RoleId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            // Deleting a user removes their claims here, and likewise their logins, role
            // assignments and tokens in the blocks that follow.
            modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityUserClaim<string>", b =>
                {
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

            // Third pass: declares the navigations on the principal types that the relationships
            // above named in WithMany or WithOne. It adds no columns, keys or indexes.
            modelBuilder.Entity("JALREVIO.Shared.Entities.Area", b =>
                {
                    b.Navigation("AreasQuestions");
                });

            modelBuilder.Entity("JALREVIO.Shared.Entities.Category", b =>
                {
                    b.Navigation("Glossary");
                });

            // Checklist's three collections: its area counters, its members and its checkpoints,
            // each filled from a cascading relation.
            modelBuilder.Entity("JALREVIO.Shared.Entities.Checklist", b =>
                {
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

            // Measures is a collection, while ResultingMeasure is the single reference side of the
            // one-to-one relation and is loaded through Measure.CreatingEffectivenessId.
            modelBuilder.Entity("JALREVIO.Shared.Entities.Effectiveness", b =>
                {
                    b.Navigation("EffectivenessFileEntries");

                    b.Navigation("Measures");

                    b.Navigation("ResultingMeasure");
                });

            modelBuilder.Entity("JALREVIO.Shared.Entities.Location", b =>
                {
                    b.Navigation("IncludedAreas");

                    b.Navigation("LocationsCategories");

                    b.Navigation("LocationsFileEntries");
                });

            // Defects is filled through the optional Defect.MeasureId, and MeasuresFileEntries
            // through the cascading link table.
            modelBuilder.Entity("JALREVIO.Shared.Entities.Measure", b =>
                {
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

            // Question's two collections: its area links with their weights, and the glossary
            // entries pointing at it.
            modelBuilder.Entity("JALREVIO.Shared.Entities.Question", b =>
                {
                    b.Navigation("AreasQuestions");

                    b.Navigation("Glossary");
                });
#pragma warning restore 612, 618
        }
    }
}
