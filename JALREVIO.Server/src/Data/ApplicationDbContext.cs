/*
 * Entity Framework Core context for the Identity tables and the application's entities, connected
 * per instance to the SQL Server database that the tenant service names. The model adds four
 * number sequences, composite keys for the join tables, string storage for enum states, two links
 * between measures and effectiveness reviews, and a named department filter on five entity sets.
 * The current user's department, read through the user resolver, feeds that filter when queries
 * run. GetNextSeqNo draws formatted numbers from the sequences, and GetScopeDescription caches
 * scope names for the context's lifetime.
 */
using JALREVIO.Server.Identity;
using JALREVIO.Shared.Emails;
using JALREVIO.Shared.Entities;
using JALREVIO.Shared.FileEntries;
using JALREVIO.Shared.Others;
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using System.Data;
using System.Linq.Expressions;
using System.Threading.Tasks;
using DbParameter = Microsoft.Data.SqlClient.SqlParameter;
using SqlDbType = System.Data.SqlDbType;

namespace JALREVIO.Server.Data
{
    public class ApplicationDbContext : IdentityDbContext<ApplicationUser>
    {
        /// <summary>
        /// Supplies the current user's ident, email, department and tenant number. The four
        /// properties below ask it again on every read rather than storing the values.
        /// </summary>
        private readonly IUserResolverService _userResolver;
        private readonly ITenantService _tenantService;
        private readonly IConfiguration _config;

        public const string DepartmentFilter = "Department";

        public ApplicationDbContext(IUserResolverService userResolver, ITenantService tenantService,
            DbContextOptions options, IConfiguration config) : base(options)
        {
            _userResolver = userResolver;
            _tenantService = tenantService;
            _config = config;
        }

        public string UserIdent => _userResolver.GetUserIdent();
        public string UserEmail => _userResolver.GetEmail();
        /// <summary>
        /// Read by the department query filters. EF Core takes this value from the context instance
        /// that runs the query, so each context filters by its own user's department.
        /// </summary>
        public int? DepartmentId => _userResolver.GetDepartmentId();

        public string TenantNo => _userResolver.GetTenantNo();

        /// <summary>
        /// Falls back to "01.03" when the DataVersion key is missing from configuration.
        /// </summary>
        public string DataVersion => _config["DataVersion"] ?? "01.03";

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // The connection string is taken from the tenant service whenever a context instance
            // is configured, so different instances can reach different tenant databases.
            _ = optionsBuilder.UseSqlServer(_tenantService.GetTenantConnection);

            base.OnConfiguring(optionsBuilder);
        }

