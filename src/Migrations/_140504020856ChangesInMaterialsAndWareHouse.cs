/*
 * Applies one schema step to a PostgreSQL database through EF Core. Up adds nullable StateId and
 * BankId columns to two existing tables, creates eight new tables with their keys and indexes, and
 * then links the two new columns to the new States and Banks tables. Down undoes these steps in
 * reverse dependency order, so no foreign key ever points at a table that is being dropped. The
 * order inside each method matters because every foreign key needs its principal table to exist at
 * that moment. Both methods only record operations on the builder, and EF Core's migration runner
 * turns them into SQL.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace SyreRel.API.Migrations
{
    /// <inheritdoc />
    public partial class _140504020856ChangesInMaterialsAndWareHouse : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is nullable, so rows already in IranCities get NULL and no default value
            // is needed. Its foreign key to States is attached only at the end of Up, once the
            // States table exists.
            migrationBuilder.AddColumn<int>(
                name: "StateId",
                table: "IranCities",
                type: "integer",
                nullable: true);

            // This follows the same pattern as StateId. Existing AccountingObjects rows get NULL,
            // and the link to Banks is added after the Banks table is created further down.
            migrationBuilder.AddColumn<int>(
                name: "BankId",
                table: "AccountingObjects",
                type: "integer",
                nullable: true);

            // Organizations is created first because both States and Banks reference it. The
            // identity annotation makes PostgreSQL generate Id when an insert leaves it out
            // (GENERATED BY DEFAULT), while an explicit value is still accepted. The database
            // rejects a Name longer than 200 characters.
            migrationBuilder.CreateTable(
                name: "Organizations",
                columns: table => new
                {
                    Id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    Name = table.Column<string>(type: "character varying(200)", maxLength: 200, nullable: false),
                    KPrice = table.Column<int>(type: "integer", nullable: true),
                    CreateDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    IsDelete = table.Column<bool>(type: "boolean", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Organizations", x => x.Id);
                });

            // States must come after Organizations and before Banks, because Banks.StateId and
            // later IranCities.StateId point at it. OrganizationId is nullable, so a state row may
            // exist without an organization.
            migrationBuilder.CreateTable(
                name: "States",
                columns: table => new
                {
                    Id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    Name = table.Column<string>(type: "character varying(200)", maxLength: 200, nullable: false),
                    OrganizationId = table.Column<int>(type: "integer", nullable: true),
                    CreateDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    IsDelete = table.Column<bool>(type: "boolean", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_States", x => x.Id);
                    // No onDelete is given, so the migration default of NoAction applies. Deleting
                    // an Organizations row that a state still references is refused; the state is
                    // neither removed nor set to NULL.
                    table.ForeignKey(
                        name: "FK_States_Organizations_OrganizationId",
                        column: x => x.OrganizationId,
                        principalTable: "Organizations",
                        principalColumn: "Id");
                });

            // Banks depends on both Organizations and States, so it is created after both. Both of
            // its keys are nullable, which allows a bank row with neither link.
            migrationBuilder.CreateTable(
                name: "Banks",
                columns: table => new
                {
                    Id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    Name = table.Column<string>(type: "character varying(200)", maxLength: 200, nullable: false),
                    OrganizationId = table.Column<int>(type: "integer", nullable: true),
                    StateId = table.Column<int>(type: "integer", nullable: true),
                    CreateDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    IsDelete = table.Column<bool>(type: "boolean", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Banks", x => x.Id);
                    table.ForeignKey(
                        name: "FK_Banks_Organizations_OrganizationId",
                        column: x => x.OrganizationId,
                        principalTable: "Organizations",
                        principalColumn: "Id");
                    table.ForeignKey(
                        name: "FK_Banks_States_StateId",
                        column: x => x.StateId,
                        principalTable: "States",
                        principalColumn: "Id");
                });

            // Every amount column here is a non-nullable bigint, so each insert must carry a value
            // for all of them. WareHouseId is the only column tied to another table by a
            // constraint. The other Id columns are stored as plain integers without a
            // database-level reference.
            migrationBuilder.CreateTable(
                name: "SaleFactor",
                columns: table => new
                {
                    Id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    SaleDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    AccountingPersonId = table.Column<int>(type: "integer", nullable: true),
                    PatientId = table.Column<int>(type: "integer", nullable: true),
                    DoctorId = table.Column<int>(type: "integer", nullable: true),
                    SecretaryId = table.Column<int>(type: "integer", nullable: true),
                    AssistantId = table.Column<int>(type: "integer", nullable: true),
                    TechnicalAmount = table.Column<long>(type: "bigint", nullable: false),
                    Description = table.Column<string>(type: "character varying(300)", maxLength: 300, nullable: true),
                    FactorSum = table.Column<long>(type: "bigint", nullable: false),
                    Payable = table.Column<long>(type: "bigint", nullable: false),
                    Discount = table.Column<long>(type: "bigint", nullable: false),
                    Paid = table.Column<long>(type: "bigint", nullable: false),
                    SupplementInsuranceShareAmount = table.Column<long>(type: "bigint", nullable: false),
                    InsuranceShareAmount = table.Column<long>(type: "bigint", nullable: false),
                    UserShareAmount = table.Column<long>(type: "bigint", nullable: false),
                    Balance = table.Column<long>(type: "bigint", nullable: false),
                    WareHouseId = table.Column<int>(type: "integer", nullable: false),
                    AccountDocumentAdded = table.Column<bool>(type: "boolean", nullable: false),
                    CustomId = table.Column<int>(type: "integer", nullable: true),
                    AccountDocumentId = table.Column<int>(type: "integer", nullable: true),
                    InsuranceId = table.Column<int>(type: "integer", nullable: true),
                    SupplementInsuranceId = table.Column<int>(type: "integer", nullable: true),
                    PrescriptionDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    PrescriptionValidityDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    PrescriptionDeliveredDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    BookletValidityDate = table.Column<DateTime>(type: "timestamp without time zone", maxLength: 100, nullable: true),
                    BookletSerialNumber = table.Column<string>(type: "character varying(100)", maxLength: 100, nullable: true),
                    BookletPageNumber = table.Column<int>(type: "integer", nullable: true),
                    PharmacyDoctorId = table.Column<int>(type: "integer", nullable: true),
                    Pharmacy = table.Column<bool>(type: "boolean", nullable: false),
                    CreateDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    IsDelete = table.Column<bool>(type: "boolean", nullable: false),
                    ClinicId = table.Column<int>(type: "integer", nullable: true),
                    OfficeId = table.Column<int>(type: "integer", nullable: true),
                    DepartmentId = table.Column<int>(type: "integer", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SaleFactor", x => x.Id);
                    // Cascade means that deleting a Warehouse row deletes its SaleFactor rows.
                    // Through the cascades on SaleFactorPayment and SaleFactorDetail, their
                    // payments and detail lines are deleted too. The Warehouse table must already
                    // exist in the database when Up runs.
                    table.ForeignKey(
                        name: "FK_SaleFactor_Warehouse_WareHouseId",
                        column: x => x.WareHouseId,
                        principalTable: "Warehouse",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // CountInApp is numeric and can hold fractional quantities, while CountedNumber is a
            // whole integer and UnitPrice may be NULL. MaterialId is required and cascades on
            // delete, whereas WarehouseRotationId is optional and uses the default NoAction.
            migrationBuilder.CreateTable(
                name: "WarehouseRotationeMaterials",
                columns: table => new
                {
                    Id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    MaterialId = table.Column<int>(type: "integer", nullable: false),
                    CountInApp = table.Column<decimal>(type: "numeric", nullable: false),
                    CountedNumber = table.Column<int>(type: "integer", nullable: false),
                    UnitPrice = table.Column<long>(type: "bigint", nullable: true),
                    WarehouseRotationId = table.Column<int>(type: "integer", nullable: true),
                    CreateDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    IsDelete = table.Column<bool>(type: "boolean", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_WarehouseRotationeMaterials", x => x.Id);
                    table.ForeignKey(
                        name: "FK_WarehouseRotationeMaterials_Materials_MaterialId",
                        column: x => x.MaterialId,
                        principalTable: "Materials",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // The name ends in a tilde because the full generated name would exceed
                    // PostgreSQL's 63-character identifier limit. It is cut to 62 characters plus
                    // the tilde, which makes exactly 63. Any later operation on this constraint
                    // must use this exact string.
                    table.ForeignKey(
                        name: "FK_WarehouseRotationeMaterials_WarehouseRotations_WarehouseRot~",
                        column: x => x.WarehouseRotationId,
                        principalTable: "WarehouseRotations",
                        principalColumn: "Id");
                });

            // Each row stores a cost split into patient, insurance and supplement insurance share
            // amounts, plus a numeric Count that may be fractional. ReceptionId and PatientId are
            // required integers without a reference constraint, so the database accepts any
            // integer for them.
            migrationBuilder.CreateTable(
                name: "UsedMaterials",
                columns: table => new
                {
                    Id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    ReceptionId = table.Column<int>(type: "integer", nullable: false),
                    PatientId = table.Column<int>(type: "integer", nullable: false),
                    MaterialInsuranceAmountId = table.Column<int>(type: "integer", nullable: false),
                    MaterialCost = table.Column<long>(type: "bigint", nullable: false),
                    UnitCost = table.Column<long>(type: "bigint", nullable: false),
                    Count = table.Column<decimal>(type: "numeric", nullable: false),
                    PatientShareAmount = table.Column<long>(type: "bigint", nullable: false),
                    InsuranceShareAmount = table.Column<long>(type: "bigint", nullable: false),
                    SupplementInsuranceShareAmount = table.Column<long>(type: "bigint", nullable: false),
                    UseDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    CreateDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    IsDelete = table.Column<bool>(type: "boolean", nullable: false),
                    ClinicId = table.Column<int>(type: "integer", nullable: true),
                    OfficeId = table.Column<int>(type: "integer", nullable: true),
                    DepartmentId = table.Column<int>(type: "integer", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_UsedMaterials", x => x.Id);
                    // Cascade means that removing a MaterialInsuranceAmounts row deletes every
                    // UsedMaterials row that points at it. This name is also shortened to 63
                    // characters with a trailing tilde.
                    table.ForeignKey(
                        name: "FK_UsedMaterials_MaterialInsuranceAmounts_MaterialInsuranceAmo~",
                        column: x => x.MaterialInsuranceAmountId,
                        principalTable: "MaterialInsuranceAmounts",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // This table is created after SaleFactor because it references it. Amount is a 32-bit
            // integer, so a single payment holds at most 2,147,483,647, unlike the bigint amounts
            // on SaleFactor. BankId is required but has no constraint tying it to Banks.
            migrationBuilder.CreateTable(
                name: "SaleFactorPayment",
                columns: table => new
                {
                    Id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    BankId = table.Column<int>(type: "integer", nullable: false),
                    Amount = table.Column<int>(type: "integer", nullable: false),
                    SaleFactorId = table.Column<int>(type: "integer", nullable: false),
                    CreateDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    IsDelete = table.Column<bool>(type: "boolean", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SaleFactorPayment", x => x.Id);
                    // Cascade means that deleting a SaleFactor row removes all of its payment
                    // rows.
                    table.ForeignKey(
                        name: "FK_SaleFactorPayment_SaleFactor_SaleFactorId",
                        column: x => x.SaleFactorId,
                        principalTable: "SaleFactor",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Each detail row belongs to one SaleFactor through FactorId and to one
            // MaterialInsuranceAmounts row. Both links are required and both cascade, so deleting
            // either parent removes the line. This table must come after SaleFactor, and its
            // constraint name is also shortened to 63 characters with a tilde.
            migrationBuilder.CreateTable(
                name: "SaleFactorDetail",
                columns: table => new
                {
                    Id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    MaterialInsuranceAmountId = table.Column<int>(type: "integer", nullable: false),
                    UnitPrice = table.Column<long>(type: "bigint", nullable: false),
                    Discount = table.Column<long>(type: "bigint", nullable: false),
                    Count = table.Column<decimal>(type: "numeric", nullable: false),
                    SupplementInsuranceShareAmount = table.Column<long>(type: "bigint", nullable: false),
                    InsuranceShareAmount = table.Column<long>(type: "bigint", nullable: false),
                    UserShareAmount = table.Column<long>(type: "bigint", nullable: false),
                    FactorId = table.Column<int>(type: "integer", nullable: false),
                    CreateDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    IsDelete = table.Column<bool>(type: "boolean", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SaleFactorDetail", x => x.Id);
                    table.ForeignKey(
                        name: "FK_SaleFactorDetail_MaterialInsuranceAmounts_MaterialInsurance~",
                        column: x => x.MaterialInsuranceAmountId,
                        principalTable: "MaterialInsuranceAmounts",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_SaleFactorDetail_SaleFactor_FactorId",
                        column: x => x.FactorId,
                        principalTable: "SaleFactor",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // PostgreSQL does not index referencing columns by itself, so each foreign key column
            // gets its own index in this block. The indexes speed up joins and the lookups that a
            // delete on the parent table triggers.
            migrationBuilder.CreateIndex(
                name: "IX_States_OrganizationId",
                table: "States",
                column: "OrganizationId");

            migrationBuilder.CreateIndex(
                name: "IX_Banks_OrganizationId",
                table: "Banks",
                column: "OrganizationId");

            migrationBuilder.CreateIndex(
                name: "IX_Banks_StateId",
                table: "Banks",
                column: "StateId");

            // With this index, a cascade delete from Warehouse can find matching SaleFactor rows
            // without scanning the whole table.
            migrationBuilder.CreateIndex(
                name: "IX_SaleFactor_WareHouseId",
                table: "SaleFactor",
                column: "WareHouseId");

            migrationBuilder.CreateIndex(
                name: "IX_WarehouseRotationeMaterials_MaterialId",
                table: "WarehouseRotationeMaterials",
                column: "MaterialId");

            migrationBuilder.CreateIndex(
                name: "IX_WarehouseRotationeMaterials_WarehouseRotationId",
                table: "WarehouseRotationeMaterials",
                column: "WarehouseRotationId");

            migrationBuilder.CreateIndex(
                name: "IX_UsedMaterials_MaterialInsuranceAmountId",
                table: "UsedMaterials",
                column: "MaterialInsuranceAmountId");

            // These two indexes on FactorId and SaleFactorId also serve the cascades that run when
            // a SaleFactor row is deleted.
            migrationBuilder.CreateIndex(
                name: "IX_SaleFactorPayment_SaleFactorId",
                table: "SaleFactorPayment",
                column: "SaleFactorId");

            migrationBuilder.CreateIndex(
                name: "IX_SaleFactorDetail_FactorId",
                table: "SaleFactorDetail",
                column: "FactorId");

            migrationBuilder.CreateIndex(
                name: "IX_SaleFactorDetail_MaterialInsuranceAmountId",
                table: "SaleFactorDetail",
                column: "MaterialInsuranceAmountId");

            // These two indexes cover the columns added at the start of Up. They are not unique,
            // so many cities can share a StateId and many accounting objects can share a BankId.
            migrationBuilder.CreateIndex(
                name: "IX_IranCities_StateId",
                table: "IranCities",
                column: "StateId");

            migrationBuilder.CreateIndex(
                name: "IX_AccountingObjects_BankId",
                table: "AccountingObjects",
                column: "BankId");

            // This key is added only now because States had to be created first. With no onDelete
            // it defaults to NoAction, so a state that a city still references cannot be deleted.
            // Existing cities hold NULL and pass the check.
            migrationBuilder.AddForeignKey(
                name: "FK_IranCities_States_StateId",
                table: "IranCities",
                column: "StateId",
                principalTable: "States",
                principalColumn: "Id");

            // BankId works the same way. NULL values in existing AccountingObjects rows satisfy
            // the constraint, and any non-null value must match an Id in Banks.
            migrationBuilder.AddForeignKey(
                name: "FK_AccountingObjects_Banks_BankId",
                table: "AccountingObjects",
                column: "BankId",
                principalTable: "Banks",
                principalColumn: "Id");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The two foreign keys into Banks and States are dropped first. Otherwise, dropping
            // those tables below would be refused while IranCities and AccountingObjects still
            // reference them.
            migrationBuilder.DropForeignKey(
                name: "FK_AccountingObjects_Banks_BankId",
                table: "AccountingObjects");

            migrationBuilder.DropForeignKey(
                name: "FK_IranCities_States_StateId",
                table: "IranCities");

            // Dependent tables are dropped before the tables they reference: SaleFactorDetail and
            // SaleFactorPayment before SaleFactor, and Banks before States before Organizations.
            // Dropping a table also removes its own indexes and constraints, so indexes are
            // dropped by name only on tables that stay.
            migrationBuilder.DropTable(
                name: "SaleFactorDetail");

            migrationBuilder.DropTable(
                name: "SaleFactorPayment");

            migrationBuilder.DropTable(
                name: "UsedMaterials");

            // This table is dropped before Banks and States, even though it references neither,
            // since nothing else in Down depends on it.
            migrationBuilder.DropTable(
                name: "WarehouseRotationeMaterials");

            migrationBuilder.DropTable(
                name: "Banks");

            // SaleFactor can be dropped only after SaleFactorDetail and SaleFactorPayment are
            // gone, because both reference it.
            migrationBuilder.DropTable(
                name: "SaleFactor");

            // States goes after Banks, since Banks.StateId referenced it. It goes before
            // Organizations, which it references itself.
            migrationBuilder.DropTable(
                name: "States");

            migrationBuilder.DropTable(
                name: "Organizations");

            // These indexes are on IranCities and AccountingObjects, which remain, so they are
            // removed by name before their columns are dropped.
            migrationBuilder.DropIndex(
                name: "IX_IranCities_StateId",
                table: "IranCities");

            migrationBuilder.DropIndex(
                name: "IX_AccountingObjects_BankId",
                table: "AccountingObjects");

            // Dropping these columns discards any StateId and BankId values stored since Up ran.
            // Running Up again brings the columns back with every value NULL.
            migrationBuilder.DropColumn(
                name: "StateId",
                table: "IranCities");

            migrationBuilder.DropColumn(
                name: "BankId",
                table: "AccountingObjects");
        }
    }
}
