/*
 * Builds, in one Entity Framework Core migration for SQL Server, the application's whole schema
 * and can remove it again. Up first creates four sequences. It then creates each table with its
 * primary key and foreign keys declared inline, in an order where every table a constraint points
 * at already exists, and only then adds the secondary indexes. Down drops the tables in reverse
 * dependency order, starting with link tables and ending with tables nothing else points at, and
 * removes the sequences last. Any table, key or index added to one method needs its counterpart in
 * the other, or rolling back and reapplying fails or leaves objects behind.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace JALREVIO.Server.Migrations
{
    /// <inheritdoc />
    public partial class Initial_V10 : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Four sequences are created before any table. None of them depends on a table, so
            // their position only matters in Down, where they are dropped after every table. No
            // type is passed, so EF Core creates each as bigint, and with no increment given each
            // advances by one: the first NEXT VALUE FOR seqChecklists returns 1000 and the next
            // 1001. No column default in this migration is bound to them.
            migrationBuilder.CreateSequence(
                name: "seqChecklists",
                startValue: 1000L);

            // seqDefects and the two sequences below use the same settings, so their numbering
            // also begins at 1000, independently of one another and of any table's identity
            // values.
            migrationBuilder.CreateSequence(
                name: "seqDefects",
                startValue: 1000L);

            migrationBuilder.CreateSequence(
                name: "seqEffectiveness",
                startValue: 1000L);

            migrationBuilder.CreateSequence(
                name: "seqMeasures",
                startValue: 1000L);

            // Areas has no foreign keys, so it can come first; PayingOfficePropertyCatalog,
            // Checkpoints and five link tables reference it later. The Id column is IDENTITY(1,
            // 1): SQL Server assigns 1 to the first row and 2 to the next, and rejects an explicit
            // Id unless IDENTITY_INSERT is on. Values consumed by failed inserts are not reused,
            // so gaps in the ids are normal. IsSubArea, Scope and Sort are NOT NULL, while every
            // text column accepts null.
            migrationBuilder.CreateTable(
                name: "Areas",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    Description = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    IsSubArea = table.Column<bool>(type: "bit", nullable: false),
                    No = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Scope = table.Column<int>(type: "int", nullable: false),
                    Sort = table.Column<int>(type: "int", nullable: false),
                    SubAreaNo = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Version = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    // Every later reference to Areas targets this key, and with those constraints
                    // in place Areas can be dropped only once all referencing tables are gone,
                    // which is why Down removes it late.
                    table.PrimaryKey("PK_Areas", x => x.Id);
                });

            // AspNetRoles has no identity annotation, so its string key must be supplied by
            // whoever inserts the row. nvarchar(450) keeps the key within SQL Server's 900-byte
            // index-key limit, since each nvarchar character takes two bytes. The same width is
            // reused for every RoleId and UserId column pointing at a role or user. Name and
            // NormalizedName are capped at 256 characters, and NormalizedName gets a filtered
            // unique index further down.
            migrationBuilder.CreateTable(
                name: "AspNetRoles",
                columns: table => new
                {
                    Id = table.Column<string>(type: "nvarchar(450)", nullable: false),
                    ConcurrencyStamp = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Name = table.Column<string>(type: "nvarchar(256)", maxLength: 256, nullable: true),
                    NormalizedName = table.Column<string>(type: "nvarchar(256)", maxLength: 256, nullable: true)
                },
                constraints: table =>
                {
                    // Later RoleId columns reference this key, and both AspNetRoleClaims and
                    // AspNetUserRoles cascade from it.
                    table.PrimaryKey("PK_AspNetRoles", x => x.Id);
                });

            // Categories forms a tree through ParentCategoryId, a nullable self-reference: a
            // top-level category stores null and a child stores its parent's Id. The constraint
            // can be declared inside the same CreateTable because it is added together with the
            // table. The foreign key has no onDelete, so it uses no action: deleting a category
            // that still has children is refused instead of removing the subtree, and the children
            // must be moved or deleted first.
            migrationBuilder.CreateTable(
                name: "Categories",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    ParentCategoryId = table.Column<int>(type: "int", nullable: true),
                    Description = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    ForCompanies = table.Column<bool>(type: "bit", nullable: false),
                    ForLocations = table.Column<bool>(type: "bit", nullable: false),
                    No = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Sort = table.Column<int>(type: "int", nullable: false),
                    Type = table.Column<int>(type: "int", nullable: false),
                    Version = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Categories", x => x.Id);
                    table.ForeignKey(
                        name: "FK_Categories_Categories_ParentCategoryId",
                        column: x => x.ParentCategoryId,
                        principalTable: "Categories",
                        principalColumn: "Id");
                });

            // Departments has no foreign keys and holds only a Description. AspNetUsers, Persons,
            // Company, Locations, PayingOffices, Checklists and Defects all point at it through
            // nullable DepartmentId columns without cascade. A department that any of those rows
            // still names therefore cannot be deleted until they are cleared, and Down drops it
            // second to last.
            migrationBuilder.CreateTable(
                name: "Departments",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    Description = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Departments", x => x.Id);
                });

            // FileEntries stands alone and is joined to checkpoints only through
            // CheckpointsFileEntries. Deleting a checkpoint or a file entry cascades into that
            // link table but never from one side to the other. A file entry therefore survives the
            // deletion of every checkpoint it was attached to. StorageLocation and DisplayFilename
            // are plain nullable text with no uniqueness rule.
            migrationBuilder.CreateTable(
                name: "FileEntries",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    Description = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    DisplayFilename = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    FileType = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    LastEdit = table.Column<DateTime>(type: "datetime2", nullable: true),
                    Sort = table.Column<int>(type: "int", nullable: false),
                    StorageLocation = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_FileEntries", x => x.Id);
                });

            // Persons.PrimaryRoleId and ChecklistsMembers.MemberRoleId reference MemberRoles. Both
            // are nullable and do not cascade, so a role still used by either table cannot be
            // deleted. It is the last table Down drops.
            migrationBuilder.CreateTable(
                name: "MemberRoles",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    Description = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_MemberRoles", x => x.Id);
                });

            // Questions holds SubAreaId as a plain nullable int with no foreign key, so the
            // database accepts any value there. Checkpoints.SubAreaId, by contrast, must match an
            // Areas row. Questions are attached to areas and categories only through
            // AreasQuestions and CategoriesQuestions, and Glossary and Checkpoints reference them.
            // Omissible is the only NOT NULL column besides Id.
            migrationBuilder.CreateTable(
                name: "Questions",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    Action = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Description = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Hazard = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Hint = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Legal = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Legal2 = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Mainarea = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    No = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Omissible = table.Column<bool>(type: "bit", nullable: false),
                    SubAreaId = table.Column<int>(type: "int", nullable: true),
                    Text = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Version = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Questions", x => x.Id);
                });

            // PayingOfficePropertyCatalog must be created after Areas because of its AreaId
            // constraint. Type and RemarkType are nvarchar(max) but NOT NULL, so an insert that
            // leaves either unset fails. Indent, Sort and Tab are NOT NULL ints. Parents and
            // ChoiceGroup are stored as free text, with no constraint tying them to other rows.
            migrationBuilder.CreateTable(
                name: "PayingOfficePropertyCatalog",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    AreaId = table.Column<int>(type: "int", nullable: true),
                    ChoiceGroup = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Description = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Indent = table.Column<int>(type: "int", nullable: false),
                    No = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Parents = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    RemarkHint = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    RemarkType = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    Sort = table.Column<int>(type: "int", nullable: false),
                    Tab = table.Column<int>(type: "int", nullable: false),
                    Type = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    Version = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_PayingOfficePropertyCatalog", x => x.Id);
                    // AreaId is nullable and uses no action, so a catalog entry may have no area,
                    // and deleting an area still named by any catalog entry is refused.
                    table.ForeignKey(
                        name: "FK_PayingOfficePropertyCatalog_Areas_AreaId",
                        column: x => x.AreaId,
                        principalTable: "Areas",
                        principalColumn: "Id");
                });

            // AspNetRoleClaims comes right after AspNetRoles, which its RoleId constraint needs.
            // The cascade means deleting a role deletes all of its claim rows in the same
            // statement. RoleId is NOT NULL, so every claim belongs to exactly one role.
            migrationBuilder.CreateTable(
                name: "AspNetRoleClaims",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    ClaimType = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    ClaimValue = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    RoleId = table.Column<string>(type: "nvarchar(450)", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AspNetRoleClaims", x => x.Id);
                    table.ForeignKey(
                        name: "FK_AspNetRoleClaims_AspNetRoles_RoleId",
                        column: x => x.RoleId,
                        principalTable: "AspNetRoles",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // AspNetUsers depends on Departments and so comes after it, and like roles its string
            // Id is supplied by the inserting code. The user name and e-mail columns are capped at
            // 256 characters. Only NormalizedUserName is kept unique, by the filtered index below;
            // NormalizedEmail gets a non-unique index. AccessFailedCount and the confirmation,
            // lockout and two-factor flags are NOT NULL, while LockoutEnd is a nullable
            // datetimeoffset.
            migrationBuilder.CreateTable(
                name: "AspNetUsers",
                columns: table => new
                {
                    Id = table.Column<string>(type: "nvarchar(450)", nullable: false),
                    DepartmentId = table.Column<int>(type: "int", nullable: true),
                    AccessFailedCount = table.Column<int>(type: "int", nullable: false),
                    ConcurrencyStamp = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Email = table.Column<string>(type: "nvarchar(256)", maxLength: 256, nullable: true),
                    EmailConfirmed = table.Column<bool>(type: "bit", nullable: false),
                    LockoutEnabled = table.Column<bool>(type: "bit", nullable: false),
                    LockoutEnd = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    NormalizedEmail = table.Column<string>(type: "nvarchar(256)", maxLength: 256, nullable: true),
                    NormalizedUserName = table.Column<string>(type: "nvarchar(256)", maxLength: 256, nullable: true),
                    PasswordHash = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    PhoneNumber = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    PhoneNumberConfirmed = table.Column<bool>(type: "bit", nullable: false),
                    SecurityStamp = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    TwoFactorEnabled = table.Column<bool>(type: "bit", nullable: false),
                    UserName = table.Column<string>(type: "nvarchar(256)", maxLength: 256, nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AspNetUsers", x => x.Id);
                    // No cascade here: a department with users attached cannot be deleted until
                    // those users' DepartmentId is set to null or changed.
                    table.ForeignKey(
                        name: "FK_AspNetUsers_Departments_DepartmentId",
                        column: x => x.DepartmentId,
                        principalTable: "Departments",
                        principalColumn: "Id");
                });

            // Persons is separate from AspNetUsers: it has an int identity key and no link to the
            // user tables, and it depends on Departments and MemberRoles. It is the most
            // referenced table in the schema. Company, Effectiveness, Locations, PayingOffices,
            // Checklists, ChecklistsMembers and four columns of Measures point at it. Only the
            // ChecklistsMembers link cascades, so deleting a person still named anywhere else is
            // refused.
            migrationBuilder.CreateTable(
                name: "Persons",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    DepartmentId = table.Column<int>(type: "int", nullable: true),
                    PrimaryRoleId = table.Column<int>(type: "int", nullable: true),
                    Email = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Firstname = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Lastname = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Remark = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Persons", x => x.Id);
                    table.ForeignKey(
                        name: "FK_Persons_Departments_DepartmentId",
                        column: x => x.DepartmentId,
                        principalTable: "Departments",
                        principalColumn: "Id");
                    table.ForeignKey(
                        name: "FK_Persons_MemberRoles_PrimaryRoleId",
                        column: x => x.PrimaryRoleId,
                        principalTable: "MemberRoles",
                        principalColumn: "Id");
                });

            // AreasQuestions links areas and questions many-to-many and stores a NOT NULL Weight
            // per pair. The composite key allows each pair once, so the pair (3, 7) can be stored
            // a single time with one weight. Both sides cascade: deleting an area or a question
            // removes its rows here.
            migrationBuilder.CreateTable(
                name: "AreasQuestions",
                columns: table => new
                {
                    AreaId = table.Column<int>(type: "int", nullable: false),
                    QuestionId = table.Column<int>(type: "int", nullable: false),
                    Weight = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    // AreaId leads the composite key, so lookups by area already use the key's
                    // index, and only QuestionId gets its own index further down. Every two-column
                    // link table in this migration follows the same pattern.
                    table.PrimaryKey("PK_AreasQuestions", x => new { x.AreaId, x.QuestionId });
                    table.ForeignKey(
                        name: "FK_AreasQuestions_Areas_AreaId",
                        column: x => x.AreaId,
                        principalTable: "Areas",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_AreasQuestions_Questions_QuestionId",
                        column: x => x.QuestionId,
                        principalTable: "Questions",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // CategoriesQuestions has no payload columns; it only records which question belongs
            // to which category, one row per pair. Like AreasQuestions, it cascades from both
            // sides.
            migrationBuilder.CreateTable(
                name: "CategoriesQuestions",
                columns: table => new
                {
                    CategoryId = table.Column<int>(type: "int", nullable: false),
                    QuestionId = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_CategoriesQuestions", x => new { x.CategoryId, x.QuestionId });
                    table.ForeignKey(
                        name: "FK_CategoriesQuestions_Categories_CategoryId",
                        column: x => x.CategoryId,
                        principalTable: "Categories",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_CategoriesQuestions_Questions_QuestionId",
                        column: x => x.QuestionId,
                        principalTable: "Questions",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Glossary rows carry three independent nullable references, to a category, a catalog
            // entry and a question. The database does not require any of them or limit how many
            // are set. None cascades, so a category, catalog entry or question still named by a
            // glossary row cannot be deleted. The table must follow Categories,
            // PayingOfficePropertyCatalog and Questions in Up, and it is dropped before them in
            // Down.
            migrationBuilder.CreateTable(
                name: "Glossary",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    CategoryId = table.Column<int>(type: "int", nullable: true),
                    Description = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    PayingOfficePropertyId = table.Column<int>(type: "int", nullable: true),
                    QuestionId = table.Column<int>(type: "int", nullable: true),
                    Word = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Glossary", x => x.Id);
                    table.ForeignKey(
                        name: "FK_Glossary_Categories_CategoryId",
                        column: x => x.CategoryId,
                        principalTable: "Categories",
                        principalColumn: "Id");
                    table.ForeignKey(
                        name: "FK_Glossary_PayingOfficePropertyCatalog_PayingOfficePropertyId",
                        column: x => x.PayingOfficePropertyId,
                        principalTable: "PayingOfficePropertyCatalog",
                        principalColumn: "Id");
                    table.ForeignKey(
                        name: "FK_Glossary_Questions_QuestionId",
                        column: x => x.QuestionId,
                        principalTable: "Questions",
                        principalColumn: "Id");
                });

            // AspNetUserClaims cascades from AspNetUsers, so deleting a user deletes the user's
            // claims. Its int identity key, with no unique rule on the other columns, lets one
            // user hold several claims with the same type and value.
            migrationBuilder.CreateTable(
                name: "AspNetUserClaims",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    ClaimType = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    ClaimValue = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    UserId = table.Column<string>(type: "nvarchar(450)", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AspNetUserClaims", x => x.Id);
                    table.ForeignKey(
                        name: "FK_AspNetUserClaims_AspNetUsers_UserId",
                        column: x => x.UserId,
                        principalTable: "AspNetUsers",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // AspNetUserLogins is keyed by LoginProvider and ProviderKey, both limited to 128
            // characters. A given provider and key pair can therefore be linked to at most one
            // user, while one user may hold many logins. UserId cascades from AspNetUsers and gets
            // its own index below, since it is not part of the key.
            migrationBuilder.CreateTable(
                name: "AspNetUserLogins",
                columns: table => new
                {
                    LoginProvider = table.Column<string>(type: "nvarchar(128)", maxLength: 128, nullable: false),
                    ProviderKey = table.Column<string>(type: "nvarchar(128)", maxLength: 128, nullable: false),
                    ProviderDisplayName = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    UserId = table.Column<string>(type: "nvarchar(450)", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AspNetUserLogins", x => new { x.LoginProvider, x.ProviderKey });
                    table.ForeignKey(
                        name: "FK_AspNetUserLogins_AspNetUsers_UserId",
                        column: x => x.UserId,
                        principalTable: "AspNetUsers",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // AspNetUserRoles is the many-to-many link between users and roles, and its composite
            // key stops the same role being assigned twice to the same user. The two cascades
            // remove the assignment when either the user or the role is deleted.
            migrationBuilder.CreateTable(
                name: "AspNetUserRoles",
                columns: table => new
                {
                    UserId = table.Column<string>(type: "nvarchar(450)", nullable: false),
                    RoleId = table.Column<string>(type: "nvarchar(450)", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AspNetUserRoles", x => new { x.UserId, x.RoleId });
                    table.ForeignKey(
                        name: "FK_AspNetUserRoles_AspNetRoles_RoleId",
                        column: x => x.RoleId,
                        principalTable: "AspNetRoles",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_AspNetUserRoles_AspNetUsers_UserId",
                        column: x => x.UserId,
                        principalTable: "AspNetUsers",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // AspNetUserTokens is keyed by UserId, LoginProvider and Name, so a user can store one
            // Value per provider and name, and a second insert with the same three values fails.
            // The key starts with UserId, so no extra index on it is created. The cascade removes
            // tokens together with their user.
            migrationBuilder.CreateTable(
                name: "AspNetUserTokens",
                columns: table => new
                {
                    UserId = table.Column<string>(type: "nvarchar(450)", nullable: false),
                    LoginProvider = table.Column<string>(type: "nvarchar(128)", maxLength: 128, nullable: false),
                    Name = table.Column<string>(type: "nvarchar(128)", maxLength: 128, nullable: false),
                    Value = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AspNetUserTokens", x => new { x.UserId, x.LoginProvider, x.Name });
                    table.ForeignKey(
                        name: "FK_AspNetUserTokens_AspNetUsers_UserId",
                        column: x => x.UserId,
                        principalTable: "AspNetUsers",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Company depends on Departments and Persons through nullable DepartmentId and
            // ResponsibleId columns without cascade. LastCheck is a nullable datetime2, and the
            // address parts are separate nullable text columns. CompaniesAreas and
            // CompaniesCategories later attach areas and categories to it.
            migrationBuilder.CreateTable(
                name: "Company",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    DepartmentId = table.Column<int>(type: "int", nullable: true),
                    ResponsibleId = table.Column<int>(type: "int", nullable: true),
                    CityAddress = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Description = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    LastCheck = table.Column<DateTime>(type: "datetime2", nullable: true),
                    Remark = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    StreetAddress = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    ZipAddress = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Company", x => x.Id);
                    table.ForeignKey(
                        name: "FK_Company_Departments_DepartmentId",
                        column: x => x.DepartmentId,
                        principalTable: "Departments",
                        principalColumn: "Id");
                    table.ForeignKey(
                        name: "FK_Company_Persons_ResponsibleId",
                        column: x => x.ResponsibleId,
                        principalTable: "Persons",
                        principalColumn: "Id");
                });

            // Effectiveness depends only on Persons, and State is NOT NULL text, so every row
            // needs a value. ResultingMeasureId is a plain nullable int with no constraint here,
            // so the database does not check that it names a Measures row. The enforced links
            // between the two tables run the other way, from Measures.CreatingEffectivenessId and
            // Measures.EffectivenessId. That is why Measures is created after this table.
            migrationBuilder.CreateTable(
                name: "Effectiveness",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    ResponsibleId = table.Column<int>(type: "int", nullable: true),
                    FinishedDate = table.Column<DateTime>(type: "datetime2", nullable: true),
                    No = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Remark = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    ResultingMeasureId = table.Column<int>(type: "int", nullable: true),
                    State = table.Column<string>(type: "nvarchar(max)", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Effectiveness", x => x.Id);
                    table.ForeignKey(
                        name: "FK_Effectiveness_Persons_ResponsibleId",
                        column: x => x.ResponsibleId,
                        principalTable: "Persons",
                        principalColumn: "Id");
                });

            // Locations depends on Departments and Persons and has the same address columns as
            // Company. It adds three NOT NULL flags: HasCashCenter, HasPayingOffice and
            // IsPayingOfficeValid. These are independent columns; nothing in the schema ties them
            // to each other or to any PayingOffices row.
            migrationBuilder.CreateTable(
                name: "Locations",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    DepartmentId = table.Column<int>(type: "int", nullable: true),
                    ResponsibleId = table.Column<int>(type: "int", nullable: true),
                    CityAddress = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Description = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    HasCashCenter = table.Column<bool>(type: "bit", nullable: false),
                    HasPayingOffice = table.Column<bool>(type: "bit", nullable: false),
                    IsPayingOfficeValid = table.Column<bool>(type: "bit", nullable: false),
                    LastCheck = table.Column<DateTime>(type: "datetime2", nullable: true),
                    Remark = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    StreetAddress = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    ZipAddress = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Locations", x => x.Id);
                    table.ForeignKey(
                        name: "FK_Locations_Departments_DepartmentId",
                        column: x => x.DepartmentId,
                        principalTable: "Departments",
                        principalColumn: "Id");
                    table.ForeignKey(
                        name: "FK_Locations_Persons_ResponsibleId",
                        column: x => x.ResponsibleId,
                        principalTable: "Persons",
                        principalColumn: "Id");
                });

            // CompaniesAreas attaches areas to a company, one row per pair, and stores its own
            // AreaDescription and AreaSort next to the link. These are separate columns, so
            // editing Areas.Description does not change rows here at the database level. Deleting
            // the company or the area removes the link through the cascades.
            migrationBuilder.CreateTable(
                name: "CompaniesAreas",
                columns: table => new
                {
                    CompanyId = table.Column<int>(type: "int", nullable: false),
                    AreaId = table.Column<int>(type: "int", nullable: false),
                    AreaDescription = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    AreaSort = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_CompaniesAreas", x => new { x.CompanyId, x.AreaId });
                    table.ForeignKey(
                        name: "FK_CompaniesAreas_Areas_AreaId",
                        column: x => x.AreaId,
                        principalTable: "Areas",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_CompaniesAreas_Company_CompanyId",
                        column: x => x.CompanyId,
                        principalTable: "Company",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // CompaniesCategories links companies and categories with no further data and follows
            // the same rules as CategoriesQuestions: one row per pair and cascade from both sides.
            migrationBuilder.CreateTable(
                name: "CompaniesCategories",
                columns: table => new
                {
                    CompanyId = table.Column<int>(type: "int", nullable: false),
                    CategoryId = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_CompaniesCategories", x => new { x.CompanyId, x.CategoryId });
                    table.ForeignKey(
                        name: "FK_CompaniesCategories_Categories_CategoryId",
                        column: x => x.CategoryId,
                        principalTable: "Categories",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_CompaniesCategories_Company_CompanyId",
                        column: x => x.CompanyId,
                        principalTable: "Company",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // LocationsAreas does for locations what CompaniesAreas does for companies, with the
            // same AreaDescription and AreaSort columns, composite key and cascades. It must come
            // after Locations.
            migrationBuilder.CreateTable(
                name: "LocationsAreas",
                columns: table => new
                {
                    LocationId = table.Column<int>(type: "int", nullable: false),
                    AreaId = table.Column<int>(type: "int", nullable: false),
                    AreaDescription = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    AreaSort = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_LocationsAreas", x => new { x.LocationId, x.AreaId });
                    table.ForeignKey(
                        name: "FK_LocationsAreas_Areas_AreaId",
                        column: x => x.AreaId,
                        principalTable: "Areas",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_LocationsAreas_Locations_LocationId",
                        column: x => x.LocationId,
                        principalTable: "Locations",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // LocationsCategories mirrors CompaniesCategories for locations, with one row per pair
            // and cascade from both sides.
            migrationBuilder.CreateTable(
                name: "LocationsCategories",
                columns: table => new
                {
                    LocationId = table.Column<int>(type: "int", nullable: false),
                    CategoryId = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_LocationsCategories", x => new { x.LocationId, x.CategoryId });
                    table.ForeignKey(
                        name: "FK_LocationsCategories_Categories_CategoryId",
                        column: x => x.CategoryId,
                        principalTable: "Categories",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_LocationsCategories_Locations_LocationId",
                        column: x => x.LocationId,
                        principalTable: "Locations",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // PayingOffices depends on Departments, Locations and Persons, each through a nullable
            // key that does not cascade. An office can therefore exist without a location, and a
            // location that still has offices cannot be deleted. It is created before Checklists,
            // Measures, Defects and the two link tables that reference it.
            migrationBuilder.CreateTable(
                name: "PayingOffices",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    DepartmentId = table.Column<int>(type: "int", nullable: true),
                    LocationId = table.Column<int>(type: "int", nullable: true),
                    ResponsibleId = table.Column<int>(type: "int", nullable: true),
                    Description = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    LastCheck = table.Column<DateTime>(type: "datetime2", nullable: true),
                    Remark = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_PayingOffices", x => x.Id);
                    table.ForeignKey(
                        name: "FK_PayingOffices_Departments_DepartmentId",
                        column: x => x.DepartmentId,
                        principalTable: "Departments",
                        principalColumn: "Id");
                    table.ForeignKey(
                        name: "FK_PayingOffices_Locations_LocationId",
                        column: x => x.LocationId,
                        principalTable: "Locations",
                        principalColumn: "Id");
                    table.ForeignKey(
                        name: "FK_PayingOffices_Persons_ResponsibleId",
                        column: x => x.ResponsibleId,
                        principalTable: "Persons",
                        principalColumn: "Id");
                });

            // Checklists references Departments, Locations, PayingOffices and Persons, all
            // nullable and without cascade. A checklist may therefore point at a location, an
            // office, both or neither; no check constraint decides which. The Cnt columns and
            // Scope are NOT NULL ints that the schema neither computes nor validates, so they hold
            // whatever the application writes. State is NOT NULL text, while StartDate and
            // TargetDate are nullable.
            migrationBuilder.CreateTable(
                name: "Checklists",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    DepartmentId = table.Column<int>(type: "int", nullable: true),
                    LocationId = table.Column<int>(type: "int", nullable: true),
                    PayingOfficeId = table.Column<int>(type: "int", nullable: true),
                    ResponsibleId = table.Column<int>(type: "int", nullable: true),
                    CntAll = table.Column<int>(type: "int", nullable: false),
                    CntAllAreas = table.Column<int>(type: "int", nullable: false),
                    CntFail = table.Column<int>(type: "int", nullable: false),
                    CntOk = table.Column<int>(type: "int", nullable: false),
                    CntOmit = table.Column<int>(type: "int", nullable: false),
                    CntWorkAreas = table.Column<int>(type: "int", nullable: false),
                    No = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Remark = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Scope = table.Column<int>(type: "int", nullable: false),
                    StartDate = table.Column<DateTime>(type: "datetime2", nullable: true),
                    State = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    TargetDate = table.Column<DateTime>(type: "datetime2", nullable: true),
                    TesteeAddress = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    TesteeDescription = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    // Deleting a checklist cascades to its ChecklistsAreas, ChecklistsMembers and
                    // Checkpoints rows. From Checkpoints it cascades further to Defects and
                    // CheckpointsFileEntries.
                    table.PrimaryKey("PK_Checklists", x => x.Id);
                    table.ForeignKey(
                        name: "FK_Checklists_Departments_DepartmentId",
                        column: x => x.DepartmentId,
                        principalTable: "Departments",
                        principalColumn: "Id");
                    table.ForeignKey(
                        name: "FK_Checklists_Locations_LocationId",
                        column: x => x.LocationId,
                        principalTable: "Locations",
                        principalColumn: "Id");
                    table.ForeignKey(
                        name: "FK_Checklists_PayingOffices_PayingOfficeId",
                        column: x => x.PayingOfficeId,
                        principalTable: "PayingOffices",
                        principalColumn: "Id");
                    table.ForeignKey(
                        name: "FK_Checklists_Persons_ResponsibleId",
                        column: x => x.ResponsibleId,
                        principalTable: "Persons",
                        principalColumn: "Id");
                });

            // Measures has eight nullable foreign keys, none of them cascading: two to
            // Effectiveness, four to Persons, and one each to Locations and PayingOffices. Making
            // more than one of the Persons links cascade would create multiple cascade paths from
            // Persons, which SQL Server refuses when creating the table. Impact, Probability, Risk
            // and Scope are nullable ints with no constraint relating them. State is NOT NULL
            // text.
            migrationBuilder.CreateTable(
                name: "Measures",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    CreatingEffectivenessId = table.Column<int>(type: "int", nullable: true),
                    EffectivenessId = table.Column<int>(type: "int", nullable: true),
                    ExecutorId = table.Column<int>(type: "int", nullable: true),
                    FinishedExecutorId = table.Column<int>(type: "int", nullable: true),
                    FinishedResponsibleId = table.Column<int>(type: "int", nullable: true),
                    LocationId = table.Column<int>(type: "int", nullable: true),
                    PayingOfficeId = table.Column<int>(type: "int", nullable: true),
                    ResponsibleId = table.Column<int>(type: "int", nullable: true),
                    FinishedDate = table.Column<DateTime>(type: "datetime2", nullable: true),
                    FinishedRemark = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Impact = table.Column<int>(type: "int", nullable: true),
                    Measurement = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    No = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Probability = table.Column<int>(type: "int", nullable: true),
                    Remark = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Risk = table.Column<int>(type: "int", nullable: true),
                    Scope = table.Column<int>(type: "int", nullable: true),
                    StartDate = table.Column<DateTime>(type: "datetime2", nullable: true),
                    State = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    TargetDate = table.Column<DateTime>(type: "datetime2", nullable: true),
                    TesteeAddress = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    TesteeDescription = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Measures", x => x.Id);
                    // CreatingEffectivenessId gets a filtered unique index further down, so at
                    // most one measure can name a given Effectiveness row through this column.
                    // Many measures may still share the same EffectivenessId.
                    table.ForeignKey(
                        name: "FK_Measures_Effectiveness_CreatingEffectivenessId",
                        column: x => x.CreatingEffectivenessId,
                        principalTable: "Effectiveness",
                        principalColumn: "Id");
                    table.ForeignKey(
                        name: "FK_Measures_Effectiveness_EffectivenessId",
                        column: x => x.EffectivenessId,
                        principalTable: "Effectiveness",
                        principalColumn: "Id");
                    table.ForeignKey(
                        name: "FK_Measures_Locations_LocationId",
                        column: x => x.LocationId,
                        principalTable: "Locations",
                        principalColumn: "Id");
                    table.ForeignKey(
                        name: "FK_Measures_PayingOffices_PayingOfficeId",
                        column: x => x.PayingOfficeId,
                        principalTable: "PayingOffices",
                        principalColumn: "Id");
                    // The four Persons links are separate columns with no rule between them. One
                    // person may be ExecutorId, FinishedExecutorId, FinishedResponsibleId and
                    // ResponsibleId of the same measure at once.
                    table.ForeignKey(
                        name: "FK_Measures_Persons_ExecutorId",
                        column: x => x.ExecutorId,
                        principalTable: "Persons",
                        principalColumn: "Id");
                    table.ForeignKey(
                        name: "FK_Measures_Persons_FinishedExecutorId",
                        column: x => x.FinishedExecutorId,
                        principalTable: "Persons",
                        principalColumn: "Id");
                    table.ForeignKey(
                        name: "FK_Measures_Persons_FinishedResponsibleId",
                        column: x => x.FinishedResponsibleId,
                        principalTable: "Persons",
                        principalColumn: "Id");
                    table.ForeignKey(
                        name: "FK_Measures_Persons_ResponsibleId",
                        column: x => x.ResponsibleId,
                        principalTable: "Persons",
                        principalColumn: "Id");
                });

            // PayingOfficesAreas follows the CompaniesAreas pattern for paying offices: composite
            // key, its own AreaDescription and AreaSort columns, and cascade from both sides.
            migrationBuilder.CreateTable(
                name: "PayingOfficesAreas",
                columns: table => new
                {
                    PayingOfficeId = table.Column<int>(type: "int", nullable: false),
                    AreaId = table.Column<int>(type: "int", nullable: false),
                    AreaDescription = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    AreaSort = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_PayingOfficesAreas", x => new { x.PayingOfficeId, x.AreaId });
                    table.ForeignKey(
                        name: "FK_PayingOfficesAreas_Areas_AreaId",
                        column: x => x.AreaId,
                        principalTable: "Areas",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_PayingOfficesAreas_PayingOffices_PayingOfficeId",
                        column: x => x.PayingOfficeId,
                        principalTable: "PayingOffices",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // PayingOfficesProperties records, per office and catalog entry, a NOT NULL Selected
            // flag and an optional Remark, and the key allows one row per pair. Deleting a catalog
            // entry removes its rows for every office, and deleting an office removes all of its
            // rows. Catalog entries do not cascade from Areas, so an area cannot be removed while
            // catalog entries still point at it.
            migrationBuilder.CreateTable(
                name: "PayingOfficesProperties",
                columns: table => new
                {
                    PayingOfficeId = table.Column<int>(type: "int", nullable: false),
                    PropertyId = table.Column<int>(type: "int", nullable: false),
                    Remark = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Selected = table.Column<bool>(type: "bit", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_PayingOfficesProperties", x => new { x.PayingOfficeId, x.PropertyId });
                    table.ForeignKey(
                        name: "FK_PayingOfficesProperties_PayingOfficePropertyCatalog_PropertyId",
                        column: x => x.PropertyId,
                        principalTable: "PayingOfficePropertyCatalog",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_PayingOfficesProperties_PayingOffices_PayingOfficeId",
                        column: x => x.PayingOfficeId,
                        principalTable: "PayingOffices",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // ChecklistsAreas stores four NOT NULL Cnt values per checklist and area, beside the
            // similarly named columns on Checklists itself. The schema neither sums them nor
            // checks them against each other. There is one row per pair, and deleting the
            // checklist or the area removes it.
            migrationBuilder.CreateTable(
                name: "ChecklistsAreas",
                columns: table => new
                {
                    ChecklistId = table.Column<int>(type: "int", nullable: false),
                    AreaId = table.Column<int>(type: "int", nullable: false),
                    CntAll = table.Column<int>(type: "int", nullable: false),
                    CntFail = table.Column<int>(type: "int", nullable: false),
                    CntOk = table.Column<int>(type: "int", nullable: false),
                    CntOmit = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ChecklistsAreas", x => new { x.ChecklistId, x.AreaId });
                    table.ForeignKey(
                        name: "FK_ChecklistsAreas_Areas_AreaId",
                        column: x => x.AreaId,
                        principalTable: "Areas",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_ChecklistsAreas_Checklists_ChecklistId",
                        column: x => x.ChecklistId,
                        principalTable: "Checklists",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // ChecklistsMembers puts a person on a checklist once, with an optional MemberRoleId.
            // Because the key is ChecklistId and PersonId, the same person cannot appear twice
            // with two different roles. Checklist and person deletions cascade here, but the
            // MemberRoles link does not, so a member role still used by any row cannot be deleted.
            migrationBuilder.CreateTable(
                name: "ChecklistsMembers",
                columns: table => new
                {
                    ChecklistId = table.Column<int>(type: "int", nullable: false),
                    PersonId = table.Column<int>(type: "int", nullable: false),
                    MemberRoleId = table.Column<int>(type: "int", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ChecklistsMembers", x => new { x.ChecklistId, x.PersonId });
                    table.ForeignKey(
                        name: "FK_ChecklistsMembers_Checklists_ChecklistId",
                        column: x => x.ChecklistId,
                        principalTable: "Checklists",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_ChecklistsMembers_MemberRoles_MemberRoleId",
                        column: x => x.MemberRoleId,
                        principalTable: "MemberRoles",
                        principalColumn: "Id");
                    table.ForeignKey(
                        name: "FK_ChecklistsMembers_Persons_PersonId",
                        column: x => x.PersonId,
                        principalTable: "Persons",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Checkpoints ties one question to one checklist and one area; all three links are NOT
            // NULL and cascade. It repeats the text columns of Questions as its own columns and
            // adds Response, Notes and LastEdit. Because they are separate columns, later edits to
            // a Questions row leave existing checkpoints unchanged at the database level. It must
            // follow Areas, Checklists and Questions, and Defects and CheckpointsFileEntries
            // depend on it.
            migrationBuilder.CreateTable(
                name: "Checkpoints",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    AreaId = table.Column<int>(type: "int", nullable: false),
                    ChecklistId = table.Column<int>(type: "int", nullable: false),
                    QuestionId = table.Column<int>(type: "int", nullable: false),
                    SubAreaId = table.Column<int>(type: "int", nullable: true),
                    Action = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Description = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Hazard = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Hint = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    LastEdit = table.Column<DateTime>(type: "datetime2", nullable: true),
                    Legal = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Legal2 = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Mainarea = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    No = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Notes = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Omissible = table.Column<bool>(type: "bit", nullable: false),
                    Response = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Text = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Checkpoints", x => x.Id);
                    table.ForeignKey(
                        name: "FK_Checkpoints_Areas_AreaId",
                        column: x => x.AreaId,
                        principalTable: "Areas",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // SubAreaId points at Areas a second time, nullable and without cascade, so
                    // only the AreaId link cascades. Deleting an area is refused when it would
                    // leave a checkpoint whose SubAreaId still names that area.
                    table.ForeignKey(
                        name: "FK_Checkpoints_Areas_SubAreaId",
                        column: x => x.SubAreaId,
                        principalTable: "Areas",
                        principalColumn: "Id");
                    table.ForeignKey(
                        name: "FK_Checkpoints_Checklists_ChecklistId",
                        column: x => x.ChecklistId,
                        principalTable: "Checklists",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // Deleting a question removes all of its checkpoints in every checklist, and
                    // through them their defects and file links.
                    table.ForeignKey(
                        name: "FK_Checkpoints_Questions_QuestionId",
                        column: x => x.QuestionId,
                        principalTable: "Questions",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // CheckpointsFileEntries attaches file entries to checkpoints, one row per pair, so
            // one file entry can be shared by several checkpoints. Removing a checkpoint removes
            // only its link rows, never the file entries.
            migrationBuilder.CreateTable(
                name: "CheckpointsFileEntries",
                columns: table => new
                {
                    CheckpointId = table.Column<int>(type: "int", nullable: false),
                    FileEntryId = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_CheckpointsFileEntries", x => new { x.CheckpointId, x.FileEntryId });
                    table.ForeignKey(
                        name: "FK_CheckpointsFileEntries_Checkpoints_CheckpointId",
                        column: x => x.CheckpointId,
                        principalTable: "Checkpoints",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_CheckpointsFileEntries_FileEntries_FileEntryId",
                        column: x => x.FileEntryId,
                        principalTable: "FileEntries",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Defects comes last because it references Checkpoints and Measures, which themselves
            // depend on most other tables. CheckpointId is its only NOT NULL and cascading link,
            // so a defect disappears with its checkpoint, and through that chain with the
            // checkpoint's checklist, area or question. The Department, Location, Measure and
            // PayingOffice links are nullable and do not cascade. Scope and State must always be
            // set.
            migrationBuilder.CreateTable(
                name: "Defects",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    CheckpointId = table.Column<int>(type: "int", nullable: false),
                    DepartmentId = table.Column<int>(type: "int", nullable: true),
                    LocationId = table.Column<int>(type: "int", nullable: true),
                    MeasureId = table.Column<int>(type: "int", nullable: true),
                    PayingOfficeId = table.Column<int>(type: "int", nullable: true),
                    No = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Scope = table.Column<int>(type: "int", nullable: false),
                    State = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    TesteeAddress = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    TesteeDescription = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Defects", x => x.Id);
                    table.ForeignKey(
                        name: "FK_Defects_Checkpoints_CheckpointId",
                        column: x => x.CheckpointId,
                        principalTable: "Checkpoints",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_Defects_Departments_DepartmentId",
                        column: x => x.DepartmentId,
                        principalTable: "Departments",
                        principalColumn: "Id");
                    table.ForeignKey(
                        name: "FK_Defects_Locations_LocationId",
                        column: x => x.LocationId,
                        principalTable: "Locations",
                        principalColumn: "Id");
                    // This link uses no action, so a measure named by any defect cannot be deleted
                    // until those defects' MeasureId is cleared or changed.
                    table.ForeignKey(
                        name: "FK_Defects_Measures_MeasureId",
                        column: x => x.MeasureId,
                        principalTable: "Measures",
                        principalColumn: "Id");
                    table.ForeignKey(
                        name: "FK_Defects_PayingOffices_PayingOfficeId",
                        column: x => x.PayingOfficeId,
                        principalTable: "PayingOffices",
                        principalColumn: "Id");
                });

            // Indexes are added after all tables exist. Each index named IX_ covers a single
            // foreign-key column that is not the leading column of its table's primary key. It
            // serves joins from the principal side, and the lookup SQL Server runs to find
            // dependent rows when a principal row is deleted or its key changes. Apart from
            // IX_Measures_CreatingEffectivenessId, none of them is unique.
            migrationBuilder.CreateIndex(
                name: "IX_AreasQuestions_QuestionId",
                table: "AreasQuestions",
                column: "QuestionId");

            migrationBuilder.CreateIndex(
                name: "IX_AspNetRoleClaims_RoleId",
                table: "AspNetRoleClaims",
                column: "RoleId");

            // RoleNameIndex is unique but filtered to non-null values. A plain unique index in SQL
            // Server allows only one null, so without the filter a second role with a null
            // NormalizedName would be rejected. With it, any number of nulls are allowed, while
            // two roles with the same normalized text cannot coexist.
            migrationBuilder.CreateIndex(
                name: "RoleNameIndex",
                table: "AspNetRoles",
                column: "NormalizedName",
                unique: true,
                filter: "[NormalizedName] IS NOT NULL");

            migrationBuilder.CreateIndex(
                name: "IX_AspNetUserClaims_UserId",
                table: "AspNetUserClaims",
                column: "UserId");

            migrationBuilder.CreateIndex(
                name: "IX_AspNetUserLogins_UserId",
                table: "AspNetUserLogins",
                column: "UserId");

            migrationBuilder.CreateIndex(
                name: "IX_AspNetUserRoles_RoleId",
                table: "AspNetUserRoles",
                column: "RoleId");

            // EmailIndex is not unique, so the database itself allows several users with the same
            // NormalizedEmail; the index only speeds lookups by that column.
            migrationBuilder.CreateIndex(
                name: "EmailIndex",
                table: "AspNetUsers",
                column: "NormalizedEmail");

            migrationBuilder.CreateIndex(
                name: "IX_AspNetUsers_DepartmentId",
                table: "AspNetUsers",
                column: "DepartmentId");

            // UserNameIndex follows the same filtered unique rule as RoleNameIndex: at most one
            // user per non-null NormalizedUserName, and any number of users with null.
            migrationBuilder.CreateIndex(
                name: "UserNameIndex",
                table: "AspNetUsers",
                column: "NormalizedUserName",
                unique: true,
                filter: "[NormalizedUserName] IS NOT NULL");

            // This index lets SQL Server find a category's children, both for queries and for the
            // no-action check that refuses deleting a parent that still has children.
            migrationBuilder.CreateIndex(
                name: "IX_Categories_ParentCategoryId",
                table: "Categories",
                column: "ParentCategoryId");

            migrationBuilder.CreateIndex(
                name: "IX_CategoriesQuestions_QuestionId",
                table: "CategoriesQuestions",
                column: "QuestionId");

            migrationBuilder.CreateIndex(
                name: "IX_Checklists_DepartmentId",
                table: "Checklists",
                column: "DepartmentId");

            migrationBuilder.CreateIndex(
                name: "IX_Checklists_LocationId",
                table: "Checklists",
                column: "LocationId");

            migrationBuilder.CreateIndex(
                name: "IX_Checklists_PayingOfficeId",
                table: "Checklists",
                column: "PayingOfficeId");

            migrationBuilder.CreateIndex(
                name: "IX_Checklists_ResponsibleId",
                table: "Checklists",
                column: "ResponsibleId");

            migrationBuilder.CreateIndex(
                name: "IX_ChecklistsAreas_AreaId",
                table: "ChecklistsAreas",
                column: "AreaId");

            migrationBuilder.CreateIndex(
                name: "IX_ChecklistsMembers_MemberRoleId",
                table: "ChecklistsMembers",
                column: "MemberRoleId");

            migrationBuilder.CreateIndex(
                name: "IX_ChecklistsMembers_PersonId",
                table: "ChecklistsMembers",
                column: "PersonId");

            migrationBuilder.CreateIndex(
                name: "IX_Checkpoints_AreaId",
                table: "Checkpoints",
                column: "AreaId");

            migrationBuilder.CreateIndex(
                name: "IX_Checkpoints_ChecklistId",
                table: "Checkpoints",
                column: "ChecklistId");

            migrationBuilder.CreateIndex(
                name: "IX_Checkpoints_QuestionId",
                table: "Checkpoints",
                column: "QuestionId");

            migrationBuilder.CreateIndex(
                name: "IX_Checkpoints_SubAreaId",
                table: "Checkpoints",
                column: "SubAreaId");

            migrationBuilder.CreateIndex(
                name: "IX_CheckpointsFileEntries_FileEntryId",
                table: "CheckpointsFileEntries",
                column: "FileEntryId");

            migrationBuilder.CreateIndex(
                name: "IX_CompaniesAreas_AreaId",
                table: "CompaniesAreas",
                column: "AreaId");

            migrationBuilder.CreateIndex(
                name: "IX_CompaniesCategories_CategoryId",
                table: "CompaniesCategories",
                column: "CategoryId");

            migrationBuilder.CreateIndex(
                name: "IX_Company_DepartmentId",
                table: "Company",
                column: "DepartmentId");

            migrationBuilder.CreateIndex(
                name: "IX_Company_ResponsibleId",
                table: "Company",
                column: "ResponsibleId");

            // When a checkpoint is deleted, the cascade into Defects finds the matching rows
            // through this index instead of scanning the whole table.
            migrationBuilder.CreateIndex(
                name: "IX_Defects_CheckpointId",
                table: "Defects",
                column: "CheckpointId");

            migrationBuilder.CreateIndex(
                name: "IX_Defects_DepartmentId",
                table: "Defects",
                column: "DepartmentId");

            migrationBuilder.CreateIndex(
                name: "IX_Defects_LocationId",
                table: "Defects",
                column: "LocationId");

            migrationBuilder.CreateIndex(
                name: "IX_Defects_MeasureId",
                table: "Defects",
                column: "MeasureId");

            migrationBuilder.CreateIndex(
                name: "IX_Defects_PayingOfficeId",
                table: "Defects",
                column: "PayingOfficeId");

            migrationBuilder.CreateIndex(
                name: "IX_Effectiveness_ResponsibleId",
                table: "Effectiveness",
                column: "ResponsibleId");

            migrationBuilder.CreateIndex(
                name: "IX_Glossary_CategoryId",
                table: "Glossary",
                column: "CategoryId");

            migrationBuilder.CreateIndex(
                name: "IX_Glossary_PayingOfficePropertyId",
                table: "Glossary",
                column: "PayingOfficePropertyId");

            migrationBuilder.CreateIndex(
                name: "IX_Glossary_QuestionId",
                table: "Glossary",
                column: "QuestionId");

            migrationBuilder.CreateIndex(
                name: "IX_Locations_DepartmentId",
                table: "Locations",
                column: "DepartmentId");

            migrationBuilder.CreateIndex(
                name: "IX_Locations_ResponsibleId",
                table: "Locations",
                column: "ResponsibleId");

            migrationBuilder.CreateIndex(
                name: "IX_LocationsAreas_AreaId",
                table: "LocationsAreas",
                column: "AreaId");

            migrationBuilder.CreateIndex(
                name: "IX_LocationsCategories_CategoryId",
                table: "LocationsCategories",
                column: "CategoryId");

            // This is the only unique IX_ index. Because it is filtered to non-null values, any
            // number of measures can leave CreatingEffectivenessId empty. Each Effectiveness row,
            // however, can be named by at most one measure through this column, which makes that
            // link one-to-one; a second measure pointing at the same Effectiveness Id is rejected.
            migrationBuilder.CreateIndex(
                name: "IX_Measures_CreatingEffectivenessId",
                table: "Measures",
                column: "CreatingEffectivenessId",
                unique: true,
                filter: "[CreatingEffectivenessId] IS NOT NULL");

            // EffectivenessId, by contrast, is indexed without uniqueness, so many measures may
            // share one Effectiveness row.
            migrationBuilder.CreateIndex(
                name: "IX_Measures_EffectivenessId",
                table: "Measures",
                column: "EffectivenessId");

            migrationBuilder.CreateIndex(
                name: "IX_Measures_ExecutorId",
                table: "Measures",
                column: "ExecutorId");

            migrationBuilder.CreateIndex(
                name: "IX_Measures_FinishedExecutorId",
                table: "Measures",
                column: "FinishedExecutorId");

            migrationBuilder.CreateIndex(
                name: "IX_Measures_FinishedResponsibleId",
                table: "Measures",
                column: "FinishedResponsibleId");

            migrationBuilder.CreateIndex(
                name: "IX_Measures_LocationId",
                table: "Measures",
                column: "LocationId");

            migrationBuilder.CreateIndex(
                name: "IX_Measures_PayingOfficeId",
                table: "Measures",
                column: "PayingOfficeId");

            migrationBuilder.CreateIndex(
                name: "IX_Measures_ResponsibleId",
                table: "Measures",
                column: "ResponsibleId");

            migrationBuilder.CreateIndex(
                name: "IX_PayingOfficePropertyCatalog_AreaId",
                table: "PayingOfficePropertyCatalog",
                column: "AreaId");

            migrationBuilder.CreateIndex(
                name: "IX_PayingOffices_DepartmentId",
                table: "PayingOffices",
                column: "DepartmentId");

            migrationBuilder.CreateIndex(
                name: "IX_PayingOffices_LocationId",
                table: "PayingOffices",
                column: "LocationId");

            migrationBuilder.CreateIndex(
                name: "IX_PayingOffices_ResponsibleId",
                table: "PayingOffices",
                column: "ResponsibleId");

            migrationBuilder.CreateIndex(
                name: "IX_PayingOfficesAreas_AreaId",
                table: "PayingOfficesAreas",
                column: "AreaId");

            migrationBuilder.CreateIndex(
                name: "IX_PayingOfficesProperties_PropertyId",
                table: "PayingOfficesProperties",
                column: "PropertyId");

            migrationBuilder.CreateIndex(
                name: "IX_Persons_DepartmentId",
                table: "Persons",
                column: "DepartmentId");

            // nvarchar(max) columns such as Persons.Email cannot be index key columns in SQL
            // Server, so none of the text columns outside the Identity tables is indexed here.
            migrationBuilder.CreateIndex(
                name: "IX_Persons_PrimaryRoleId",
                table: "Persons",
                column: "PrimaryRoleId");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down drops tables so that no table is removed while a remaining table still has a
            // foreign key to it. The first group holds link tables and other tables nothing points
            // at. Indexes and constraints disappear with their tables, so no DropIndex or
            // DropForeignKey call is needed. Moving a DropTable ahead of a table that still
            // references it makes SQL Server refuse the drop.
            migrationBuilder.DropTable(
                name: "AreasQuestions");

            migrationBuilder.DropTable(
                name: "AspNetRoleClaims");

            migrationBuilder.DropTable(
                name: "AspNetUserClaims");

            migrationBuilder.DropTable(
                name: "AspNetUserLogins");

            migrationBuilder.DropTable(
                name: "AspNetUserRoles");

            migrationBuilder.DropTable(
                name: "AspNetUserTokens");

            migrationBuilder.DropTable(
                name: "CategoriesQuestions");

            migrationBuilder.DropTable(
                name: "ChecklistsAreas");

            migrationBuilder.DropTable(
                name: "ChecklistsMembers");

            migrationBuilder.DropTable(
                name: "CheckpointsFileEntries");

            migrationBuilder.DropTable(
                name: "CompaniesAreas");

            migrationBuilder.DropTable(
                name: "CompaniesCategories");

            // Nothing references Defects, so it belongs in the first group. It must go before
            // Checkpoints and Measures, which it points at.
            migrationBuilder.DropTable(
                name: "Defects");

            // Glossary is dropped here so that Categories, PayingOfficePropertyCatalog and
            // Questions no longer have rows pointing at them when their turn comes.
            migrationBuilder.DropTable(
                name: "Glossary");

            migrationBuilder.DropTable(
                name: "LocationsAreas");

            migrationBuilder.DropTable(
                name: "LocationsCategories");

            migrationBuilder.DropTable(
                name: "PayingOfficesAreas");

            migrationBuilder.DropTable(
                name: "PayingOfficesProperties");

            // The Identity principal tables can go once their claims, logins, role links and
            // tokens have been dropped above.
            migrationBuilder.DropTable(
                name: "AspNetRoles");

            migrationBuilder.DropTable(
                name: "AspNetUsers");

            // FileEntries is free to go because CheckpointsFileEntries, its only dependent, is
            // already gone.
            migrationBuilder.DropTable(
                name: "FileEntries");

            migrationBuilder.DropTable(
                name: "Company");

            // Checkpoints can go only after Defects and CheckpointsFileEntries, and must precede
            // Checklists, Questions and Areas, all of which it references.
            migrationBuilder.DropTable(
                name: "Checkpoints");

            // Measures follows Defects and precedes Effectiveness, PayingOffices, Locations and
            // Persons, which its foreign keys point at.
            migrationBuilder.DropTable(
                name: "Measures");

            // Categories follows its three link tables and Glossary. Its self-reference does not
            // block dropping the table itself.
            migrationBuilder.DropTable(
                name: "Categories");

            migrationBuilder.DropTable(
                name: "PayingOfficePropertyCatalog");

            // Checklists follows Checkpoints, ChecklistsAreas and ChecklistsMembers, and must
            // precede PayingOffices, Locations and Persons.
            migrationBuilder.DropTable(
                name: "Checklists");

            migrationBuilder.DropTable(
                name: "Questions");

            // Effectiveness can go only after Measures, whose two Effectiveness links would
            // otherwise block the drop.
            migrationBuilder.DropTable(
                name: "Effectiveness");

            // Areas follows every table that references it: the catalog, Checkpoints and the five
            // area link tables.
            migrationBuilder.DropTable(
                name: "Areas");

            // PayingOffices follows Checklists, Measures, Defects and its two link tables, and
            // must precede Locations, which it references.
            migrationBuilder.DropTable(
                name: "PayingOffices");

            migrationBuilder.DropTable(
                name: "Locations");

            // Persons can go only now, after Company, Effectiveness, Locations, PayingOffices,
            // Checklists, ChecklistsMembers and Measures.
            migrationBuilder.DropTable(
                name: "Persons");

            // Departments and MemberRoles come last because Persons, AspNetUsers and the other
            // dropped tables referenced them.
            migrationBuilder.DropTable(
                name: "Departments");

            migrationBuilder.DropTable(
                name: "MemberRoles");

            // The sequences are dropped after all tables, and since none depends on a table their
            // relative order does not matter. Dropping them resets numbering: reapplying Up starts
            // each one at 1000 again.
            migrationBuilder.DropSequence(
                name: "seqChecklists");

            migrationBuilder.DropSequence(
                name: "seqDefects");

            migrationBuilder.DropSequence(
                name: "seqEffectiveness");

            migrationBuilder.DropSequence(
                name: "seqMeasures");
        }
    }
}
