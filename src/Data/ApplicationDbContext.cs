/*
 * An Entity Framework Core context that maps accounting, installment, check, location, tax,
 * warehouse and material entities to tables. OnModelCreating then configures the model. It seeds a
 * small shared chart of accounts and sets identity start values so generated ids stay clear of the
 * seeded codes. It also stores installment payments as JSON and enforces per-app uniqueness of
 * custom ids. Finally, it pairs and restricts the foreign keys between materials, unit types and
 * warehouses.
 */
using Microsoft.EntityFrameworkCore;
using SyreRel.API.Common;
using SyreRel.API.Entities;
using SyreRel.API.Entities.AccountingObjects.Materials;
using SyreRel.API.Entities.AccountingObjects.Warehouses;
using SyreRel.API.Helpers;

namespace SyreRel.API.Data
{
    /// <summary>
    /// The options come from the caller and fix the database provider and connection. They pass
    /// straight to the base context.
    /// </summary>
    public class ApplicationDbContext(DbContextOptions<ApplicationDbContext> options) :DbContext(options)
    {
        /// <summary>
        /// These expression-bodied sets call Set&lt;T&gt;() on each access and have no setter. The
        /// settable sets further down are filled in by the base context instead.
        /// </summary>
        public DbSet<AccountingFinancialYear> AccountingFinancialYears => Set<AccountingFinancialYear>();
        public DbSet<IntegratedApp> Applications => Set<IntegratedApp>();
        public DbSet<GeneralAccountGroup> GeneralAccountGroups => Set<GeneralAccountGroup>();
        public DbSet<GeneralAccount> GeneralAccounts => Set<GeneralAccount>();
        public DbSet<SubsidiaryAccount> SubsidiaryAccounts => Set<SubsidiaryAccount>();
        public DbSet<AccountingObject> AccountingObjects => Set<AccountingObject>();
        public DbSet<AccountDocument> AccountDocuments => Set<AccountDocument>();
        public DbSet<AccountTransaction> AccountTransactions => Set<AccountTransaction>();
        public DbSet<AccountTransactionTracking> AccountTransactionsTracking => Set<AccountTransactionTracking>();

        public DbSet<Installment> Installments =>Set<Installment>();
        public DbSet<InstallmentPart> InstallmentParts => Set<InstallmentPart>();

        public DbSet<Check> Checks => Set<Check>();
        public DbSet<AccountDocumentCheck> AccountDocumentChecks => Set<AccountDocumentCheck>();

        /// <summary>
        /// By default a table name follows the set's property name. So this table takes its name
        /// from IranProvince, and TaxIds and WarehouseRotationeMaterials below work the same way,
        /// not the entity name. Renaming any of them changes the table and needs a migration.
        /// </summary>
        public DbSet<IranProvince> IranProvince => Set<IranProvince>();
        public DbSet<IranCity> IranCities => Set<IranCity>();
       
        public DbSet<Tax> TaxIds =>Set<Tax>();
        public DbSet<SubsidiaryAccountLedger> SubsidiaryAccountLedgers =>Set<SubsidiaryAccountLedger>();

        public DbSet<Bank> Banks { get; set; }
        public DbSet<State> States { get; set; }

        public DbSet<Organization> Organizations { get; set; }


        //Warehouse
        public DbSet<Warehouse> Warehouse { get; set; }
        public DbSet<WarehouseTransfer> WarehouseTransfers { get; set; }
        public DbSet<WareHouseMaterials> WareHouseMaterials { get; set; }
        public DbSet<WarehouseTransaction> WarehouseTransactions { get; set; }
        public DbSet<WareHouseRelease> WareHouseReleases { get; set; }
        public DbSet<WarehouseRotation> WarehouseRotations { get; set; }
        public DbSet<WarehouseRotationMaterial> WarehouseRotationeMaterials { get; set; }




        //Materials
        public DbSet<Material> Materials { get; set; }
        public DbSet<MaterialGroup> MaterialGroups { get; set; }
        public DbSet<MaterialCustomCode> MaterialCustomCodes { get; set; }
        public DbSet<MaterialCustomId> MaterialCustomIds { get; set; }
        public DbSet<MaterialInsuranceAmount> MaterialInsuranceAmounts { get; set; }
        public DbSet<MaterialUnitType> MaterialUnitTypes { get; set; }
        public DbSet<UsedMaterial> UsedMaterials { get; set; }
        /// <summary>
        /// Only these three sets are virtual, so a derived context can override them.
        /// </summary>
        public virtual DbSet<PurchaseFactor> PurchaseFactors { get; set; }
        public virtual DbSet<PurchaseFactorDetail> PurchaseFactorDetails { get; set; }
        public virtual DbSet<PurchaseFactorPayment> PurchaseFactorPayments { get; set; }