        protected override void OnModelCreating(ModelBuilder builder)
        {
            // Called first so the Identity tables are mapped before the application's own
            // entities.
            base.OnModelCreating(builder);

            // Number sequences for GetNextSeqNo and the defect insert on closing a checklist.
            builder.HasSequence("seqChecklists").StartsAt(1000);
            // Each sequence name must be "seq" followed by a SequenceType member name, because
            // GetNextSeqNo builds the name from the enum. Starting at 1000 makes the first defect
            // number MGL-1000.
            builder.HasSequence("seqDefects").StartsAt(1000);
            builder.HasSequence("seqEffectiveness").StartsAt(1000);
            builder.HasSequence("seqMeasures").StartsAt(1000);

            // Join tables are keyed by both foreign keys.
            builder.Entity<AreasQuestions>().HasKey(x => new { x.AreaId, x.QuestionId });
            builder.Entity<ChecklistsAreas>().HasKey(x => new { x.ChecklistId, x.AreaId });
            builder.Entity<ChecklistsMembers>().HasKey(x => new { x.ChecklistId, x.PersonId });
            builder.Entity<CheckpointsFileEntries>().HasKey(x => new { x.CheckpointId, x.FileEntryId });
            builder.Entity<CompaniesAreas>().HasKey(x => new { x.CompanyId, x.AreaId });
            builder.Entity<CompaniesCategories>().HasKey(x => new { x.CompanyId, x.CategoryId });
            builder.Entity<CompaniesFileEntries>().HasKey(x => new { x.CompanyId, x.FileEntryId });
            builder.Entity<DefectsFileEntries>().HasKey(x => new { x.DefectId, x.FileEntryId });
            builder.Entity<EffectivenessFileEntries>().HasKey(x => new { x.EffectivenessId, x.FileEntryId });
            builder.Entity<LocationsAreas>().HasKey(x => new { x.LocationId, x.AreaId });
            builder.Entity<LocationsCategories>().HasKey(x => new { x.LocationId, x.CategoryId });
            builder.Entity<LocationsFileEntries>().HasKey(x => new { x.LocationId, x.FileEntryId });
            builder.Entity<MeasuresFileEntries>().HasKey(x => new { x.MeasureId, x.FileEntryId });
            builder.Entity<PayingOfficesAreas>().HasKey(x => new { x.PayingOfficeId, x.AreaId });
            builder.Entity<PayingOfficesProperties>().HasKey(x => new { x.PayingOfficeId, x.PropertyId });

            // States and types are stored by name; the raw SQL in the controllers writes and
            // compares these names.
            builder.Entity<AreaScope>().Property(x => x.TesteeScope).HasConversion<string>();
            // Renaming an enum member changes the stored text, so existing rows and the raw SQL
            // comparisons would no longer match the new name.
            builder.Entity<Checklist>().Property(x => x.State).HasConversion<string>();
            builder.Entity<Checkpoint>().Property(x => x.Response).HasConversion<string>();
            builder.Entity<Defect>().Property(x => x.State).HasConversion<string>();
            builder.Entity<Effectiveness>().Property(x => x.State).HasConversion<string>();
            builder.Entity<Measure>().Property(x => x.State).HasConversion<string>();
            builder.Entity<PayingOfficeProperty>().Property(x => x.Type).HasConversion<string>();
            builder.Entity<PayingOfficeProperty>().Property(x => x.RemarkType).HasConversion<string>();

            // The review that created a measure is linked through Measure.CreatingEffectivenessId;
            // Effectiveness.ResultingMeasureId is a plain column. The review that checks a measure
            // is linked through Measure.EffectivenessId.
            builder.Entity<Measure>()
                .HasOne(x => x.CreatingEffectiveness)
                .WithOne(x => x.ResultingMeasure)
                .HasForeignKey<Measure>(x => x.CreatingEffectivenessId);
            // This is a second, independent relationship on the same two types, in which one
            // review checks many measures. In the one-to-one above, the generic
            // HasForeignKey<Measure> is what places that key column on Measure.
            builder.Entity<Measure>()
                .HasOne(x => x.Effectiveness)
                .WithMany(x => x.Measures)
                .HasForeignKey(x => x.EffectivenessId);

            // A user bound to a department sees only that department's data; a user without a
            // department sees all. Persons are not filtered, the person list shows all departments.
            builder.Entity<Checklist>().HasQueryFilter(DepartmentFilter, x => DepartmentId == null || x.DepartmentId == DepartmentId);
            // The filter name lets a query drop just this filter through IgnoreQueryFilters while
            // keeping any other filters on the set.
            builder.Entity<Company>().HasQueryFilter(DepartmentFilter, x => DepartmentId == null || x.DepartmentId == DepartmentId);
            builder.Entity<Defect>().HasQueryFilter(DepartmentFilter, x => DepartmentId == null || x.DepartmentId == DepartmentId);
            builder.Entity<Location>().HasQueryFilter(DepartmentFilter, x => DepartmentId == null || x.DepartmentId == DepartmentId);
            builder.Entity<PayingOffice>().HasQueryFilter(DepartmentFilter, x => DepartmentId == null || x.DepartmentId == DepartmentId);
        }
        /// <summary>
        /// Queries on Checklists, Company, Defects, Locations and PayingOffices pass through the
        /// department filter. The other sets here, including Persons, are not filtered.
        /// </summary>
        public DbSet<AreaScope> AreaScopes { get; set; }
        public DbSet<Area> Areas { get; set; }
        public DbSet<Category> Categories { get; set; }
        public DbSet<Question> Questions { get; set; }
        public DbSet<GlossaryEntry> Glossary { get; set; }
        public DbSet<Person> Persons { get; set; }
        public DbSet<Location> Locations { get; set; }
        public DbSet<LocationsAreas> LocationsAreas { get; set; }
        public DbSet<MemberRole> MemberRoles { get; set; }
        public DbSet<Subdivision> Subdivisions { get; set; }
        public DbSet<Checklist> Checklists { get; set; }
        public DbSet<Checkpoint> Checkpoints { get; set; }
        public DbSet<ChecklistsAreas> ChecklistsAreas { get; set; }
        public DbSet<ChecklistsMembers> ChecklistsMembers { get; set; }
        public DbSet<Department> Departments { get; set; }
        public DbSet<PayingOffice> PayingOffices { get; set; }
        public DbSet<PayingOfficesAreas> PayingOfficesAreas { get; set; }
        public DbSet<LocationsCategories> LocationsCategories { get; set; }
        public DbSet<PayingOfficeProperty> PayingOfficePropertyCatalog { get; set; }
        public DbSet<Company> Company { get; set; }
        public DbSet<CompaniesAreas> CompaniesAreas { get; set; }
        public DbSet<CompaniesCategories> CompaniesCategories { get; set; }
        public DbSet<Defect> Defects { get; set; }
        public DbSet<Measure> Measures { get; set; }
        public DbSet<Effectiveness> Effectiveness { get; set; }
        public DbSet<FileEntry> FileEntries { get; set; }
        public DbSet<CheckpointsFileEntries> CheckpointsFileEntries { get; set; }
        public DbSet<DefectsFileEntries> DefectsFileEntries { get; set; }
        public DbSet<MeasuresFileEntries> MeasuresFileEntries { get; set; }
        public DbSet<EffectivenessFileEntries> EffectivenessFileEntries { get; set; }
        public DbSet<LocationsFileEntries> LocationsFileEntries { get; set; }
        public DbSet<CompaniesFileEntries> CompaniesFileEntries { get; set; }
        public DbSet<EmailTemplate> EmailTemplates { get; set; }
        public DbSet<EmailProtocolEntry> EmailProtocol { get; set; }

