using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace SyreRel.API.Migrations
{
    /// <inheritdoc />
    public partial class _140504020856ChangesInMaterialsAndWareHouse : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Foreign keys that reference the tables removed below are dropped first; SQL Server
            // refuses to drop a table while another table's constraint still points at it.
            migrationBuilder.DropForeignKey(
                name: "FK_AccountingObjects_Banks_BankId",
                table: "AccountingObjects");

            migrationBuilder.DropForeignKey(
                name: "FK_IranCities_States_StateId",
                table: "IranCities");

            migrationBuilder.DropTable(
                name: "SaleFactorDetail");

            migrationBuilder.DropTable(
                name: "SaleFactorPayment");

            migrationBuilder.DropTable(
                name: "UsedMaterials");

            migrationBuilder.DropTable(
                name: "WarehouseRotationeMaterials");

            // Child tables (details, payments, used materials, movements) go before SaleFactor,
            // whose rows they may reference, so no constraint blocks the drop.
            migrationBuilder.DropTable(
                name: "Banks");

            migrationBuilder.DropTable(
                name: "SaleFactor");

            migrationBuilder.DropTable(
                name: "States");

            migrationBuilder.DropTable(
                name: "Organizations");

            // The index on StateId must be removed before its column; SQL Server will not drop a
            // column that an index still covers.
            migrationBuilder.DropIndex(
                name: "IX_IranCities_StateId",
                table: "IranCities");

            migrationBuilder.DropIndex(
                name: "IX_AccountingObjects_BankId",
                table: "AccountingObjects");

            migrationBuilder.DropColumn(
                name: "StateId",
                table: "IranCities");

            migrationBuilder.DropColumn(
                name: "BankId",
                table: "AccountingObjects");
        }
    }
}
