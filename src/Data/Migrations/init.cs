using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using SyreRel.API.Data;

#nullable disable

namespace SyreRel.API.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240605093804_init")]
    public partial class init : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.CreateTable(
                name: "GeneralAccountGroups",
                columns: table => new
                {
                    Id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:IdentitySequenceOptions", "'100', '1', '', '', 'False', '1'")
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    AppId = table.Column<int>(type: "integer", nullable: true),
                    Title = table.Column<string>(type: "character varying(200)", maxLength: 200, nullable: false),
                    AccountType = table.Column<int>(type: "integer", nullable: false),
                    CreateDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    IsDelete = table.Column<bool>(type: "boolean", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_GeneralAccountGroups", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "Applications",
                columns: table => new
                {
                    Id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    Name = table.Column<string>(type: "character varying(200)", maxLength: 200, nullable: false),
                    TaxInfo_EconomyCode = table.Column<string>(type: "text", nullable: false),
                    TaxInfo_MemoryId = table.Column<string>(type: "text", nullable: false),
                    TaxInfo_PrivateKey = table.Column<string>(type: "text", nullable: false),
                    TaxInfo_Certificate = table.Column<string>(type: "text", nullable: false),
                    CreateDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    IsDelete = table.Column<bool>(type: "boolean", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Applications", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "GeneralAccounts",
                columns: table => new
                {
                    Id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:IdentitySequenceOptions", "'10000', '1', '', '', 'False', '1'")
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    AppId = table.Column<int>(type: "integer", nullable: true),
                    AccountType = table.Column<int>(type: "integer", nullable: true),
                    GeneralNumber = table.Column<int>(type: "integer", nullable: false),
                    Title = table.Column<string>(type: "character varying(100)", maxLength: 100, nullable: false),
                    GeneralType = table.Column<int>(type: "integer", nullable: true),
                    AccountModality = table.Column<int>(type: "integer", nullable: true),
                    AccountStatus = table.Column<int>(type: "integer", nullable: true),
                    AccountCondition = table.Column<int>(type: "integer", nullable: true),
                    GroupId = table.Column<int>(type: "integer", nullable: true),
                    ShowInBalanceDetailsSheet = table.Column<bool>(type: "boolean", nullable: false),
                    Order = table.Column<int>(type: "integer", nullable: true),
                    CreateDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    IsDelete = table.Column<bool>(type: "boolean", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_GeneralAccounts", x => x.Id);
                    table.ForeignKey(
                        name: "FK_GeneralAccounts_GeneralAccountGroups_GroupId",
                        column: x => x.GroupId,
                        principalTable: "GeneralAccountGroups",
                        principalColumn: "Id");
                });

            migrationBuilder.CreateTable(
                name: "SubsidiaryAccounts",
                columns: table => new
                {
                    Id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:IdentitySequenceOptions", "'1001', '1', '', '', 'False', '1'")
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    Title = table.Column<string>(type: "character varying(200)", maxLength: 200, nullable: false),
                    AccountType = table.Column<int>(type: "integer", nullable: true),
                    SubNumber = table.Column<int>(type: "integer", nullable: false),
                    GeneralAccountId = table.Column<int>(type: "integer", nullable: false),
                    AppId = table.Column<int>(type: "integer", nullable: true),
                    Properties_ControlNatureOfThePeriod = table.Column<bool>(type: "boolean", nullable: false, defaultValue: false),
                    Properties_Convertible = table.Column<bool>(type: "boolean", nullable: false, defaultValue: false),
                    Properties_Currency = table.Column<bool>(type: "boolean", nullable: false, defaultValue: false),
                    Properties_FollowUp = table.Column<bool>(type: "boolean", nullable: false, defaultValue: false),
                    Properties_HasAccountingObject = table.Column<bool>(type: "boolean", nullable: false, defaultValue: false),
                    CreateDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    IsDelete = table.Column<bool>(type: "boolean", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SubsidiaryAccounts", x => x.Id);
                    table.ForeignKey(
                        name: "FK_SubsidiaryAccounts_GeneralAccounts_GeneralAccountId",
                        column: x => x.GeneralAccountId,
                        principalTable: "GeneralAccounts",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            migrationBuilder.CreateTable(
                name: "Installments",
                columns: table => new
                {
                    Id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    CreateDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    IsDelete = table.Column<bool>(type: "boolean", nullable: false),
                    AppId = table.Column<int>(type: "integer", nullable: false),
                    Payments = table.Column<string>(type: "jsonb", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Installments", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "AccountDocuments",
                columns: table => new
                {
                    Id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    FinancialYearId = table.Column<int>(type: "integer", nullable: false),
                    CustomId = table.Column<int>(type: "integer", nullable: true),
                    RegisterDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    Description = table.Column<string>(type: "character varying(1000)", maxLength: 1000, nullable: true),
                    Type = table.Column<int>(type: "integer", nullable: false),
                    Status = table.Column<int>(type: "integer", nullable: false),
                    CreatorId = table.Column<string>(type: "text", nullable: true),
                    CustomType = table.Column<int>(type: "integer", nullable: true),
                    FollowingDocumentId = table.Column<int>(type: "integer", nullable: true),
                    CreateDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    IsDelete = table.Column<bool>(type: "boolean", nullable: false),
                    AppId = table.Column<int>(type: "integer", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AccountDocuments", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "AccountingObjects",
                columns: table => new
                {
                    Id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    CustomId = table.Column<int>(type: "integer", nullable: true),
                    Name = table.Column<string>(type: "character varying(200)", maxLength: 200, nullable: false),
                    DocumentId = table.Column<int>(type: "integer", nullable: false),
                    AccountingPersonId = table.Column<int>(type: "integer", nullable: true),
                    CreateDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    IsDelete = table.Column<bool>(type: "boolean", nullable: false),
                    AppId = table.Column<int>(type: "integer", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AccountingObjects", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "Checks",
                columns: table => new
                {
                    Id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    CheckType = table.Column<int>(type: "integer", nullable: false),
                    Title = table.Column<string>(type: "character varying(100)", maxLength: 100, nullable: false),
                    IssueDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    DueDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    Bank = table.Column<string>(type: "text", nullable: true),
                    CheckNumber = table.Column<string>(type: "text", nullable: true),
                    Amount = table.Column<long>(type: "bigint", nullable: false),
                    AccountingObjectId = table.Column<int>(type: "integer", nullable: false),
                    Comment = table.Column<string>(type: "text", nullable: true),
                    Status = table.Column<int>(type: "integer", nullable: true),
                    Issuer = table.Column<string>(type: "character varying(100)", maxLength: 100, nullable: true),
                    PatientName = table.Column<string>(type: "character varying(100)", maxLength: 100, nullable: true),
                    SayadCode = table.Column<string>(type: "character varying(500)", maxLength: 500, nullable: true),
                    BankBranch = table.Column<string>(type: "character varying(100)", maxLength: 100, nullable: true),
                    BankBranchCode = table.Column<string>(type: "character varying(100)", maxLength: 100, nullable: true),
                    ReceiverName = table.Column<string>(type: "character varying(100)", maxLength: 100, nullable: true),
                    HaveUnderwriting = table.Column<bool>(type: "boolean", nullable: false),
                    HaveGuarantor = table.Column<bool>(type: "boolean", nullable: false),
                    OriginalObjectId = table.Column<int>(type: "integer", nullable: true),
                    CustomOriginalObjectId = table.Column<int>(type: "integer", nullable: true),
                    DestinatioObjectId = table.Column<int>(type: "integer", nullable: true),
                    CustomDestinatioObjectId = table.Column<int>(type: "integer", nullable: true),
                    CreateDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    IsDelete = table.Column<bool>(type: "boolean", nullable: false),
                    AppId = table.Column<int>(type: "integer", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Checks", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "InstallmentParts",
                columns: table => new
                {
                    Id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    InstallmentId = table.Column<int>(type: "integer", nullable: false),
                    AccountDocumentId = table.Column<int>(type: "integer", nullable: true),
                    DueDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    Amount = table.Column<long>(type: "bigint", nullable: false),
                    PaidDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    CreateDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    IsDelete = table.Column<bool>(type: "boolean", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_InstallmentParts", x => x.Id);
                    table.ForeignKey(
                        name: "FK_InstallmentParts_AccountDocuments_AccountDocumentId",
                        column: x => x.AccountDocumentId,
                        principalTable: "AccountDocuments",
                        principalColumn: "Id");
                    table.ForeignKey(
                        name: "FK_InstallmentParts_Installments_InstallmentId",
                        column: x => x.InstallmentId,
                        principalTable: "Installments",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            migrationBuilder.CreateTable(
                name: "AccountTransactions",
                columns: table => new
                {
                    Id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    AccountDocumentId = table.Column<int>(type: "integer", nullable: false),
                    SubsidiaryAccountId = table.Column<int>(type: "integer", nullable: false),
                    AccountingObjectId = table.Column<int>(type: "integer", nullable: true),
                    CustomId = table.Column<int>(type: "integer", nullable: true),
                    Amount = table.Column<long>(type: "bigint", nullable: false),
                    Description = table.Column<string>(type: "character varying(1000)", maxLength: 1000, nullable: false),
                    TransactionType = table.Column<int>(type: "integer", nullable: false),
                    CreateDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    IsDelete = table.Column<bool>(type: "boolean", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AccountTransactions", x => x.Id);
                    table.ForeignKey(
                        name: "FK_AccountTransactions_AccountDocuments_AccountDocumentId",
                        column: x => x.AccountDocumentId,
                        principalTable: "AccountDocuments",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_AccountTransactions_AccountingObjects_AccountingObjectId",
                        column: x => x.AccountingObjectId,
                        principalTable: "AccountingObjects",
                        principalColumn: "Id");
                    table.ForeignKey(
                        name: "FK_AccountTransactions_SubsidiaryAccounts_SubsidiaryAccountId",
                        column: x => x.SubsidiaryAccountId,
                        principalTable: "SubsidiaryAccounts",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            migrationBuilder.CreateTable(
                name: "AccountingFinancialYears",
                columns: table => new
                {
                    Id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    Title = table.Column<string>(type: "character varying(200)", maxLength: 200, nullable: false),
                    StartDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    EndDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    IsActive = table.Column<bool>(type: "boolean", nullable: false),
                    IsClosed = table.Column<bool>(type: "boolean", nullable: false),
                    CreateDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    IsDelete = table.Column<bool>(type: "boolean", nullable: false),
                    AppId = table.Column<int>(type: "integer", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AccountingFinancialYears", x => x.Id);
                });

            migrationBuilder.CreateTable(
                name: "AccountDocumentChecks",
                columns: table => new
                {
                    Id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    AccountDocumentId = table.Column<int>(type: "integer", nullable: false),
                    CheckId = table.Column<int>(type: "integer", nullable: false),
                    CreateDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    IsDelete = table.Column<bool>(type: "boolean", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AccountDocumentChecks", x => x.Id);
                    table.ForeignKey(
                        name: "FK_AccountDocumentChecks_AccountDocuments_AccountDocumentId",
                        column: x => x.AccountDocumentId,
                        principalTable: "AccountDocuments",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_AccountDocumentChecks_Checks_CheckId",
                        column: x => x.CheckId,
                        principalTable: "Checks",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            migrationBuilder.CreateIndex(
                name: "IX_GeneralAccounts_GroupId",
                table: "GeneralAccounts",
                column: "GroupId");

            migrationBuilder.CreateIndex(
                name: "IX_SubsidiaryAccounts_GeneralAccountId",
                table: "SubsidiaryAccounts",
                column: "GeneralAccountId");

            migrationBuilder.CreateIndex(
                name: "IX_AccountDocuments_AppId_FinancialYearId_CustomId",
                table: "AccountDocuments",
                columns: new[] { "AppId", "FinancialYearId", "CustomId" },
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_AccountingObjects_AccountingPersonId",
                table: "AccountingObjects",
                column: "AccountingPersonId");

            migrationBuilder.CreateIndex(
                name: "IX_AccountingObjects_AppId_CustomId",
                table: "AccountingObjects",
                columns: new[] { "AppId", "CustomId" },
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_InstallmentParts_AccountDocumentId",
                table: "InstallmentParts",
                column: "AccountDocumentId");

            migrationBuilder.CreateIndex(
                name: "IX_InstallmentParts_InstallmentId",
                table: "InstallmentParts",
                column: "InstallmentId");

            migrationBuilder.CreateIndex(
                name: "IX_AccountTransactions_AccountDocumentId",
                table: "AccountTransactions",
                column: "AccountDocumentId");

            migrationBuilder.CreateIndex(
                name: "IX_AccountTransactions_AccountingObjectId",
                table: "AccountTransactions",
                column: "AccountingObjectId");

            migrationBuilder.CreateIndex(
                name: "IX_AccountTransactions_SubsidiaryAccountId",
                table: "AccountTransactions",
                column: "SubsidiaryAccountId");

            migrationBuilder.CreateIndex(
                name: "IX_AccountDocumentChecks_AccountDocumentId",
                table: "AccountDocumentChecks",
                column: "AccountDocumentId");

            migrationBuilder.CreateIndex(
                name: "IX_AccountDocumentChecks_CheckId",
                table: "AccountDocumentChecks",
                column: "CheckId");
        }

    }
}
