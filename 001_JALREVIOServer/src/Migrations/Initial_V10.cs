using Microsoft.EntityFrameworkCore.Migrations;

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace JALREVIO.Server.Migrations
{
    /// <inheritdoc />
    public partial class Initial_V10 : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Tables are dropped in dependency order: junction and child tables that hold foreign
            // keys go first, then the tables they reference. Moving a parent table above its
            // dependents makes SQL Server reject the drop while a foreign key still points at it.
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

            migrationBuilder.DropTable(
                name: "Defects");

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

            // The Identity roles and users tables can go only once the role claims, user claims,
            // logins, user roles and tokens that reference them have been removed above.
            migrationBuilder.DropTable(
                name: "AspNetRoles");

            migrationBuilder.DropTable(
                name: "AspNetUsers");

            migrationBuilder.DropTable(
                name: "FileEntries");

            migrationBuilder.DropTable(
                name: "Company");

            // Checkpoints is dropped after CheckpointsFileEntries and Defects and before Measures,
            // Categories and Questions, which keeps each drop after the tables that reference it.
            migrationBuilder.DropTable(
                name: "Checkpoints");

            migrationBuilder.DropTable(
                name: "Measures");

            migrationBuilder.DropTable(
                name: "Categories");

            migrationBuilder.DropTable(
                name: "PayingOfficePropertyCatalog");

            migrationBuilder.DropTable(
                name: "Checklists");

            migrationBuilder.DropTable(
                name: "Questions");

            migrationBuilder.DropTable(
                name: "Effectiveness");

            migrationBuilder.DropTable(
                name: "Areas");

            migrationBuilder.DropTable(
                name: "PayingOffices");

            // Locations, Persons, Departments and MemberRoles come last among the tables because
            // the earlier tables refer to them.
            migrationBuilder.DropTable(
                name: "Locations");

            migrationBuilder.DropTable(
                name: "Persons");

            migrationBuilder.DropTable(
                name: "Departments");

            migrationBuilder.DropTable(
                name: "MemberRoles");

            // Sequences are dropped only after every table, so no column default that draws
            // numbers from them is left in place.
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