        protected override void OnModelCreating(ModelBuilder builder)
        {
            // The base configuration runs first, so the calls below add to it or override it.
            base.OnModelCreating(builder);
            // Properties is mapped as a complex type. Its members become columns of the
            // SubsidiaryAccount table, not a separate table.
            builder.Entity<SubsidiaryAccount>().ComplexProperty(x => x.Properties);

            // Shared chart-of-accounts rows (null AppId) that automatic documents post to, see
            // AccountingHelper. Their ids are the account codes, so generated ids start above the
            // codes: two digits for groups, four for general accounts, and the reserved subsidiary
            // ids up to AccountingConstants.MaxReservedSubsidiaryNumberTypeId.
            var seedDate = new DateTime(2024, 1, 1);
            builder.Entity<GeneralAccountGroup>().Property(x => x.Id).HasIdentityOptions(startValue: 100);
            // Seeded general accounts use their four-digit codes as ids, such as 1104 and 6101.
            // Starting generated ids at 10000 keeps new rows from colliding with these codes.
            builder.Entity<GeneralAccount>().Property(x => x.Id).HasIdentityOptions(startValue: 10000);
            builder.Entity<SubsidiaryAccount>().Property(x => x.Id)
                .HasIdentityOptions(startValue: AccountingConstants.MaxReservedSubsidiaryNumberTypeId + 1);
            // Seed values must be constant, which is why seedDate is fixed. A changing value would
            // make every migration rewrite these rows.
            builder.Entity<GeneralAccountGroup>().HasData(
                new GeneralAccountGroup { Id = AccountingGroupCodes.CurrentAssets, Title = "دارایی های جاری", AccountType = GeneralAccountGroupType.BalanceSheet, CreateDate = seedDate },
                new GeneralAccountGroup { Id = AccountingGroupCodes.OperatingExpenses, Title = "هزینه های عملیاتی", AccountType = GeneralAccountGroupType.ProfitAndLoss, CreateDate = seedDate });
            // Each seeded account's Id equals its GeneralNumber, and its GroupId points at one of
            // the two groups seeded above.
            builder.Entity<GeneralAccount>().HasData(
                new GeneralAccount { Id = 1104, GeneralNumber = 1104, Title = "موجودی کالا", GroupId = AccountingGroupCodes.CurrentAssets, AccountType = AccountType.Debtor, CreateDate = seedDate },
                new GeneralAccount { Id = 6101, GeneralNumber = 6101, Title = "هزینه مواد مصرفی", GroupId = AccountingGroupCodes.OperatingExpenses, AccountType = AccountType.Debtor, CreateDate = seedDate });
            // Complex properties cannot be seeded, so these rows leave Properties to the column
            // defaults.
            foreach (var property in typeof(SubsidiaryProperties).GetProperties())
                builder.Entity<SubsidiaryAccount>().ComplexProperty(x => x.Properties).Property(property.Name).HasDefaultValue(false);
            // Anonymous objects are used so the shadow-free columns can be listed directly while
            // Properties is omitted. Both rows have SubNumber 1 and differ only by their parent
            // general account.
            builder.Entity<SubsidiaryAccount>().HasData(
                new { Id = AccountingHelper.InventorySubId, SubNumber = 1, Title = "موجودی انبار", GeneralAccountId = 1104, AccountType = (AccountType?)AccountType.Debtor, CreateDate = seedDate, IsDelete = false },
                new { Id = AccountingHelper.ConsumedMaterialsCostSubId, SubNumber = 1, Title = "مواد مصرفی", GeneralAccountId = 6101, AccountType = (AccountType?)AccountType.Debtor, CreateDate = seedDate, IsDelete = false });

            // Installment payments, and the payments nested inside each one, go into a single JSON
            // column named Payments. No tables are created for them, and they load with their
            // installment.
            builder.Entity<Installment>().OwnsMany(m => m.Payments, b =>
            {
                b.ToJson("Payments");
                b.OwnsMany(x => x.Payments);

            });

            // A CustomId may repeat across apps or financial years but not within one pair. A
            // duplicate fails when SaveChanges reaches the database.
            builder.Entity<AccountDocument>()
                .HasIndex(p => new { p.AppId, p.FinancialYearId, p.CustomId })
                .IsUnique();
            // Custom ids of accounting objects are unique per app only, with no financial-year
            // dimension.
            builder.Entity<AccountingObject>()
                .HasIndex(p => new { p.AppId, p.CustomId })
                .IsUnique();

            // TaxInfo is owned, so its fields are stored as columns of the app's own table.
            builder.Entity<IntegratedApp>().OwnsOne(p => p.TaxInfo);

            // Restrict means deleting a unit type that a material still references is refused
            // instead of cascading to the material.
            builder.Entity<Material>()
    .HasOne(m => m.MaterialUnitType)
    .WithMany()
    .HasForeignKey(m => m.MaterialUnitTypeId)
    .OnDelete(DeleteBehavior.Restrict);

            builder.Entity<Material>()
                .HasOne(m => m.SubUnitType)
                .WithMany()
                .HasForeignKey(m => m.SubUnitTypeId)
                .OnDelete(DeleteBehavior.Restrict);
            builder.Entity<Material>().OwnsOne(x => x.TaxInfo);
            // Material has two references to the same unit-type entity. Here each foreign key is
            // tied to its own inverse collection, so Materials and SubUnitMaterials are not
            // confused.
            builder.Entity<Material>(entity =>
            {
                entity.HasOne(s => s.MaterialUnitType)
                    .WithMany(d=>d.Materials)
                    .HasForeignKey(d => d.MaterialUnitTypeId);
                entity.HasOne(s => s.SubUnitType)
                    .WithMany(d=>d.SubUnitMaterials)
                    .HasForeignKey(d => d.SubUnitTypeId);
            });
            // A transfer refers to a warehouse twice. Each key is paired with its own collection,
            // and deleting a warehouse that any transfer uses as source or destination is refused.
            builder.Entity<WarehouseTransfer>(entity =>
            {
                entity.HasOne(s => s.SourceWarehouse)
                    .WithMany(d => d.WarehouseTransferOfSource)
                    .HasForeignKey(d => d.SourceWareHouseId)
                    .OnDelete(DeleteBehavior.Restrict);
                entity.HasOne(s => s.DestinationWareHouse)
                    .WithMany(d => d.WarehouseTransferOfDestination)
                    .HasForeignKey(d => d.DestinationWareHouseId)
                    .OnDelete(DeleteBehavior.Restrict);
            });

        }
    }
}
