/*
 * Moves a SQL Server database one Entity Framework Core migration step forward and back again. Up
 * removes the Checkpoints-to-Questions foreign key and its index and drops the CategoriesQuestions
 * table. It then adds nullable or defaulted columns to ten tables and creates four file-entry link
 * tables plus Subdivisions. Finally it indexes and links the new key columns. Down undoes the same
 * steps in reverse order, so that no constraint still points at a table or column it removes.
 * BuildTargetModel describes the full model the database matches after Up and changes no schema
 * itself.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using JALREVIO.Server.Data;

#nullable disable

namespace JALREVIO.Server.Migrations
{
    /// <summary>
    /// The DbContext attribute binds this step to ApplicationDbContext. The Migration attribute
    /// gives the identifier EF Core writes to its migrations history table once Up has run.
    /// Migrations are applied in the order of these identifiers, so changing the string moves this
    /// step in the sequence. It also makes a database that already ran the step treat it as pending
    /// again.
    /// </summary>
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20260311171336_DataMigration_DV01.02")]
    public class DataMigration_DV0102 : Migration {
        /// <summary>
        /// Brings the schema from the V1.0 model to the DV01.02 model below: the new tables
        /// (Subdivisions and the file-entry links), the new columns, the nullable
        /// Checkpoints.QuestionId without foreign key, and CategoriesQuestions dropped. The data of
        /// older rows is updated later by the DataMigration_DV01.03 scripts.
        /// </summary>
        protected override void Up (MigrationBuilder migrationBuilder) {
            // The target model keeps Checkpoints.QuestionId only as a plain nullable int, with no
            // relationship and no index, so the constraint and its index are both removed here.
            // Once the constraint is gone, the database no longer checks that a checkpoint's
            // QuestionId matches a Questions row. Deleting a question also stops cascading to its
            // checkpoints, which the constraint recreated at the end of Down would do again.
            migrationBuilder.DropForeignKey(
                name: "FK_Checkpoints_Questions_QuestionId",
                table: "Checkpoints");

            // Drops CategoriesQuestions together with every row in it; the target model has no
            // entity for this table. Down recreates the table with its keys and constraints but
            // leaves it empty. Any category-to-question pairs held before Up therefore cannot be
            // recovered by rolling back.
            migrationBuilder.DropTable(
                name: "CategoriesQuestions");

            // This index served the column whose constraint was just removed. BuildTargetModel
            // indexes Checkpoints only on AreaId, ChecklistId and SubAreaId, so keeping it would
            // leave the database out of step with the model.
            migrationBuilder.DropIndex(
                name: "IX_Checkpoints_QuestionId",
                table: "Checkpoints");

            // A non-nullable column added to a table that already has rows needs a value for those
            // rows. Here every existing question gets false, and the default constraint stays on
            // the column for later inserts that leave it out. Without the default, SQL Server
            // could not add a NOT NULL column to a non-empty Questions table.
            migrationBuilder.AddColumn<bool>(
                name: "MentalHealthRelated",
                table: "Questions",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // A nullable int with no foreign key, either here or in BuildTargetModel. The database
            // therefore stores whatever number the application writes and never checks it against
            // Checklists. Every paying office that exists before Up starts with null.
            migrationBuilder.AddColumn<int>(
                name: "LastChecklistId",
                table: "PayingOffices",
                type: "int",
                nullable: true);

            // The Version columns added by Up, on PayingOffices, Locations, Company and
            // Checklists, are all nullable nvarchar(max), so rows that predate Up hold null until
            // something writes them. Areas, Categories, PayingOfficePropertyCatalog and Questions
            // already carry a Version column in the target model, and Up leaves those untouched.
            migrationBuilder.AddColumn<string>(
                name: "Version",
                table: "PayingOffices",
                type: "nvarchar(max)",
                nullable: true);

            // Plain text on the measure, with no link to the Subdivisions table created below. The
            // only database-checked subdivision reference is Checklists.SubdivisionId, so editing
            // a Subdivisions description does not change this column.
            migrationBuilder.AddColumn<string>(
                name: "SubdivisionDescription",
                table: "Measures",
                type: "nvarchar(max)",
                nullable: true);

            // Locations gains four nullable columns in this and the next three steps, and every
            // existing location holds null in each of them. LastChecklistId and
            // PayingOfficeLastChecklistId are plain ints with no relationship anywhere in the
            // target model. PayingOfficeLastCheck uses datetime2, like the LastCheck column the
            // model already has for Locations.
            migrationBuilder.AddColumn<int>(
                name: "LastChecklistId",
                table: "Locations",
                type: "int",
                nullable: true);

            migrationBuilder.AddColumn<DateTime>(
                name: "PayingOfficeLastCheck",
                table: "Locations",
                type: "datetime2",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "PayingOfficeLastChecklistId",
                table: "Locations",
                type: "int",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "Version",
                table: "Locations",
                type: "nvarchar(max)",
                nullable: true);

            // Nullable, so every existing glossary entry starts with no checkpoint. That is what
            // lets FK_Glossary_Checkpoints_CheckpointId, added at the end of Up, be created
            // without a row failing the check. In the target model it joins CategoryId,
            // PayingOfficePropertyId and QuestionId as a fourth optional link on the same row.
            migrationBuilder.AddColumn<int>(
                name: "CheckpointId",
                table: "Glossary",
                type: "int",
                nullable: true);

            // Every existing file entry starts at 0, and the default constraint stays for later
            // inserts that leave the column out. A count such as 3 can only come from application
            // writes; nothing in this step increments it.
            migrationBuilder.AddColumn<int>(
                name: "UsageCounter",
                table: "FileEntries",
                type: "int",
                nullable: false,
                defaultValue: 0);

            // These two storage-location strings and the existing StorageLocation are all nullable
            // nvarchar(max). An entry from before Up has its original location and null in both
            // variant columns.
            migrationBuilder.AddColumn<string>(
                name: "Variant1StorageLocation",
                table: "FileEntries",
                type: "nvarchar(max)",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "Variant2StorageLocation",
                table: "FileEntries",
                type: "nvarchar(max)",
                nullable: true);

            // Non-nullable, so every existing Effectiveness row gets false here, as
            // MentalHealthRelated does on Questions.
            migrationBuilder.AddColumn<bool>(
                name: "HasBoardMotion",
                table: "Effectiveness",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Nullable, unlike Checklists.Scope and Defects.Scope, which the model holds as
            // non-nullable ints. An Effectiveness row can therefore carry no scope at all, which
            // is also what every row present before Up ends up with. The three text columns that
            // follow are likewise null for existing rows.
            migrationBuilder.AddColumn<int>(
                name: "MeasuresScope",
                table: "Effectiveness",
                type: "int",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "MeasuresSubdivisionDescription",
                table: "Effectiveness",
                type: "nvarchar(max)",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "MeasuresTesteeAddress",
                table: "Effectiveness",
                type: "nvarchar(max)",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "MeasuresTesteeDescription",
                table: "Effectiveness",
                type: "nvarchar(max)",
                nullable: true);

            // Company gets the same nullable LastChecklistId and Version pair as PayingOffices.
            // Neither column has a relationship in the target model.
            migrationBuilder.AddColumn<int>(
                name: "LastChecklistId",
                table: "Company",
                type: "int",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "Version",
                table: "Company",
                type: "nvarchar(max)",
                nullable: true);

            // Relaxes Checkpoints.QuestionId from NOT NULL to NULL. Existing values are kept, so
            // each checkpoint still carries its former question number, and checkpoints saved
            // afterwards may have none. oldClrType and oldType record the column's earlier shape
            // for EF Core. Down restores it with nullable: false and oldNullable: true.
            migrationBuilder.AlterColumn<int>(
                name: "QuestionId",
                table: "Checkpoints",
                type: "int",
                nullable: true,
                oldClrType: typeof(int),
                oldType: "int");

            // FinishedDate uses datetime2 like StartDate and TargetDate on the same table. It is
            // null for every checklist that exists before Up.
            migrationBuilder.AddColumn<DateTime>(
                name: "FinishedDate",
                table: "Checklists",
                type: "datetime2",
                nullable: true);

            // Nullable, so every existing checklist starts without a subdivision. This is what
            // allows FK_Checklists_Subdivisions_SubdivisionId to be created at the end of Up
            // against a Subdivisions table that is still empty then.
            migrationBuilder.AddColumn<int>(
                name: "SubdivisionId",
                table: "Checklists",
                type: "int",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "Version",
                table: "Checklists",
                type: "nvarchar(max)",
                nullable: true);

            // Categories.AreaId is also nullable and null for all existing rows. That lets
            // FK_Categories_Areas_AreaId be added below without checking any current value against
            // Areas.
            migrationBuilder.AddColumn<int>(
                name: "AreaId",
                table: "Categories",
                type: "int",
                nullable: true);

            // Link table between defects and file entries. The composite key (DefectId,
            // FileEntryId) allows each pair only once: linking file entry 7 to defect 12 a second
            // time is rejected, while the same file entry may hang on many defects. Both
            // constraints cascade, so deleting either the defect or the file entry removes the
            // link row but never the other side.
            migrationBuilder.CreateTable(
                name: "DefectsFileEntries",
                columns: table => new
                {
                    DefectId = table.Column<int>(type: "int", nullable: false),
                    FileEntryId = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_DefectsFileEntries", x => new { x.DefectId, x.FileEntryId });
                    table.ForeignKey(
                        name: "FK_DefectsFileEntries_Defects_DefectId",
                        column: x => x.DefectId,
                        principalTable: "Defects",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_DefectsFileEntries_FileEntries_FileEntryId",
                        column: x => x.FileEntryId,
                        principalTable: "FileEntries",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Keyed on (EffectivenessId, FileEntryId), with both sides cascading as in
            // DefectsFileEntries. DefectId and MeasureId are nullable columns with no constraint
            // and no index, here or in the target model. The database therefore keeps whatever
            // numbers are written there without checking them against Defects or Measures.
            migrationBuilder.CreateTable(
                name: "EffectivenessFileEntries",
                columns: table => new
                {
                    EffectivenessId = table.Column<int>(type: "int", nullable: false),
                    FileEntryId = table.Column<int>(type: "int", nullable: false),
                    DefectId = table.Column<int>(type: "int", nullable: true),
                    MeasureId = table.Column<int>(type: "int", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_EffectivenessFileEntries", x => new { x.EffectivenessId, x.FileEntryId });
                    table.ForeignKey(
                        name: "FK_EffectivenessFileEntries_Effectiveness_EffectivenessId",
                        column: x => x.EffectivenessId,
                        principalTable: "Effectiveness",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_EffectivenessFileEntries_FileEntries_FileEntryId",
                        column: x => x.FileEntryId,
                        principalTable: "FileEntries",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Links locations to file entries with a composite key and a cascade from both sides.
            // Deleting location 4 removes all of its link rows, and the file entries themselves
            // stay.
            migrationBuilder.CreateTable(
                name: "LocationsFileEntries",
                columns: table => new
                {
                    LocationId = table.Column<int>(type: "int", nullable: false),
                    FileEntryId = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_LocationsFileEntries", x => new { x.LocationId, x.FileEntryId });
                    table.ForeignKey(
                        name: "FK_LocationsFileEntries_FileEntries_FileEntryId",
                        column: x => x.FileEntryId,
                        principalTable: "FileEntries",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_LocationsFileEntries_Locations_LocationId",
                        column: x => x.LocationId,
                        principalTable: "Locations",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Keyed on (MeasureId, FileEntryId), so a file entry appears at most once per measure.
            // Each link row may also name a defect, and unlike the extra columns in
            // EffectivenessFileEntries this one is checked against Defects.
            migrationBuilder.CreateTable(
                name: "MeasuresFileEntries",
                columns: table => new
                {
                    MeasureId = table.Column<int>(type: "int", nullable: false),
                    FileEntryId = table.Column<int>(type: "int", nullable: false),
                    DefectId = table.Column<int>(type: "int", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_MeasuresFileEntries", x => new { x.MeasureId, x.FileEntryId });
                    // No onDelete is given, so the builder's default NoAction applies. SQL Server
                    // refuses to delete a Defect while any MeasuresFileEntries row still names it.
                    // The target model leaves this optional relationship at EF Core's default
                    // behavior, under which the context nulls DefectId only on link rows it is
                    // tracking when the defect is deleted.
                    table.ForeignKey(
                        name: "FK_MeasuresFileEntries_Defects_DefectId",
                        column: x => x.DefectId,
                        principalTable: "Defects",
                        principalColumn: "Id");
                    table.ForeignKey(
                        name: "FK_MeasuresFileEntries_FileEntries_FileEntryId",
                        column: x => x.FileEntryId,
                        principalTable: "FileEntries",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_MeasuresFileEntries_Measures_MeasureId",
                        column: x => x.MeasureId,
                        principalTable: "Measures",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Identity seeded at 1 with step 1, so the first inserted subdivision gets Id 1 and
            // the next gets Id 2. Description is the only other column, and it is nullable.
            migrationBuilder.CreateTable(
                name: "Subdivisions",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    Description = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Subdivisions", x => x.Id);
                });

            // One index per newly added foreign-key column. The link tables get only an index on
            // FileEntryId (plus DefectId in MeasuresFileEntries), because each composite primary
            // key's own index already leads with the other column. For example, lookups by
            // DefectId in DefectsFileEntries use PK_DefectsFileEntries, while lookups by
            // FileEntryId use IX_DefectsFileEntries_FileEntryId.
            migrationBuilder.CreateIndex(
                name: "IX_Glossary_CheckpointId",
                table: "Glossary",
                column: "CheckpointId");

            migrationBuilder.CreateIndex(
                name: "IX_Checklists_SubdivisionId",
                table: "Checklists",
                column: "SubdivisionId");

            migrationBuilder.CreateIndex(
                name: "IX_Categories_AreaId",
                table: "Categories",
                column: "AreaId");

            migrationBuilder.CreateIndex(
                name: "IX_DefectsFileEntries_FileEntryId",
                table: "DefectsFileEntries",
                column: "FileEntryId");

            migrationBuilder.CreateIndex(
                name: "IX_EffectivenessFileEntries_FileEntryId",
                table: "EffectivenessFileEntries",
                column: "FileEntryId");

            migrationBuilder.CreateIndex(
                name: "IX_LocationsFileEntries_FileEntryId",
                table: "LocationsFileEntries",
                column: "FileEntryId");

            migrationBuilder.CreateIndex(
                name: "IX_MeasuresFileEntries_DefectId",
                table: "MeasuresFileEntries",
                column: "DefectId");

            migrationBuilder.CreateIndex(
                name: "IX_MeasuresFileEntries_FileEntryId",
                table: "MeasuresFileEntries",
                column: "FileEntryId");

            // These constraints come last because each names a table or column created earlier in
            // Up; Subdivisions must exist before Checklists can reference it. None passes
            // onDelete, so NoAction applies. The database refuses to delete an Area a Category
            // names, a Subdivision a Checklist names, or a Checkpoint a glossary entry names.
            migrationBuilder.AddForeignKey(
                name: "FK_Categories_Areas_AreaId",
                table: "Categories",
                column: "AreaId",
                principalTable: "Areas",
                principalColumn: "Id");

            migrationBuilder.AddForeignKey(
                name: "FK_Checklists_Subdivisions_SubdivisionId",
                table: "Checklists",
                column: "SubdivisionId",
                principalTable: "Subdivisions",
                principalColumn: "Id");

            migrationBuilder.AddForeignKey(
                name: "FK_Glossary_Checkpoints_CheckpointId",
                table: "Glossary",
                column: "CheckpointId",
                principalTable: "Checkpoints",
                principalColumn: "Id");
        }

        /// <summary>
        /// Reverts Up back to the V1.0 schema. The columns and tables added by Up are dropped with
        /// their data.
        /// </summary>
        protected override void Down (MigrationBuilder migrationBuilder) {
            // The three constraints added at the end of Up go first. SQL Server will not drop a
            // table that a foreign key still references, such as Subdivisions from Checklists. It
            // will not drop a column that a constraint is defined on, such as
            // Glossary.CheckpointId, either.
            migrationBuilder.DropForeignKey(
                name: "FK_Categories_Areas_AreaId",
                table: "Categories");

            migrationBuilder.DropForeignKey(
                name: "FK_Checklists_Subdivisions_SubdivisionId",
                table: "Checklists");

            migrationBuilder.DropForeignKey(
                name: "FK_Glossary_Checkpoints_CheckpointId",
                table: "Glossary");

            // Dropping each link table takes its own keys, constraints and indexes with it and
            // loses every link it held. The FileEntries rows themselves remain; only their
            // UsageCounter and variant columns are dropped further down.
            migrationBuilder.DropTable(
                name: "DefectsFileEntries");

            migrationBuilder.DropTable(
                name: "EffectivenessFileEntries");

            migrationBuilder.DropTable(
                name: "LocationsFileEntries");

            migrationBuilder.DropTable(
                name: "MeasuresFileEntries");

            migrationBuilder.DropTable(
                name: "Subdivisions");

            // Indexes are removed before their columns, because SQL Server refuses to drop a
            // column that an index still covers.
            migrationBuilder.DropIndex(
                name: "IX_Glossary_CheckpointId",
                table: "Glossary");

            migrationBuilder.DropIndex(
                name: "IX_Checklists_SubdivisionId",
                table: "Checklists");

            migrationBuilder.DropIndex(
                name: "IX_Categories_AreaId",
                table: "Categories");

            // From here on, each column added by Up is dropped along with its values. The default
            // constraints created for MentalHealthRelated, UsageCounter and HasBoardMotion are
            // removed with their columns.
            migrationBuilder.DropColumn(
                name: "MentalHealthRelated",
                table: "Questions");

            migrationBuilder.DropColumn(
                name: "LastChecklistId",
                table: "PayingOffices");

            migrationBuilder.DropColumn(
                name: "Version",
                table: "PayingOffices");

            migrationBuilder.DropColumn(
                name: "SubdivisionDescription",
                table: "Measures");

            migrationBuilder.DropColumn(
                name: "LastChecklistId",
                table: "Locations");

            migrationBuilder.DropColumn(
                name: "PayingOfficeLastCheck",
                table: "Locations");

            migrationBuilder.DropColumn(
                name: "PayingOfficeLastChecklistId",
                table: "Locations");

            migrationBuilder.DropColumn(
                name: "Version",
                table: "Locations");

            migrationBuilder.DropColumn(
                name: "CheckpointId",
                table: "Glossary");

            migrationBuilder.DropColumn(
                name: "UsageCounter",
                table: "FileEntries");

            migrationBuilder.DropColumn(
                name: "Variant1StorageLocation",
                table: "FileEntries");

            migrationBuilder.DropColumn(
                name: "Variant2StorageLocation",
                table: "FileEntries");

            migrationBuilder.DropColumn(
                name: "HasBoardMotion",
                table: "Effectiveness");

            migrationBuilder.DropColumn(
                name: "MeasuresScope",
                table: "Effectiveness");

            migrationBuilder.DropColumn(
                name: "MeasuresSubdivisionDescription",
                table: "Effectiveness");

            migrationBuilder.DropColumn(
                name: "MeasuresTesteeAddress",
                table: "Effectiveness");

            migrationBuilder.DropColumn(
                name: "MeasuresTesteeDescription",
                table: "Effectiveness");

            migrationBuilder.DropColumn(
                name: "LastChecklistId",
                table: "Company");

            migrationBuilder.DropColumn(
                name: "Version",
                table: "Company");

            migrationBuilder.DropColumn(
                name: "FinishedDate",
                table: "Checklists");

            migrationBuilder.DropColumn(
                name: "SubdivisionId",
                table: "Checklists");

            migrationBuilder.DropColumn(
                name: "Version",
                table: "Checklists");

            migrationBuilder.DropColumn(
                name: "AreaId",
                table: "Categories");

            // Makes Checkpoints.QuestionId NOT NULL again, with 0 as the column default from now
            // on. The foreign key re-added at the end of Down requires every QuestionId to match a
            // Questions row. Question Ids come from an identity seeded at 1, so the step only
            // completes when no checkpoint is left holding null, 0 or a number with no question.
            migrationBuilder.AlterColumn<int>(
                name: "QuestionId",
                table: "Checkpoints",
                type: "int",
                nullable: false,
                defaultValue: 0,
                oldClrType: typeof(int),
                oldType: "int",
                oldNullable: true);

            // CategoriesQuestions comes back with its composite key and cascading constraints, but
            // without rows. Deleting a category or a question would again remove the pairs that
            // name it.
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

            // The index is recreated before the constraint, restoring the layout that Up removed
            // from Checkpoints.
            migrationBuilder.CreateIndex(
                name: "IX_Checkpoints_QuestionId",
                table: "Checkpoints",
                column: "QuestionId");

            migrationBuilder.CreateIndex(
                name: "IX_CategoriesQuestions_QuestionId",
                table: "CategoriesQuestions",
                column: "QuestionId");

            // Cascade, as before Up: deleting a question deletes every checkpoint that names it.
            // Through Defects and CheckpointsFileEntries, which both cascade from Checkpoint, this
            // also removes their rows.
            migrationBuilder.AddForeignKey(
                name: "FK_Checkpoints_Questions_QuestionId",
                table: "Checkpoints",
                column: "QuestionId",
                principalTable: "Questions",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);
        }

        /// <summary>
        /// Builds the model the database matches once Up has run. Entity types are named by string,
        /// so the step does not depend on how the CLR classes look later. The method runs in three
        /// passes: columns, keys and indexes first; then relationships; then the collection and
        /// reference navigations on the principal side. It issues no schema change.
        /// </summary>
        protected override void BuildTargetModel (ModelBuilder modelBuilder) {
            // 128 is SQL Server's limit on identifier length. EF Core shortens any generated
            // constraint or index name longer than that.
            modelBuilder.HasAnnotation("ProductVersion", "8.0.24").HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Sets the default identity seed to 1 and the step to 1 for generated keys. Each
            // UseIdentityColumn call below repeats the same numbers for its entity.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder, 1L, 1);

            // Each sequence starts at 1000, so the first NEXT VALUE FOR returns 1000 and the next
            // returns 1001. None is attached to a column default in this model, and Up neither
            // creates nor alters them.
            RelationalModelBuilderExtensions.HasSequence(modelBuilder, "seqChecklists").StartsAt(1000L);
            RelationalModelBuilderExtensions.HasSequence(modelBuilder, "seqDefects").StartsAt(1000L);
            RelationalModelBuilderExtensions.HasSequence(modelBuilder, "seqEffectiveness").StartsAt(1000L);
            RelationalModelBuilderExtensions.HasSequence(modelBuilder, "seqMeasures").StartsAt(1000L);

            // AspNetUsers columns as ASP.NET Core Identity lays them out, plus DepartmentId. The
            // key is nvarchar(450) because 450 two-byte characters make 900 bytes, the SQL Server
            // limit for a clustered index key. ConcurrencyStamp is a concurrency token, so an
            // update whose stamp no longer matches the stored row fails instead of overwriting it.
            modelBuilder.Entity("JALREVIO.Server.Identity.ApplicationUser", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Id"), "nvarchar(450)");
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("AccessFailedCount"), "int");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("ConcurrencyStamp").IsConcurrencyToken(), "nvarchar(max)");
				RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("DepartmentId"), "int");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Email").HasMaxLength(256), "nvarchar(256)");
				RelationalPropertyBuilderExtensions.HasColumnType<bool>(b.Property<bool>("EmailConfirmed"), "bit");
				RelationalPropertyBuilderExtensions.HasColumnType<bool>(b.Property<bool>("LockoutEnabled"), "bit");
				RelationalPropertyBuilderExtensions.HasColumnType<System.DateTimeOffset?>(b.Property<System.DateTimeOffset?>("LockoutEnd"), "datetimeoffset");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("NormalizedEmail").HasMaxLength(256), "nvarchar(256)");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("NormalizedUserName").HasMaxLength(256), "nvarchar(256)");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("PasswordHash"), "nvarchar(max)");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("PhoneNumber"), "nvarchar(max)");
				RelationalPropertyBuilderExtensions.HasColumnType<bool>(b.Property<bool>("PhoneNumberConfirmed"), "bit");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("SecurityStamp"), "nvarchar(max)");
				RelationalPropertyBuilderExtensions.HasColumnType<bool>(b.Property<bool>("TwoFactorEnabled"), "bit");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("UserName").HasMaxLength(256), "nvarchar(256)");

				b.HasKey("Id");

				b.HasIndex("DepartmentId");

				// EmailIndex is not unique, so two users may share the same normalized email. Only
				// user names are constrained, by the next index.
				RelationalIndexBuilderExtensions.HasDatabaseName(b.HasIndex("NormalizedEmail"), "EmailIndex");

				// The uniqueness holds only for non-null values because of the filter. Any number
				// of users may have a null NormalizedUserName, but a second user with the same
				// non-null value is rejected.
				RelationalIndexBuilderExtensions.HasFilter(RelationalIndexBuilderExtensions.HasDatabaseName(b.HasIndex("NormalizedUserName").IsUnique(), "UserNameIndex"), "[NormalizedUserName] IS NOT NULL");

				// The null schema leaves the table in the database's default schema.
				RelationalEntityTypeBuilderExtensions.ToTable(b, "AspNetUsers", (string)null);
				});

			// Areas are referenced from many places in this model: Categories, Checkpoints (twice,
			// as Area and SubArea), PayingOfficePropertyCatalog and the four *Areas tables. Only
			// Categories, Checkpoints' SubArea and PayingOfficePropertyCatalog use optional links;
			// the rest cascade.
			modelBuilder.Entity("JALREVIO.Shared.Entities.Area", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id"), "int");

				// ValueGeneratedOnAdd with an identity column means the database assigns Id on
				// insert. A new Area is saved without one and gets the next value, for example 1
				// for the first row. Every identity-keyed entity below repeats this pattern.
				SqlServerPropertyBuilderExtensions.UseIdentityColumn(RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id").ValueGeneratedOnAdd(), "int"), 1L, 1);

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

			// A join between areas and questions that also carries a Weight. The composite key
			// admits each area/question pair once. Only QuestionId gets a separate index, because
			// AreaId already leads the key.
			modelBuilder.Entity("JALREVIO.Shared.Entities.AreasQuestions", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("AreaId"), "int");
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("QuestionId"), "int");
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Weight"), "int");

				b.HasKey("AreaId", "QuestionId");

				b.HasIndex("QuestionId");

				RelationalEntityTypeBuilderExtensions.ToTable(b, "AreasQuestions");
				});

			// ParentCategoryId references Categories itself and is optional, so a category with
			// null there sits at the top of the tree. AreaId is the nullable column that Up added.
			modelBuilder.Entity("JALREVIO.Shared.Entities.Category", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id"), "int");

				SqlServerPropertyBuilderExtensions.UseIdentityColumn(RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id").ValueGeneratedOnAdd(), "int"), 1L, 1);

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

			// The six Cnt columns are non-nullable ints, so a checklist row always holds some
			// count in each, 0 at the least. State is required, so a checklist cannot be saved
			// without it, while the date, remark and testee columns may all be null.
			modelBuilder.Entity("JALREVIO.Shared.Entities.Checklist", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id"), "int");

				SqlServerPropertyBuilderExtensions.UseIdentityColumn(RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id").ValueGeneratedOnAdd(), "int"), 1L, 1);

				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("CntAll"), "int");
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("CntAllAreas"), "int");
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("CntFail"), "int");
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("CntOk"), "int");
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("CntOmit"), "int");
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("CntWorkAreas"), "int");
				RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("DepartmentId"), "int");
				RelationalPropertyBuilderExtensions.HasColumnType<System.DateTime?>(b.Property<System.DateTime?>("FinishedDate"), "datetime2");
				RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("LocationId"), "int");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("No"), "nvarchar(max)");
				RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("PayingOfficeId"), "int");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Remark"), "nvarchar(max)");
				RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("ResponsibleId"), "int");
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Scope"), "int");
				RelationalPropertyBuilderExtensions.HasColumnType<System.DateTime?>(b.Property<System.DateTime?>("StartDate"), "datetime2");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("State").IsRequired(), "nvarchar(max)");
				RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("SubdivisionId"), "int");
				RelationalPropertyBuilderExtensions.HasColumnType<System.DateTime?>(b.Property<System.DateTime?>("TargetDate"), "datetime2");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("TesteeAddress"), "nvarchar(max)");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("TesteeDescription"), "nvarchar(max)");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Version"), "nvarchar(max)");

				b.HasKey("Id");

				b.HasIndex("DepartmentId");

				b.HasIndex("LocationId");

				b.HasIndex("PayingOfficeId");

				b.HasIndex("ResponsibleId");

				// Matches IX_Checklists_SubdivisionId created in Up. The index and the optional
				// Subdivision relationship below are the only model links to the new Subdivisions
				// table.
				b.HasIndex("SubdivisionId");

				RelationalEntityTypeBuilderExtensions.ToTable(b, "Checklists");
				});

			// Per-area tallies for one checklist, keyed on (ChecklistId, AreaId) so an area
			// appears once per checklist. Deleting either the checklist or the area removes the
			// row through the cascades set below.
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

			// AreaId and ChecklistId are required ints, while QuestionId is nullable and has no
			// index and no relationship. This matches what Up left behind, so the database stores
			// a question number on a checkpoint without checking it.
			modelBuilder.Entity("JALREVIO.Shared.Entities.Checkpoint", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id"), "int");

				SqlServerPropertyBuilderExtensions.UseIdentityColumn(RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id").ValueGeneratedOnAdd(), "int"), 1L, 1);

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
				RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("QuestionId"), "int");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Response"), "nvarchar(max)");
				RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("SubAreaId"), "int");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Text"), "nvarchar(max)");

				b.HasKey("Id");

				b.HasIndex("AreaId");

				b.HasIndex("ChecklistId");

				b.HasIndex("SubAreaId");

				RelationalEntityTypeBuilderExtensions.ToTable(b, "Checkpoints");
				});

			// CheckpointsFileEntries has the same shape as the four link tables Up creates, with a
			// composite key and an index on FileEntryId. It already exists, so Up does not touch
			// it.
			modelBuilder.Entity("JALREVIO.Shared.Entities.CheckpointsFileEntries", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("CheckpointId"), "int");
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("FileEntryId"), "int");

				b.HasKey("CheckpointId", "FileEntryId");

				b.HasIndex("FileEntryId");

				RelationalEntityTypeBuilderExtensions.ToTable(b, "CheckpointsFileEntries");
				});

			// CompaniesAreas, LocationsAreas and PayingOfficesAreas share one layout: a composite
			// key of owner and area, plus AreaDescription and AreaSort stored on the link row
			// itself.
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

			// Company's LastCheck and LastChecklistId are both nullable and plain. LastChecklistId
			// has no relationship to Checklists in this model.
			modelBuilder.Entity("JALREVIO.Shared.Entities.Company", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id"), "int");

				SqlServerPropertyBuilderExtensions.UseIdentityColumn(RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id").ValueGeneratedOnAdd(), "int"), 1L, 1);

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("CityAddress"), "nvarchar(max)");
				RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("DepartmentId"), "int");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Description"), "nvarchar(max)");
				RelationalPropertyBuilderExtensions.HasColumnType<System.DateTime?>(b.Property<System.DateTime?>("LastCheck"), "datetime2");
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

			// CheckpointId is the one required link on a defect; department, location, measure and
			// paying office are optional. Scope is a non-nullable int and State is required.
			modelBuilder.Entity("JALREVIO.Shared.Entities.Defect", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id"), "int");

				SqlServerPropertyBuilderExtensions.UseIdentityColumn(RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id").ValueGeneratedOnAdd(), "int"), 1L, 1);

				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("CheckpointId"), "int");
				RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("DepartmentId"), "int");
				RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("LocationId"), "int");
				RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("MeasureId"), "int");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("No"), "nvarchar(max)");
				RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("PayingOfficeId"), "int");
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Scope"), "int");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("State").IsRequired(), "nvarchar(max)");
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

			modelBuilder.Entity("JALREVIO.Shared.Entities.DefectsFileEntries", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("DefectId"), "int");
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("FileEntryId"), "int");

				b.HasKey("DefectId", "FileEntryId");

				b.HasIndex("FileEntryId");

				RelationalEntityTypeBuilderExtensions.ToTable(b, "DefectsFileEntries");
				});

			modelBuilder.Entity("JALREVIO.Shared.Entities.Department", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id"), "int");

				SqlServerPropertyBuilderExtensions.UseIdentityColumn(RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id").ValueGeneratedOnAdd(), "int"), 1L, 1);

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Description"), "nvarchar(max)");

				b.HasKey("Id");

				RelationalEntityTypeBuilderExtensions.ToTable(b, "Departments");
				});

			// ResultingMeasureId is a nullable column with no relationship of its own. The
			// one-to-one link between an effectiveness record and its resulting measure is carried
			// instead by Measure.CreatingEffectivenessId, configured further down.
			modelBuilder.Entity("JALREVIO.Shared.Entities.Effectiveness", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id"), "int");

				SqlServerPropertyBuilderExtensions.UseIdentityColumn(RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id").ValueGeneratedOnAdd(), "int"), 1L, 1);

				RelationalPropertyBuilderExtensions.HasColumnType<System.DateTime?>(b.Property<System.DateTime?>("FinishedDate"), "datetime2");
				RelationalPropertyBuilderExtensions.HasColumnType<bool>(b.Property<bool>("HasBoardMotion"), "bit");
				RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("MeasuresScope"), "int");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("MeasuresSubdivisionDescription"), "nvarchar(max)");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("MeasuresTesteeAddress"), "nvarchar(max)");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("MeasuresTesteeDescription"), "nvarchar(max)");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("No"), "nvarchar(max)");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Remark"), "nvarchar(max)");
				RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("ResponsibleId"), "int");
				RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("ResultingMeasureId"), "int");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("State").IsRequired(), "nvarchar(max)");

				b.HasKey("Id");

				b.HasIndex("ResponsibleId");

				RelationalEntityTypeBuilderExtensions.ToTable(b, "Effectiveness");
				});

			// Matches the table created in Up. DefectId and MeasureId are mapped as plain nullable
			// ints, with no HasOne for either in the relationship pass.
			modelBuilder.Entity("JALREVIO.Shared.Entities.EffectivenessFileEntries", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("EffectivenessId"), "int");
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("FileEntryId"), "int");
				RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("DefectId"), "int");
				RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("MeasureId"), "int");

				b.HasKey("EffectivenessId", "FileEntryId");

				b.HasIndex("FileEntryId");

				RelationalEntityTypeBuilderExtensions.ToTable(b, "EffectivenessFileEntries");
				});

			// A glossary entry may point at a category, a checkpoint, a paying-office property or
			// a question. All four links are optional and indexed, and CheckpointId is the one Up
			// added.
			modelBuilder.Entity("JALREVIO.Shared.Entities.GlossaryEntry", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id"), "int");

				SqlServerPropertyBuilderExtensions.UseIdentityColumn(RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id").ValueGeneratedOnAdd(), "int"), 1L, 1);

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

			// Location holds three check-tracking pairs: LastCheck/LastChecklistId, and the
			// PayingOffice variants added by Up. The boolean flags are non-nullable, so each
			// location always stores true or false for them.
			modelBuilder.Entity("JALREVIO.Shared.Entities.Location", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id"), "int");

				SqlServerPropertyBuilderExtensions.UseIdentityColumn(RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id").ValueGeneratedOnAdd(), "int"), 1L, 1);

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("CityAddress"), "nvarchar(max)");
				RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("DepartmentId"), "int");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Description"), "nvarchar(max)");
				RelationalPropertyBuilderExtensions.HasColumnType<bool>(b.Property<bool>("HasCashCenter"), "bit");
				RelationalPropertyBuilderExtensions.HasColumnType<bool>(b.Property<bool>("HasPayingOffice"), "bit");
				RelationalPropertyBuilderExtensions.HasColumnType<bool>(b.Property<bool>("IsPayingOfficeValid"), "bit");
				RelationalPropertyBuilderExtensions.HasColumnType<System.DateTime?>(b.Property<System.DateTime?>("LastCheck"), "datetime2");
				RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("LastChecklistId"), "int");
				RelationalPropertyBuilderExtensions.HasColumnType<System.DateTime?>(b.Property<System.DateTime?>("PayingOfficeLastCheck"), "datetime2");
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

			modelBuilder.Entity("JALREVIO.Shared.Entities.LocationsFileEntries", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("LocationId"), "int");
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("FileEntryId"), "int");

				b.HasKey("LocationId", "FileEntryId");

				b.HasIndex("FileEntryId");

				RelationalEntityTypeBuilderExtensions.ToTable(b, "LocationsFileEntries");
				});

			// Measure references people in four roles (Executor, FinishedExecutor,
			// FinishedResponsible, Responsible) and may belong to a location and a paying office.
			// Impact, Probability, Risk and Scope are all nullable ints, and State is the only
			// required column besides the key.
			modelBuilder.Entity("JALREVIO.Shared.Entities.Measure", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id"), "int");

				SqlServerPropertyBuilderExtensions.UseIdentityColumn(RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id").ValueGeneratedOnAdd(), "int"), 1L, 1);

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
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("State").IsRequired(), "nvarchar(max)");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("SubdivisionDescription"), "nvarchar(max)");
				RelationalPropertyBuilderExtensions.HasColumnType<System.DateTime?>(b.Property<System.DateTime?>("TargetDate"), "datetime2");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("TesteeAddress"), "nvarchar(max)");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("TesteeDescription"), "nvarchar(max)");

				b.HasKey("Id");

				// A unique index filtered to non-null values. Many measures may have no creating
				// effectiveness record, but two measures with CreatingEffectivenessId 5 would be
				// rejected. This is what enforces the one-to-one relationship configured below.
				RelationalIndexBuilderExtensions.HasFilter(b.HasIndex("CreatingEffectivenessId").IsUnique(), "[CreatingEffectivenessId] IS NOT NULL");

				b.HasIndex("EffectivenessId");

				b.HasIndex("ExecutorId");

				b.HasIndex("FinishedExecutorId");

				b.HasIndex("FinishedResponsibleId");

				b.HasIndex("LocationId");

				b.HasIndex("PayingOfficeId");

				b.HasIndex("ResponsibleId");

				RelationalEntityTypeBuilderExtensions.ToTable(b, "Measures");
				});

			// Keyed on (MeasureId, FileEntryId), with separate indexes for DefectId and
			// FileEntryId, as created in Up.
			modelBuilder.Entity("JALREVIO.Shared.Entities.MeasuresFileEntries", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("MeasureId"), "int");
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("FileEntryId"), "int");
				RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("DefectId"), "int");

				b.HasKey("MeasureId", "FileEntryId");

				b.HasIndex("DefectId");

				b.HasIndex("FileEntryId");

				RelationalEntityTypeBuilderExtensions.ToTable(b, "MeasuresFileEntries");
				});

			modelBuilder.Entity("JALREVIO.Shared.Entities.MemberRole", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id"), "int");

				SqlServerPropertyBuilderExtensions.UseIdentityColumn(RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id").ValueGeneratedOnAdd(), "int"), 1L, 1);

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Description"), "nvarchar(max)");

				b.HasKey("Id");

				RelationalEntityTypeBuilderExtensions.ToTable(b, "MemberRoles");
				});

			// LocationId here is an optional link from a paying office to a Locations row.
			// LastChecklistId and Version are the nullable columns Up added.
			modelBuilder.Entity("JALREVIO.Shared.Entities.PayingOffice", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id"), "int");

				SqlServerPropertyBuilderExtensions.UseIdentityColumn(RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id").ValueGeneratedOnAdd(), "int"), 1L, 1);

				RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("DepartmentId"), "int");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Description"), "nvarchar(max)");
				RelationalPropertyBuilderExtensions.HasColumnType<System.DateTime?>(b.Property<System.DateTime?>("LastCheck"), "datetime2");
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

			// The entity PayingOfficeProperty maps to the table PayingOfficePropertyCatalog, not
			// to a name derived from the class. RemarkType and Type are required strings, while
			// Indent, Sort and Tab are non-nullable ints.
			modelBuilder.Entity("JALREVIO.Shared.Entities.PayingOfficeProperty", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id"), "int");

				SqlServerPropertyBuilderExtensions.UseIdentityColumn(RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id").ValueGeneratedOnAdd(), "int"), 1L, 1);

				RelationalPropertyBuilderExtensions.HasColumnType<int?>(b.Property<int?>("AreaId"), "int");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("ChoiceGroup"), "nvarchar(max)");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Description"), "nvarchar(max)");
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Indent"), "int");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("No"), "nvarchar(max)");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Parents"), "nvarchar(max)");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("RemarkHint"), "nvarchar(max)");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("RemarkType").IsRequired(), "nvarchar(max)");
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Sort"), "int");
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Tab"), "int");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Type").IsRequired(), "nvarchar(max)");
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

			// The per-paying-office choice for each catalog property, keyed on (PayingOfficeId,
			// PropertyId). It holds a Selected flag and a remark.
			modelBuilder.Entity("JALREVIO.Shared.Entities.PayingOfficesProperties", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("PayingOfficeId"), "int");
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("PropertyId"), "int");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Remark"), "nvarchar(max)");
				RelationalPropertyBuilderExtensions.HasColumnType<bool>(b.Property<bool>("Selected"), "bit");

				b.HasKey("PayingOfficeId", "PropertyId");

				b.HasIndex("PropertyId");

				RelationalEntityTypeBuilderExtensions.ToTable(b, "PayingOfficesProperties");
				});

			// Person may belong to a department and has an optional primary role from MemberRoles,
			// the same table ChecklistsMembers uses for a member's role on a checklist.
			modelBuilder.Entity("JALREVIO.Shared.Entities.Person", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id"), "int");

				SqlServerPropertyBuilderExtensions.UseIdentityColumn(RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id").ValueGeneratedOnAdd(), "int"), 1L, 1);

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

			// Questions has no secondary index, because no foreign key lives on this table.
			// SubAreaId is a plain nullable int, and MentalHealthRelated is the non-nullable flag
			// Up added.
			modelBuilder.Entity("JALREVIO.Shared.Entities.Question", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id"), "int");

				SqlServerPropertyBuilderExtensions.UseIdentityColumn(RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id").ValueGeneratedOnAdd(), "int"), 1L, 1);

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

			// The table Up created: identity Id and an optional description, with Checklists as
			// its only referrer in this model.
			modelBuilder.Entity("JALREVIO.Shared.Entities.Subdivision", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id"), "int");

				SqlServerPropertyBuilderExtensions.UseIdentityColumn(RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id").ValueGeneratedOnAdd(), "int"), 1L, 1);

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Description"), "nvarchar(max)");

				b.HasKey("Id");

				RelationalEntityTypeBuilderExtensions.ToTable(b, "Subdivisions");
				});

			// The file entry lives in the FileEntries namespace rather than Entities. Sort and
			// UsageCounter are non-nullable ints, and the three storage-location strings may be
			// null.
			modelBuilder.Entity("JALREVIO.Shared.FileEntries.FileEntry", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id"), "int");

				SqlServerPropertyBuilderExtensions.UseIdentityColumn(RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id").ValueGeneratedOnAdd(), "int"), 1L, 1);

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Description"), "nvarchar(max)");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("DisplayFilename"), "nvarchar(max)");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("FileType"), "nvarchar(max)");
				RelationalPropertyBuilderExtensions.HasColumnType<System.DateTime?>(b.Property<System.DateTime?>("LastEdit"), "datetime2");
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Sort"), "int");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("StorageLocation"), "nvarchar(max)");
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("UsageCounter"), "int");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Variant1StorageLocation"), "nvarchar(max)");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Variant2StorageLocation"), "nvarchar(max)");

				b.HasKey("Id");

				RelationalEntityTypeBuilderExtensions.ToTable(b, "FileEntries");
				});

			// Role names are unique through a filtered index, the same way user names are in
			// AspNetUsers. Several roles may still have a null NormalizedName.
			modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityRole", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Id"), "nvarchar(450)");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("ConcurrencyStamp").IsConcurrencyToken(), "nvarchar(max)");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Name").HasMaxLength(256), "nvarchar(256)");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("NormalizedName").HasMaxLength(256), "nvarchar(256)");

				b.HasKey("Id");

				RelationalIndexBuilderExtensions.HasFilter(RelationalIndexBuilderExtensions.HasDatabaseName(b.HasIndex("NormalizedName").IsUnique(), "RoleNameIndex"), "[NormalizedName] IS NOT NULL");

				RelationalEntityTypeBuilderExtensions.ToTable(b, "AspNetRoles", (string)null);
				});

			modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityRoleClaim<string>", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id"), "int");

				SqlServerPropertyBuilderExtensions.UseIdentityColumn(RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id").ValueGeneratedOnAdd(), "int"), 1L, 1);

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("ClaimType"), "nvarchar(max)");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("ClaimValue"), "nvarchar(max)");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("RoleId").IsRequired(), "nvarchar(450)");

				b.HasKey("Id");

				b.HasIndex("RoleId");

				RelationalEntityTypeBuilderExtensions.ToTable(b, "AspNetRoleClaims", (string)null);
				});

			modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityUserClaim<string>", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id"), "int");

				SqlServerPropertyBuilderExtensions.UseIdentityColumn(RelationalPropertyBuilderExtensions.HasColumnType<int>(b.Property<int>("Id").ValueGeneratedOnAdd(), "int"), 1L, 1);

				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("ClaimType"), "nvarchar(max)");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("ClaimValue"), "nvarchar(max)");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("UserId").IsRequired(), "nvarchar(450)");

				b.HasKey("Id");

				b.HasIndex("UserId");

				RelationalEntityTypeBuilderExtensions.ToTable(b, "AspNetUserClaims", (string)null);
				});

			// External logins are keyed on the provider and the provider's key, both capped at 128
			// characters. The same external account therefore maps to one local user at most.
			modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityUserLogin<string>", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("LoginProvider").HasMaxLength(128), "nvarchar(128)");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("ProviderKey").HasMaxLength(128), "nvarchar(128)");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("ProviderDisplayName"), "nvarchar(max)");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("UserId").IsRequired(), "nvarchar(450)");

				b.HasKey("LoginProvider", "ProviderKey");

				b.HasIndex("UserId");

				RelationalEntityTypeBuilderExtensions.ToTable(b, "AspNetUserLogins", (string)null);
				});

			modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityUserRole<string>", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("UserId"), "nvarchar(450)");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("RoleId"), "nvarchar(450)");

				b.HasKey("UserId", "RoleId");

				b.HasIndex("RoleId");

				RelationalEntityTypeBuilderExtensions.ToTable(b, "AspNetUserRoles", (string)null);
				});

			// Tokens are keyed on user, provider and name together, so a user holds at most one
			// value per provider and token name.
			modelBuilder.Entity("Microsoft.AspNetCore.Identity.IdentityUserToken<string>", b => {
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("UserId"), "nvarchar(450)");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("LoginProvider").HasMaxLength(128), "nvarchar(128)");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Name").HasMaxLength(128), "nvarchar(128)");
				RelationalPropertyBuilderExtensions.HasColumnType<string>(b.Property<string>("Value"), "nvarchar(max)");

				b.HasKey("UserId", "LoginProvider", "Name");

				RelationalEntityTypeBuilderExtensions.ToTable(b, "AspNetUserTokens", (string)null);
				});

			// Second pass: relationships. WithMany() without an argument means the principal has
			// no collection pointing back. An optional foreign key given no OnDelete uses EF
			// Core's default, under which the context nulls the key on dependents it has loaded
			// instead of deleting them.
			modelBuilder.Entity("JALREVIO.Server.Identity.ApplicationUser", b => {
				b.HasOne("JALREVIO.Shared.Entities.Department", "Department")
					.WithMany()
					.HasForeignKey("DepartmentId");

				b.Navigation("Department");
				});

			modelBuilder.Entity("JALREVIO.Shared.Entities.AreasQuestions", b => {
				// Both sides cascade and are required. Deleting an area or a question removes
				// every weighting row that names it, and a row cannot be saved without both keys.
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

			// Both links are optional. Deleting a parent category leaves its children to be nulled
			// by the context, and the database does not cascade the delete.
			modelBuilder.Entity("JALREVIO.Shared.Entities.Category", b => {
				b.HasOne("JALREVIO.Shared.Entities.Area", "Area")
					.WithMany()
					.HasForeignKey("AreaId");

				b.HasOne("JALREVIO.Shared.Entities.Category", "ParentCategory")
					.WithMany()
					.HasForeignKey("ParentCategoryId");

				b.Navigation("Area");

				b.Navigation("ParentCategory");
				});

			// All five links are optional, so a checklist may be saved with none of department,
			// location, paying office, responsible person or subdivision set.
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

				b.HasOne("JALREVIO.Shared.Entities.Subdivision", "Subdivision")
					.WithMany()
					.HasForeignKey("SubdivisionId");

				b.Navigation("Department");

				b.Navigation("Location");

				b.Navigation("PayingOffice");

				b.Navigation("Responsible");

				b.Navigation("Subdivision");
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

			// The checklist and the person are required and cascade, while the member role is
			// optional. Removing a person therefore takes them off every checklist they were a
			// member of.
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

			// Checkpoint points at Areas twice: the required Area cascades, and the optional
			// SubArea does not. Deleting a checklist removes its checkpoints, and in turn their
			// defects and CheckpointsFileEntries rows, since those cascade from Checkpoint as
			// configured below.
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

				b.HasOne("JALREVIO.Shared.Entities.Area", "SubArea")
					.WithMany()
					.HasForeignKey("SubAreaId");

				b.Navigation("Area");

				b.Navigation("Checklist");

				b.Navigation("SubArea");
				});

			modelBuilder.Entity("JALREVIO.Shared.Entities.CheckpointsFileEntries", b => {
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

			// Required and cascading from Checkpoint. In a worked chain, deleting checklist 3
			// deletes its checkpoints, each checkpoint's defects, and each defect's
			// DefectsFileEntries rows. The measure link is optional and exposes the defects on
			// Measure.Defects.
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

			modelBuilder.Entity("JALREVIO.Shared.Entities.DefectsFileEntries", b => {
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

			modelBuilder.Entity("JALREVIO.Shared.Entities.Effectiveness", b => {
				b.HasOne("JALREVIO.Shared.Entities.Person", "Responsible")
					.WithMany()
					.HasForeignKey("ResponsibleId");

				b.Navigation("Responsible");
				});

			modelBuilder.Entity("JALREVIO.Shared.Entities.EffectivenessFileEntries", b => {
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

			// No navigation name on the glossary side, so a GlossaryEntry exposes only the four
			// key columns. Each owner reaches its entries through its Glossary collection,
			// declared in the third pass.
			modelBuilder.Entity("JALREVIO.Shared.Entities.GlossaryEntry", b => {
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

			modelBuilder.Entity("JALREVIO.Shared.Entities.LocationsFileEntries", b => {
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

			// WithOne makes this a one-to-one link, so HasForeignKey has to name the dependent
			// type. That places the key on Measure.CreatingEffectivenessId, guarded by the
			// filtered unique index above, and exposes the measure as
			// Effectiveness.ResultingMeasure.
			modelBuilder.Entity("JALREVIO.Shared.Entities.Measure", b => {
				b.HasOne("JALREVIO.Shared.Entities.Effectiveness", "CreatingEffectiveness")
					.WithOne("ResultingMeasure")
					.HasForeignKey("JALREVIO.Shared.Entities.Measure", "CreatingEffectivenessId");

				// A second, independent link to Effectiveness: many measures may share one
				// EffectivenessId. Effectiveness.Measures lists them, separately from the single
				// ResultingMeasure.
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

			// Defect is optional with no inverse collection, matching the NoAction constraint
			// created in Up. FileEntry and Measure cascade, so deleting either removes the link
			// row.
			modelBuilder.Entity("JALREVIO.Shared.Entities.MeasuresFileEntries", b => {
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

			// The Identity tables hang off users and roles with required cascading keys. Deleting
			// a user or role removes its claims, logins, role assignments and tokens.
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

			// Third pass: the principal-side navigations named in the WithMany and WithOne calls
			// above are declared here, so EF Core can bind them to the entity classes' properties.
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

				b.Navigation("Glossary");
				});

			modelBuilder.Entity("JALREVIO.Shared.Entities.Company", b => {
				b.Navigation("CompaniesCategories");

				b.Navigation("IncludedAreas");
				});

			modelBuilder.Entity("JALREVIO.Shared.Entities.Defect", b => {
				b.Navigation("DefectsFileEntries");
				});

			// ResultingMeasure is a single reference, not a collection. It comes from the WithOne
			// relationship on Measure and is null when no measure names this record in
			// CreatingEffectivenessId.
			modelBuilder.Entity("JALREVIO.Shared.Entities.Effectiveness", b => {
				b.Navigation("EffectivenessFileEntries");

				b.Navigation("Measures");

				b.Navigation("ResultingMeasure");
				});

			modelBuilder.Entity("JALREVIO.Shared.Entities.Location", b => {
				b.Navigation("IncludedAreas");

				b.Navigation("LocationsCategories");

				b.Navigation("LocationsFileEntries");
				});

			modelBuilder.Entity("JALREVIO.Shared.Entities.Measure", b => {
				b.Navigation("Defects");

				b.Navigation("MeasuresFileEntries");
				});

			modelBuilder.Entity("JALREVIO.Shared.Entities.PayingOffice", b => {
				b.Navigation("IncludedAreas");

				b.Navigation("PayingOfficesProperties");
				});

			modelBuilder.Entity("JALREVIO.Shared.Entities.PayingOfficeProperty", b => {
				b.Navigation("Glossary");
				});

			// A question reaches its areas through AreasQuestions and its glossary entries through
			// Glossary. It has no navigation to Checkpoints, since that relationship was removed
			// by Up.
			modelBuilder.Entity("JALREVIO.Shared.Entities.Question", b => {
				b.Navigation("AreasQuestions");

				b.Navigation("Glossary");
				});
		}
    }
}
