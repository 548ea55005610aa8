using Microsoft.EntityFrameworkCore;
using SyreRel.API.Entities;
using SyreRel.API.Entities.AccountingObjects.Materials;
using SyreRel.API.Entities.AccountingObjects.Warehouses;

namespace SyreRel.API.Data
{
    public class ApplicationDbContext(DbContextOptions<ApplicationDbContext> options) :DbContext(options)
    {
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
        public virtual DbSet<PurchaseFactor> PurchaseFactors { get; set; }
        public virtual DbSet<PurchaseFactorDetail> PurchaseFactorDetails { get; set; }
        public virtual DbSet<PurchaseFactorPayment> PurchaseFactorPayments { get; set; }


        /// <summary>
        /// Configuration that conventions cannot infer; runs after the base call so these settings
        /// are applied on top of the defaults.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder builder)
        {
            base.OnModelCreating(builder);
            // Properties is mapped as columns of the SubsidiaryAccount table and has no key of its
            // own.
            builder.Entity<SubsidiaryAccount>().ComplexProperty(x => x.Properties);

            // Payments are stored as a JSON column named "Payments" on the Installment row, not as
            // a separate table, and the nested Payments collection is serialized inside that same
            // JSON; they cannot be queried or keyed as independent rows.
            builder.Entity<Installment>().OwnsMany(m => m.Payments, b =>
            {
                b.ToJson("Payments");
                b.OwnsMany(x => x.Payments);

            });

            // Document numbers are unique per app and financial year, so the same CustomId may
            // repeat in a new year or another app.
            builder.Entity<AccountDocument>()
                .HasIndex(p => new { p.AppId, p.FinancialYearId, p.CustomId })
                .IsUnique();
            // Object custom ids are unique per app only, with no year in the key.
            builder.Entity<AccountingObject>()
                .HasIndex(p => new { p.AppId, p.CustomId })
                .IsUnique();

            // TaxInfo columns are stored in the IntegratedApp table.
            builder.Entity<IntegratedApp>().OwnsOne(p => p.TaxInfo);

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
            // This block configures the same two relationships as the Restrict calls above, adding
            // the inverse collections; the delete behavior set there still applies, so a unit type
            // cannot be deleted while any material uses it as main unit or sub-unit.
            builder.Entity<Material>(entity =>
            {
                entity.HasOne(s => s.MaterialUnitType)
                    .WithMany(d=>d.Materials)
                    .HasForeignKey(d => d.MaterialUnitTypeId);
                entity.HasOne(s => s.SubUnitType)
                    .WithMany(d=>d.SubUnitMaterials)
                    .HasForeignKey(d => d.SubUnitTypeId);
            });
            // Two foreign keys point from a transfer to Warehouse, so cascade delete on both would
            // give SQL Server multiple cascade paths; Restrict blocks deleting a warehouse that
            // still appears as source or destination of any transfer.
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
