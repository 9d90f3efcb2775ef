using JALREVIO.Server.Data;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
#nullable disable

namespace JALREVIO.Server.Migrations {
	public partial class Initial_V10 : Migration {
		protected override void BuildTargetModel(ModelBuilder modelBuilder) {
			modelBuilder
				.HasAnnotation("ProductVersion", "6.0.32").HasAnnotation("Relational:MaxIdentifierLength", 128);

			SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);


			RelationalModelBuilderExtensions.HasSequence(modelBuilder, "seqChecklists", (string)null).StartsAt(1000L);

			RelationalModelBuilderExtensions.HasSequence(modelBuilder, "seqDefects", (string)null).StartsAt(1000L);

			RelationalModelBuilderExtensions.HasSequence(modelBuilder, "seqEffectiveness", (string)null).StartsAt(1000L);

			RelationalModelBuilderExtensions.HasSequence(modelBuilder, "seqMeasures", (string)null).StartsAt(1000L);

			modelBuilder.Entity("JALREVIO.Server.Identity.ApplicationUser", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Id"), "nvarchar(450)");

				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("AccessFailedCount"), "int");

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("ConcurrencyStamp")
					.IsConcurrencyToken(), "nvarchar(max)");

				RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("DepartmentId"), "int");

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Email")
					.HasMaxLength(256), "nvarchar(256)");

				RelationalPropertyBuilderExtensions.HasColumnType<bool>(b.Property<bool>("EmailConfirmed"), "bit");

				RelationalPropertyBuilderExtensions.HasColumnType<bool>(b.Property<bool>("LockoutEnabled"), "bit");

				RelationalPropertyBuilderExtensions.HasColumnType<System.DateTimeOffset?>(b.Property<System.DateTimeOffset?>("LockoutEnd"), "datetimeoffset");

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

				b.HasIndex("DepartmentId");

				RelationalIndexBuilderExtensions.HasDatabaseName(b.HasIndex("NormalizedEmail"), "EmailIndex");

				RelationalIndexBuilderExtensions.HasFilter(RelationalIndexBuilderExtensions
					.HasDatabaseName(b.HasIndex("NormalizedUserName").IsUnique(), "UserNameIndex"), "[NormalizedUserName] IS NOT NULL");

				RelationalEntityTypeBuilderExtensions.ToTable(b, "AspNetUsers");
			});

			modelBuilder.Entity("JALREVIO.Shared.Entities.Area", b => {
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

			modelBuilder.Entity("JALREVIO.Shared.Entities.AreasQuestions", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("AreaId"), "int");

				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("QuestionId"), "int");

				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Weight"), "int");

				b.HasKey("AreaId", "QuestionId");

				b.HasIndex("QuestionId");

				RelationalEntityTypeBuilderExtensions.ToTable(b, "AreasQuestions");
			});

			modelBuilder.Entity("JALREVIO.Shared.Entities.CategoriesQuestions", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("CategoryId"), "int");

				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("QuestionId"), "int");

				b.HasKey("CategoryId", "QuestionId");

				b.HasIndex("QuestionId");

				RelationalEntityTypeBuilderExtensions.ToTable(b, "CategoriesQuestions");
			});

			modelBuilder.Entity("JALREVIO.Shared.Entities.Category", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id")
					.ValueGeneratedOnAdd(), "int");

				SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(b.Property<int>("Id"));

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Description"), "nvarchar(max)");

				RelationalPropertyBuilderExtensions.HasColumnType<bool>(b.Property<bool>("ForCompanies"), "bit");

				RelationalPropertyBuilderExtensions.HasColumnType<bool>(b.Property<bool>("ForLocations"), "bit");

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("No"), "nvarchar(max)");

				RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("ParentCategoryId"), "int");

				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Sort"), "int");

				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Type"), "int");

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Version"), "nvarchar(max)");

				b.HasKey("Id");

				b.HasIndex("ParentCategoryId");

				RelationalEntityTypeBuilderExtensions.ToTable(b, "Categories");
			});

			modelBuilder.Entity("JALREVIO.Shared.Entities.Checklist", b => {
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

				RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("LocationId"), "int");

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("No"), "nvarchar(max)");

				RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("PayingOfficeId"), "int");

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Remark"), "nvarchar(max)");

				RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("ResponsibleId"), "int");

				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Scope"), "int");

				RelationalPropertyBuilderExtensions.HasColumnType<System.DateTime?>(b.Property<System.DateTime?>("StartDate"), "datetime2");

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("State")
					.IsRequired(), "nvarchar(max)");

				RelationalPropertyBuilderExtensions.HasColumnType<System.DateTime?>(b.Property<System.DateTime?>("TargetDate"), "datetime2");

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("TesteeAddress"), "nvarchar(max)");

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("TesteeDescription"), "nvarchar(max)");

				b.HasKey("Id");

				b.HasIndex("DepartmentId");

				b.HasIndex("LocationId");

				b.HasIndex("PayingOfficeId");

				b.HasIndex("ResponsibleId");

				RelationalEntityTypeBuilderExtensions.ToTable(b, "Checklists");
			});

			modelBuilder.Entity("JALREVIO.Shared.Entities.ChecklistsAreas", b => {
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

			modelBuilder.Entity("JALREVIO.Shared.Entities.ChecklistsMembers", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("ChecklistId"), "int");

				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("PersonId"), "int");

				RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("MemberRoleId"), "int");

				b.HasKey("ChecklistId", "PersonId");

				b.HasIndex("MemberRoleId");

				b.HasIndex("PersonId");

				RelationalEntityTypeBuilderExtensions.ToTable(b, "ChecklistsMembers");
			});

			modelBuilder.Entity("JALREVIO.Shared.Entities.Checkpoint", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id")
					.ValueGeneratedOnAdd(), "int");

				SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(b.Property<int>("Id"));

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Action"), "nvarchar(max)");

				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("AreaId"), "int");

				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("ChecklistId"), "int");

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Description"), "nvarchar(max)");

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Hazard"), "nvarchar(max)");

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Hint"), "nvarchar(max)");

				RelationalPropertyBuilderExtensions.HasColumnType<System.DateTime?>(b.Property<System.DateTime?>("LastEdit"), "datetime2");

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Legal"), "nvarchar(max)");

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Legal2"), "nvarchar(max)");

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Mainarea"), "nvarchar(max)");

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("No"), "nvarchar(max)");

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Notes"), "nvarchar(max)");

				RelationalPropertyBuilderExtensions.HasColumnType<bool>(b.Property<bool>("Omissible"), "bit");

				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("QuestionId"), "int");

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Response"), "nvarchar(max)");

				RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("SubAreaId"), "int");

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Text"), "nvarchar(max)");

				b.HasKey("Id");

				b.HasIndex("AreaId");

				b.HasIndex("ChecklistId");

				b.HasIndex("QuestionId");

				b.HasIndex("SubAreaId");

				RelationalEntityTypeBuilderExtensions.ToTable(b, "Checkpoints");
			});

			modelBuilder.Entity("JALREVIO.Shared.Entities.CheckpointsFileEntries", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("CheckpointId"), "int");

				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("FileEntryId"), "int");

				b.HasKey("CheckpointId", "FileEntryId");

				b.HasIndex("FileEntryId");

				RelationalEntityTypeBuilderExtensions.ToTable(b, "CheckpointsFileEntries");
			});

			modelBuilder.Entity("JALREVIO.Shared.Entities.CompaniesAreas", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("CompanyId"), "int");

				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("AreaId"), "int");

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("AreaDescription"), "nvarchar(max)");

				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("AreaSort"), "int");

				b.HasKey("CompanyId", "AreaId");

				b.HasIndex("AreaId");

				RelationalEntityTypeBuilderExtensions.ToTable(b, "CompaniesAreas");
			});

			modelBuilder.Entity("JALREVIO.Shared.Entities.CompaniesCategories", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("CompanyId"), "int");

				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("CategoryId"), "int");

				b.HasKey("CompanyId", "CategoryId");

				b.HasIndex("CategoryId");

				RelationalEntityTypeBuilderExtensions.ToTable(b, "CompaniesCategories");
			});

			modelBuilder.Entity("JALREVIO.Shared.Entities.Company", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id")
					.ValueGeneratedOnAdd(), "int");

				SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(b.Property<int>("Id"));

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("CityAddress"), "nvarchar(max)");

				RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("DepartmentId"), "int");

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Description"), "nvarchar(max)");

				RelationalPropertyBuilderExtensions.HasColumnType<System.DateTime?>(b.Property<System.DateTime?>("LastCheck"), "datetime2");

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Remark"), "nvarchar(max)");

				RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("ResponsibleId"), "int");

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("StreetAddress"), "nvarchar(max)");

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("ZipAddress"), "nvarchar(max)");

				b.HasKey("Id");

				b.HasIndex("DepartmentId");

				b.HasIndex("ResponsibleId");

				RelationalEntityTypeBuilderExtensions.ToTable(b, "Company");
			});

			modelBuilder.Entity("JALREVIO.Shared.Entities.Defect", b => {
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

			modelBuilder.Entity("JALREVIO.Shared.Entities.Department", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id")
					.ValueGeneratedOnAdd(), "int");

				SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(b.Property<int>("Id"));

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Description"), "nvarchar(max)");

				b.HasKey("Id");

				RelationalEntityTypeBuilderExtensions.ToTable(b, "Departments");
			});

			modelBuilder.Entity("JALREVIO.Shared.Entities.Effectiveness", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id")
					.ValueGeneratedOnAdd(), "int");

				SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(b.Property<int>("Id"));

				RelationalPropertyBuilderExtensions.HasColumnType<System.DateTime?>(b.Property<System.DateTime?>("FinishedDate"), "datetime2");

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

			modelBuilder.Entity("JALREVIO.Shared.Entities.FileEntry", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id")
					.ValueGeneratedOnAdd(), "int");

				SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(b.Property<int>("Id"));

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Description"), "nvarchar(max)");

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("DisplayFilename"), "nvarchar(max)");

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("FileType"), "nvarchar(max)");

				RelationalPropertyBuilderExtensions.HasColumnType<System.DateTime?>(b.Property<System.DateTime?>("LastEdit"), "datetime2");

				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Sort"), "int");

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("StorageLocation"), "nvarchar(max)");

				b.HasKey("Id");

				RelationalEntityTypeBuilderExtensions.ToTable(b, "FileEntries");
			});

			modelBuilder.Entity("JALREVIO.Shared.Entities.GlossaryEntry", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id")
					.ValueGeneratedOnAdd(), "int");

				SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(b.Property<int>("Id"));

				RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("CategoryId"), "int");

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Description"), "nvarchar(max)");

				RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("PayingOfficePropertyId"), "int");

				RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("QuestionId"), "int");

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Word"), "nvarchar(max)");

				b.HasKey("Id");

				b.HasIndex("CategoryId");

				b.HasIndex("PayingOfficePropertyId");

				b.HasIndex("QuestionId");

				RelationalEntityTypeBuilderExtensions.ToTable(b, "Glossary");
			});

			modelBuilder.Entity("JALREVIO.Shared.Entities.Location", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id")
					.ValueGeneratedOnAdd(), "int");

				SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(b.Property<int>("Id"));

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("CityAddress"), "nvarchar(max)");

				RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("DepartmentId"), "int");

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Description"), "nvarchar(max)");

				RelationalPropertyBuilderExtensions.HasColumnType<bool>(b.Property<bool>("HasCashCenter"), "bit");

				RelationalPropertyBuilderExtensions.HasColumnType<bool>(b.Property<bool>("HasPayingOffice"), "bit");

				RelationalPropertyBuilderExtensions.HasColumnType<bool>(b.Property<bool>("IsPayingOfficeValid"), "bit");

				RelationalPropertyBuilderExtensions.HasColumnType<System.DateTime?>(b.Property<System.DateTime?>("LastCheck"), "datetime2");

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Remark"), "nvarchar(max)");

				RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("ResponsibleId"), "int");

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("StreetAddress"), "nvarchar(max)");

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("ZipAddress"), "nvarchar(max)");

				b.HasKey("Id");

				b.HasIndex("DepartmentId");

				b.HasIndex("ResponsibleId");

				RelationalEntityTypeBuilderExtensions.ToTable(b, "Locations");
			});

			modelBuilder.Entity("JALREVIO.Shared.Entities.LocationsAreas", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("LocationId"), "int");

				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("AreaId"), "int");

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("AreaDescription"), "nvarchar(max)");

				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("AreaSort"), "int");

				b.HasKey("LocationId", "AreaId");

				b.HasIndex("AreaId");

				RelationalEntityTypeBuilderExtensions.ToTable(b, "LocationsAreas");
			});

			modelBuilder.Entity("JALREVIO.Shared.Entities.LocationsCategories", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("LocationId"), "int");

				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("CategoryId"), "int");

				b.HasKey("LocationId", "CategoryId");

				b.HasIndex("CategoryId");

				RelationalEntityTypeBuilderExtensions.ToTable(b, "LocationsCategories");
			});

			modelBuilder.Entity("JALREVIO.Shared.Entities.Measure", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id")
					.ValueGeneratedOnAdd(), "int");

				SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(b.Property<int>("Id"));

				RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("CreatingEffectivenessId"), "int");

				RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("EffectivenessId"), "int");

				RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("ExecutorId"), "int");

				RelationalPropertyBuilderExtensions.HasColumnType<System.DateTime?>(b.Property<System.DateTime?>("FinishedDate"), "datetime2");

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

				RelationalPropertyBuilderExtensions.HasColumnType<System.DateTime?>(b.Property<System.DateTime?>("StartDate"), "datetime2");

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("State")
					.IsRequired(), "nvarchar(max)");

				RelationalPropertyBuilderExtensions.HasColumnType<System.DateTime?>(b.Property<System.DateTime?>("TargetDate"), "datetime2");

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("TesteeAddress"), "nvarchar(max)");

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("TesteeDescription"), "nvarchar(max)");

				b.HasKey("Id");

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

			modelBuilder.Entity("JALREVIO.Shared.Entities.MemberRole", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id")
					.ValueGeneratedOnAdd(), "int");

				SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(b.Property<int>("Id"));

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Description"), "nvarchar(max)");

				b.HasKey("Id");

				RelationalEntityTypeBuilderExtensions.ToTable(b, "MemberRoles");
			});

			modelBuilder.Entity("JALREVIO.Shared.Entities.PayingOffice", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id")
					.ValueGeneratedOnAdd(), "int");

				SqlServerPropertyBuilderExtensions.UseIdentityColumn<int>(b.Property<int>("Id"));

				RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("DepartmentId"), "int");

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Description"), "nvarchar(max)");

				RelationalPropertyBuilderExtensions.HasColumnType<System.DateTime?>(b.Property<System.DateTime?>("LastCheck"), "datetime2");

				RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("LocationId"), "int");

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Remark"), "nvarchar(max)");

				RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("ResponsibleId"), "int");

				b.HasKey("Id");

				b.HasIndex("DepartmentId");

				b.HasIndex("LocationId");

				b.HasIndex("ResponsibleId");

				RelationalEntityTypeBuilderExtensions.ToTable(b, "PayingOffices");
			});

			modelBuilder.Entity("JALREVIO.Shared.Entities.PayingOfficeProperty", b => {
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

			modelBuilder.Entity("JALREVIO.Shared.Entities.PayingOfficesAreas", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("PayingOfficeId"), "int");

				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("AreaId"), "int");

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("AreaDescription"), "nvarchar(max)");

				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("AreaSort"), "int");

				b.HasKey("PayingOfficeId", "AreaId");

				b.HasIndex("AreaId");

				RelationalEntityTypeBuilderExtensions.ToTable(b, "PayingOfficesAreas");
			});

			modelBuilder.Entity("JALREVIO.Shared.Entities.PayingOfficesProperties", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("PayingOfficeId"), "int");

				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("PropertyId"), "int");

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Remark"), "nvarchar(max)");

				RelationalPropertyBuilderExtensions.HasColumnType<bool>(b.Property<bool>("Selected"), "bit");

				b.HasKey("PayingOfficeId", "PropertyId");

				b.HasIndex("PropertyId");

				RelationalEntityTypeBuilderExtensions.ToTable(b, "PayingOfficesProperties");
			});

			modelBuilder.Entity("JALREVIO.Shared.Entities.Person", b => {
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

			modelBuilder.Entity("JALREVIO.Shared.Entities.Question", b => {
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

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("No"), "nvarchar(max)");

				RelationalPropertyBuilderExtensions.HasColumnType<bool>(b.Property<bool>("Omissible"), "bit");

				RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("SubAreaId"), "int");

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Text"), "nvarchar(max)");

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Version"), "nvarchar(max)");

				b.HasKey("Id");

				RelationalEntityTypeBuilderExtensions.ToTable(b, "Questions");
			});

			modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityRole", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Id"), "nvarchar(450)");

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("ConcurrencyStamp")
					.IsConcurrencyToken(), "nvarchar(max)");

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Name")
					.HasMaxLength(256), "nvarchar(256)");

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("NormalizedName")
					.HasMaxLength(256), "nvarchar(256)");

				b.HasKey("Id");

				RelationalIndexBuilderExtensions.HasFilter(RelationalIndexBuilderExtensions
					.HasDatabaseName(b.HasIndex("NormalizedName").IsUnique(), "RoleNameIndex"), "[NormalizedName] IS NOT NULL");

				RelationalEntityTypeBuilderExtensions.ToTable(b, "AspNetRoles");
			});

			modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityRoleClaim<string>", b => {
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

			modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityUserClaim<string>", b => {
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

			modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityUserLogin<string>", b => {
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

			modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityUserRole<string>", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("UserId"), "nvarchar(450)");

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("RoleId"), "nvarchar(450)");

				b.HasKey("UserId", "RoleId");

				b.HasIndex("RoleId");

				RelationalEntityTypeBuilderExtensions.ToTable(b, "AspNetUserRoles");
			});

			modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityUserToken<string>", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("UserId"), "nvarchar(450)");

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("LoginProvider")
					.HasMaxLength(128), "nvarchar(128)");

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Name")
					.HasMaxLength(128), "nvarchar(128)");

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Value"), "nvarchar(max)");

				b.HasKey("UserId", "LoginProvider", "Name");

				RelationalEntityTypeBuilderExtensions.ToTable(b, "AspNetUserTokens");
			});

			modelBuilder.Entity("JALREVIO.Server.Identity.ApplicationUser", b => {
				b.HasOne("JALREVIO.Shared.Entities.Department", "Department")
					.WithMany()
					.HasForeignKey("DepartmentId");

				b.Navigation("Department");
			});

			modelBuilder.Entity("JALREVIO.Shared.Entities.AreasQuestions", b => {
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

			modelBuilder.Entity("JALREVIO.Shared.Entities.CategoriesQuestions", b => {
				b.HasOne("JALREVIO.Shared.Entities.Category", "Category")
					.WithMany()
					.HasForeignKey("CategoryId")
					.OnDelete(DeleteBehavior.Cascade)
					.IsRequired();

				b.HasOne("JALREVIO.Shared.Entities.Question", "Question")
					.WithMany("CategoriesQuestions")
					.HasForeignKey("QuestionId")
					.OnDelete(DeleteBehavior.Cascade)
					.IsRequired();

				b.Navigation("Category");

				b.Navigation("Question");
			});

			modelBuilder.Entity("JALREVIO.Shared.Entities.Category", b => {
				b.HasOne("JALREVIO.Shared.Entities.Category", "ParentCategory")
					.WithMany()
					.HasForeignKey("ParentCategoryId");

				b.Navigation("ParentCategory");
			});

			modelBuilder.Entity("JALREVIO.Shared.Entities.Checklist", b => {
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

				b.Navigation("Department");

				b.Navigation("Location");

				b.Navigation("PayingOffice");

				b.Navigation("Responsible");
			});

			modelBuilder.Entity("JALREVIO.Shared.Entities.ChecklistsAreas", b => {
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

			modelBuilder.Entity("JALREVIO.Shared.Entities.ChecklistsMembers", b => {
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

			modelBuilder.Entity("JALREVIO.Shared.Entities.Checkpoint", b => {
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

				b.HasOne("JALREVIO.Shared.Entities.Question", "Question")
					.WithMany()
					.HasForeignKey("QuestionId")
					.OnDelete(DeleteBehavior.Cascade)
					.IsRequired();

				b.HasOne("JALREVIO.Shared.Entities.Area", "SubArea")
					.WithMany()
					.HasForeignKey("SubAreaId");

				b.Navigation("Area");

				b.Navigation("Checklist");

				b.Navigation("Question");

				b.Navigation("SubArea");
			});

			modelBuilder.Entity("JALREVIO.Shared.Entities.CheckpointsFileEntries", b => {
				b.HasOne("JALREVIO.Shared.Entities.Checkpoint", "Checkpoint")
					.WithMany("CheckpointsFileEntries")
					.HasForeignKey("CheckpointId")
					.OnDelete(DeleteBehavior.Cascade)
					.IsRequired();

				b.HasOne("JALREVIO.Shared.Entities.FileEntry", "FileEntry")
					.WithMany()
					.HasForeignKey("FileEntryId")
					.OnDelete(DeleteBehavior.Cascade)
					.IsRequired();

				b.Navigation("Checkpoint");

				b.Navigation("FileEntry");
			});

			modelBuilder.Entity("JALREVIO.Shared.Entities.CompaniesAreas", b => {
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

			modelBuilder.Entity("JALREVIO.Shared.Entities.CompaniesCategories", b => {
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

			modelBuilder.Entity("JALREVIO.Shared.Entities.Company", b => {
				b.HasOne("JALREVIO.Shared.Entities.Department", "Department")
					.WithMany()
					.HasForeignKey("DepartmentId");

				b.HasOne("JALREVIO.Shared.Entities.Person", "Responsible")
					.WithMany()
					.HasForeignKey("ResponsibleId");

				b.Navigation("Department");

				b.Navigation("Responsible");
			});

			modelBuilder.Entity("JALREVIO.Shared.Entities.Defect", b => {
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

			modelBuilder.Entity("JALREVIO.Shared.Entities.Effectiveness", b => {
				b.HasOne("JALREVIO.Shared.Entities.Person", "Responsible")
					.WithMany()
					.HasForeignKey("ResponsibleId");

				b.Navigation("Responsible");
			});

			modelBuilder.Entity("JALREVIO.Shared.Entities.GlossaryEntry", b => {
				b.HasOne("JALREVIO.Shared.Entities.Category", null)
					.WithMany("Glossary")
					.HasForeignKey("CategoryId");

				b.HasOne("JALREVIO.Shared.Entities.PayingOfficeProperty", null)
					.WithMany("Glossary")
					.HasForeignKey("PayingOfficePropertyId");

				b.HasOne("JALREVIO.Shared.Entities.Question", null)
					.WithMany("Glossary")
					.HasForeignKey("QuestionId");
			});

			modelBuilder.Entity("JALREVIO.Shared.Entities.Location", b => {
				b.HasOne("JALREVIO.Shared.Entities.Department", "Department")
					.WithMany()
					.HasForeignKey("DepartmentId");

				b.HasOne("JALREVIO.Shared.Entities.Person", "Responsible")
					.WithMany()
					.HasForeignKey("ResponsibleId");

				b.Navigation("Department");

				b.Navigation("Responsible");
			});

			modelBuilder.Entity("JALREVIO.Shared.Entities.LocationsAreas", b => {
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

			modelBuilder.Entity("JALREVIO.Shared.Entities.LocationsCategories", b => {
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

			modelBuilder.Entity("JALREVIO.Shared.Entities.Measure", b => {
				b.HasOne("JALREVIO.Shared.Entities.Effectiveness", "CreatingEffectiveness")
					.WithOne("ResultingMeasure")
					.HasForeignKey("JALREVIO.Shared.Entities.Measure", "CreatingEffectivenessId");

				b.HasOne("JALREVIO.Shared.Entities.Effectiveness", "Effectiveness")
					.WithMany("Measures")
					.HasForeignKey("EffectivenessId");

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

			modelBuilder.Entity("JALREVIO.Shared.Entities.PayingOffice", b => {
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

			modelBuilder.Entity("JALREVIO.Shared.Entities.PayingOfficeProperty", b => {
				b.HasOne("JALREVIO.Shared.Entities.Area", "Area")
					.WithMany()
					.HasForeignKey("AreaId");

				b.Navigation("Area");
			});

			modelBuilder.Entity("JALREVIO.Shared.Entities.PayingOfficesAreas", b => {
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

			modelBuilder.Entity("JALREVIO.Shared.Entities.PayingOfficesProperties", b => {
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

			modelBuilder.Entity("JALREVIO.Shared.Entities.Person", b => {
				b.HasOne("JALREVIO.Shared.Entities.Department", "Department")
					.WithMany()
					.HasForeignKey("DepartmentId");

				b.HasOne("JALREVIO.Shared.Entities.MemberRole", "PrimaryRole")
					.WithMany()
					.HasForeignKey("PrimaryRoleId");

				b.Navigation("Department");

				b.Navigation("PrimaryRole");
			});

			modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityRoleClaim<string>", b => {
				b.HasOne("Microsoft.AspNetCore.Identity.IdentityRole", null)
					.WithMany()
					.HasForeignKey("RoleId")
					.OnDelete(DeleteBehavior.Cascade)
					.IsRequired();
			});

			modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityUserClaim<string>", b => {
				b.HasOne("JALREVIO.Server.Identity.ApplicationUser", null)
					.WithMany()
					.HasForeignKey("UserId")
					.OnDelete(DeleteBehavior.Cascade)
					.IsRequired();
			});

			modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityUserLogin<string>", b => {
				b.HasOne("JALREVIO.Server.Identity.ApplicationUser", null)
					.WithMany()
					.HasForeignKey("UserId")
					.OnDelete(DeleteBehavior.Cascade)
					.IsRequired();
			});

			modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityUserRole<string>", b => {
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

			modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityUserToken<string>", b => {
				b.HasOne("JALREVIO.Server.Identity.ApplicationUser", null)
					.WithMany()
					.HasForeignKey("UserId")
					.OnDelete(DeleteBehavior.Cascade)
					.IsRequired();
			});

			modelBuilder.Entity("JALREVIO.Shared.Entities.Area", b => {
				b.Navigation("AreasQuestions");
			});

			modelBuilder.Entity("JALREVIO.Shared.Entities.Category", b => {
				b.Navigation("Glossary");
			});

			modelBuilder.Entity("JALREVIO.Shared.Entities.Checklist", b => {
				b.Navigation("ChecklistsAreas");

				b.Navigation("ChecklistsMembers");

				b.Navigation("Checkpoints");
			});

			modelBuilder.Entity("JALREVIO.Shared.Entities.Checkpoint", b => {
				b.Navigation("CheckpointsFileEntries");
			});

			modelBuilder.Entity("JALREVIO.Shared.Entities.Company", b => {
				b.Navigation("CompaniesCategories");

				b.Navigation("IncludedAreas");
			});

			modelBuilder.Entity("JALREVIO.Shared.Entities.Effectiveness", b => {
				b.Navigation("Measures");

				b.Navigation("ResultingMeasure");
			});

			modelBuilder.Entity("JALREVIO.Shared.Entities.Location", b => {
				b.Navigation("IncludedAreas");

				b.Navigation("LocationsCategories");
			});

			modelBuilder.Entity("JALREVIO.Shared.Entities.Measure", b => {
				b.Navigation("Defects");
			});

			modelBuilder.Entity("JALREVIO.Shared.Entities.PayingOffice", b => {
				b.Navigation("IncludedAreas");

				b.Navigation("PayingOfficesProperties");
			});

			modelBuilder.Entity("JALREVIO.Shared.Entities.PayingOfficeProperty", b => {
				b.Navigation("Glossary");
			});

			modelBuilder.Entity("JALREVIO.Shared.Entities.Question", b => {
				b.Navigation("AreasQuestions");

				b.Navigation("CategoriesQuestions");

				b.Navigation("Glossary");
			});
#pragma warning restore 612, 618
		}
	}
}