        /// <summary>
        /// Maps scope id to description for GetScopeDescription. It is filled on first use and
        /// lives only as long as this context instance.
        /// </summary>
        private Dictionary<int, string>? _scopeDescriptions = null;

        public string GetScopeDescription(int? scope)
        {
            if (!scope.HasValue)
            {
                return "";
            }
            // A single no-tracking query loads every scope on the first call. Later calls reuse
            // the dictionary, so scopes added afterwards are not seen by this context.
            _scopeDescriptions ??= AreaScopes.AsNoTracking().ToDictionary(x => x.Id, x => x.Description);

            // An unknown id gives an empty string, just as a missing scope does. For example, a
            // scope of 99 returns "" when no scope 99 exists.
            return _scopeDescriptions.GetValueOrDefault(scope.Value, "");
        }

        public async Task<string> GetNextSeqNo(SequenceType seq)
        {
            var prefix = "";
            // Picks the prefix of the formatted number for each sequence. A value not listed here
            // keeps an empty prefix.
            switch (seq)
            {
                case SequenceType.Checklists:
                    prefix = "GBU";
                    break;
                case SequenceType.Defects:
                    prefix = "MGL";
                    break;
                case SequenceType.Measures:
                    prefix = "MSN";
                    break;
                case SequenceType.Effectiveness:
                    prefix = "WSK";
                    break;
                default:
                    break;
            }

            // Output parameter that receives the next sequence value from the server. It is read
            // only after the command has finished.
            var p = new DbParameter("@result", SqlDbType.Int) { Direction = ParameterDirection.Output };
            // The sequence name is built from the enum name, so Defects runs SET @result = NEXT
            // VALUE FOR seqDefects. Each call uses up a number even if the caller never saves it.
            _ = await Database.ExecuteSqlRawAsync($"SET @result = NEXT VALUE FOR seq{seq}", p);
            // The result is prefix, dash and number, so a value of 1042 from seqDefects becomes
            // "MGL-1042".
            return $"{prefix}-{(int)p.Value}";
        }
    }
}
