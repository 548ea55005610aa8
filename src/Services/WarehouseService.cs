/*
 * Manages warehouses and the stock of each material held in each warehouse through one EF Core
 * context. It covers create, read, update and delete for warehouse rows, raising and lowering
 * InventoryCount on WareHouseMaterials rows, stock inquiries, and a log of WarehouseTransaction
 * rows. Each stock-changing method adjusts the count, stages a log row through
 * AddWareHouseTransactionAsync, and saves both in one SaveChangesAsync.
 * RollBackWareHouseOperationAsync reads the logged rows back, deletes them and replays each in
 * reverse through the increase and decrease methods with logging off. Failures surface as
 * BadRequestException.
 */
using System.Runtime.CompilerServices;
using Mapster;
using Microsoft.EntityFrameworkCore;
using SyreRel.API.Common;
using SyreRel.API.Data;
using SyreRel.API.DTOs.Requests.WareHouse;
using SyreRel.API.Entities.AccountingObjects.Warehouses;
using SyreRel.API.Exceptions;
using SyreRel.Api.DTOs.Requests.Material;
using SyreRel.Api.Interfaces;
using SyreRel.API.DTOs.Requests.Material;
using SyreRel.API.DTOs.Responses.WareHouse;

namespace SyreRel.Api.Services;

/// <summary>
/// Every method works on the one injected context, so anything a call stages is written by the next
/// SaveChangesAsync on that context.
/// </summary>
public class WarehouseService(ApplicationDbContext context) : IWarehouseService
{
	private readonly ApplicationDbContext _context = context;

	/// <summary>
	/// Mapster maps the DTO onto a new entity, which is saved at once, so the returned entity
	/// reflects the stored state, including any key the database assigns.
	/// </summary>
	public async Task<Warehouse> AddAsync(CreateWareHouseDto createWareHouseDto)
	{
		var wareHouse = createWareHouseDto.Adapt<Warehouse>();

		await _context.Warehouse.AddAsync(wareHouse);
		await _context.SaveChangesAsync();

		return wareHouse;
	}

	public async Task UpdateAsync(EditWareHouseDto editWareHouseDto)
	{
		// FindAsync returns an already tracked instance if there is one and otherwise loads it.
		// Mapster then copies the DTO onto that tracked instance, so the change tracker sees the
		// edits and the save writes them.
		var wareHouse = await this._context.Warehouse.FindAsync(editWareHouseDto.Id);

		if (wareHouse == null)
			throw new BadRequestException("اطلاعات انبار یافت نشد");

		editWareHouseDto.Adapt(wareHouse);

		await _context.SaveChangesAsync();
	}

	public async Task<IEnumerable<WareHouseResponse>> GetAsync(GetWareHouseParams getWareHouseParams)
	{
		// An unscoped query is refused: at least one of clinic, office or department must be
		// given. Each supplied filter narrows the query further, so the filters combine with AND.
		// For example, DepartmentId 4 with Name "main" returns only department-4 warehouses whose
		// Title contains "main".
		if (getWareHouseParams.ClinicId == null && getWareHouseParams.OfficeId == null && getWareHouseParams.DepartmentId == null)
			throw new BadRequestException("ارسال حداقل یک پارامتر الزامی می باشد");

		IQueryable<Warehouse> wareHouses = _context.Warehouse.AsQueryable();

		if (getWareHouseParams.DepartmentId != null)
			wareHouses = wareHouses.Where(x => x.DepartmentId == getWareHouseParams.DepartmentId);

		if (getWareHouseParams.ClinicId != null)
			wareHouses = wareHouses.Where(x => x.ClinicId == getWareHouseParams.ClinicId);

		if (getWareHouseParams.OfficeId != null)
			wareHouses = wareHouses.Where(x => x.OfficeId == getWareHouseParams.OfficeId);

		if (!string.IsNullOrWhiteSpace(getWareHouseParams.Name))
			wareHouses = wareHouses.Where(x => x.Title.Contains(getWareHouseParams.Name!));

		// Filtering runs in the database, and only the resulting list is mapped in memory.
		var getWareHouseList = await wareHouses.ToListAsync();

		return getWareHouseList.Adapt<IEnumerable<WareHouseResponse>>();
	}

	public async Task<WareHouseResponse> GetByIdAsync(int id)
	{
		// A missing id is reported as a bad request rather than returned as null.
		var wareHouse = await this._context.Warehouse.FindAsync(id);
		if (wareHouse == null)
			throw new BadRequestException("اطلاعات انبار یافت نشد");

		return wareHouse.Adapt<WareHouseResponse>();
	}

	public async Task DeleteAsync(int id)
	{
		// The Includes load the transfers where the warehouse is source or destination, plus its
		// purchase and sale factors, for the check below. A warehouse referenced by any of them
		// cannot be deleted.
		var wareHouse = await _context.Warehouse.Include(warehouse => warehouse.WarehouseTransferOfDestination)
												.Include(warehouse => warehouse.WarehouseTransferOfSource)
												.Include(warehouse => warehouse.PurchaseFactors)
												.Include(warehouse => warehouse.SaleFactors)
												.FirstOrDefaultAsync(x => x.Id == id);
		if (wareHouse == null)
			throw new BadRequestException("اطلاعات انبار یافت نشد");

		if (wareHouse.WarehouseTransferOfDestination.Any() || wareHouse.WarehouseTransferOfSource.Any()
																												|| wareHouse.PurchaseFactors.Any()
																												|| wareHouse.SaleFactors.Any())
			throw new BadRequestException("اطلاعات  این انبار در برنامه استفاده شده است و قابل حذف نمی باشد");

		_context.Warehouse.Remove(wareHouse);
		await _context.SaveChangesAsync();
	}

	/// <summary>
	/// Subtracts SubUnitCount from one warehouse's stock of one material. Short stock fails unless
	/// ignoreInventoryCountValidation is set. ignoreTransaction suppresses the log row.
	/// </summary>
	public async Task DecreaseMaterialInventoryCountAsync(UpdateMaterialInventoryCountDto updateInventory, bool ignoreInventoryCountValidation = false, bool ignoreTransaction = false, bool isPurchaseFactor = false)
	{
		var wareHouseMaterial = await _context.WareHouseMaterials.Include(x => x.Material)
																	.ThenInclude(material => material.SubUnitType)
																	.ThenInclude(material => material!.Parent)
																	.FirstOrDefaultAsync(x => x.MaterialId == updateInventory.MaterialId && x.WarehouseId == updateInventory.WareHouseId);

		// This is loaded only to put the material's name into the error message, and it may be
		// null, hence the null-conditional.
		var material = await _context.Materials.FindAsync(updateInventory.MaterialId);

		if (wareHouseMaterial == null)
			throw new BadRequestException("مواد مصرفی  " + material?.Name + " در سیستم انبارداری این بخش به ثبت نرسیده است ");

		var subUnitCount = updateInventory.SubUnitCount;
		if (!ignoreInventoryCountValidation && wareHouseMaterial.InventoryCount < subUnitCount)
			throw new BadRequestException("موجودی کالا کافی نمی باشد");

		wareHouseMaterial.InventoryCount -= subUnitCount;

		// The result is clamped at zero, which only matters when validation was skipped. For
		// example, stock 2 minus 5 gives 0, while the logged Outgoing Count stays 5.
		wareHouseMaterial.InventoryCount = wareHouseMaterial.InventoryCount < 0 ? 0 : wareHouseMaterial.InventoryCount;

		if (!ignoreTransaction)
		{
			// CurrentInventory records the stock after the change, so the log row has to be built
			// after the subtraction.
			await AddWareHouseTransactionAsync(new AddWareHouseTransactionDto
			{
				TransactionType = WareHouseTransactionType.Outgoing,
				Count = updateInventory.SubUnitCount,
				MaterialId = updateInventory.MaterialId,
				PurchaseFactorId = updateInventory.PurchaseFactorId,
				ReceptionId = updateInventory.ReceptionId,
				WareHouseId = updateInventory.WareHouseId,
				WareHouseTransferId = updateInventory.WareHouseTransferId,
				SaleFactorId = updateInventory.SaleFactorId,
				CurrentInventory = wareHouseMaterial.InventoryCount,
				WareHouseReleaseId = updateInventory.WareHouseReleaseId,
				UnitPrice = updateInventory.UnitPrice
			});
		}


		// One save persists the stock change and the staged log row together.
		await _context.SaveChangesAsync();
	}

	/// <summary>
	/// Adds stock, creating the warehouse-material row the first time that material arrives in that
	/// warehouse. The new row starts at the received count and is given no order limit here.
	/// </summary>
	public async Task IncreaseMaterialInventoryCountAsync(UpdateMaterialInventoryCountDto updateInventory, bool ignoreTransaction = false, bool isPurchaseFactor = false)
	{
		var wareHouseMaterial = await _context.WareHouseMaterials.Include(x => x.Material)
																							.ThenInclude(material => material.SubUnitType)
																							.ThenInclude(material => material!.Parent)
																							.FirstOrDefaultAsync(x => x.MaterialId == updateInventory.MaterialId && x.WarehouseId == updateInventory.WareHouseId);
		var subUnitCount = updateInventory.SubUnitCount;

		if (wareHouseMaterial == null)
		{
			wareHouseMaterial = new WareHouseMaterials
			{
				WarehouseId = updateInventory.WareHouseId,
				MaterialId = updateInventory.MaterialId,
				InventoryCount = subUnitCount
			};
			_context.WareHouseMaterials.Add(wareHouseMaterial);
		}
		else
		{
			wareHouseMaterial.InventoryCount += subUnitCount;
		}

		if (!ignoreTransaction)
		{
			// Unlike the decrease path, this log row carries CreateDate from the request and no
			// UnitPrice.
			await AddWareHouseTransactionAsync(new AddWareHouseTransactionDto
			{
				TransactionType = WareHouseTransactionType.Incoming,
				Count = subUnitCount,
				MaterialId = updateInventory.MaterialId,
				PurchaseFactorId = updateInventory.PurchaseFactorId,
				ReceptionId = updateInventory.ReceptionId,
				WareHouseId = updateInventory.WareHouseId,
				WareHouseTransferId = updateInventory.WareHouseTransferId,
				SaleFactorId = updateInventory.SaleFactorId,
				CurrentInventory = wareHouseMaterial.InventoryCount,
				WareHouseReleaseId = updateInventory.WareHouseReleaseId,
				CreateDate = updateInventory.CreateDate
			});
		}


		await _context.SaveChangesAsync();
	}

	/// <summary>
	/// Takes Count from all of a department's warehouses combined rather than from a single
	/// warehouse. The combined total is checked first, so short stock fails before any row is
	/// changed.
	/// </summary>
	public async Task DecreaseMaterialInventoryCountByDepartmentAsync(UpdateMaterialInventoryCountByDepartmentDto updateInventory, bool ignoreTransaction = false, bool isPurchaseFactor = false)
	{
		var warehouseMaterials = await _context.WareHouseMaterials.Include(x => x.Material)
																	.ThenInclude(material => material.SubUnitType)
																	.ThenInclude(material => material!.Parent)
																	.Where(x => x.MaterialId == updateInventory.MaterialId
																				&& x.Warehouse.DepartmentId == updateInventory.DepartmentId)
																	.ToListAsync();

		var material = await _context.Materials.FindAsync(updateInventory.MaterialId);

		if (warehouseMaterials == null || !warehouseMaterials.Any())
			throw new BadRequestException("مواد مصرفی  " + material?.Name + " در سیستم انبارداری این بخش به ثبت نرسیده است ");

		var subUnitCount = updateInventory.Count;

		var totalInventoryCount = warehouseMaterials.Sum(x => x.InventoryCount);

		if (totalInventoryCount < subUnitCount)
			throw new BadRequestException($"موجودی مواد مصرفی {material?.Name} کافی نمی باشد ");

		// Warehouses are drained in the order the query returned them, each one emptied until the
		// remainder fits in one. Example: stocks 3, 0, 5 with Count 6. The total of 8 passes, and
		// the first warehouse gives 3 (logged 3, remainder 3). The empty one is skipped, and the
		// third goes from 5 to 2 (logged 3) before the loop breaks.
		foreach (var warehouseMaterial in warehouseMaterials.Where(x => x.InventoryCount > 0))
		{
			if (warehouseMaterial.InventoryCount >= subUnitCount)
			{
				warehouseMaterial.InventoryCount -= subUnitCount;

				if (!ignoreTransaction)
				{
					await AddWareHouseTransactionAsync(new AddWareHouseTransactionDto
					{
						TransactionType = WareHouseTransactionType.Outgoing,
						Count = subUnitCount,
						MaterialId = updateInventory.MaterialId,
						ReceptionId = updateInventory.ReceptionId,
						WareHouseId = warehouseMaterial.WarehouseId,
						CurrentInventory = warehouseMaterial.InventoryCount
					});
				}

				break;
			}
			else
			{
				if (warehouseMaterial.InventoryCount != 0)
				{
					// The amount taken is kept before zeroing so that the log row can record it.
					var pickingCount = warehouseMaterial.InventoryCount;
					subUnitCount -= warehouseMaterial.InventoryCount;

					warehouseMaterial.InventoryCount = 0;

					if (!ignoreTransaction)
					{
						await AddWareHouseTransactionAsync(new AddWareHouseTransactionDto
						{
							TransactionType = WareHouseTransactionType.Outgoing,
							Count = pickingCount,
							MaterialId = updateInventory.MaterialId,
							ReceptionId = updateInventory.ReceptionId,
							WareHouseId = warehouseMaterial.WarehouseId,
							CurrentInventory = warehouseMaterial.InventoryCount
						});
					}
				}

				if (subUnitCount == 0)
					break;
			}
		}

		await _context.SaveChangesAsync();
	}

	/// <summary>
	/// Casting to decimal? makes a sum over no rows come back as null instead of throwing, and that
	/// null becomes 0.
	/// </summary>
	public async ValueTask<decimal> InventoryInquiryByDepartmentAsync(int materialId, int departmentId)
	{
		var result = await _context.WareHouseMaterials.Where(x => x.Warehouse.DepartmentId == departmentId && x.MaterialId == materialId)
													.SumAsync(x => (decimal?)x.InventoryCount);

		return result ?? 0;
	}

	public async ValueTask<decimal> InventoryInquiryByWareHouseAsync(int materialId, int wareHouseId)
	{
		// A warehouse with no row for the material reports 0.
		var wareHouseMaterial = await _context.WareHouseMaterials.FirstOrDefaultAsync(x => x.WarehouseId == wareHouseId && x.MaterialId == materialId);
		return wareHouseMaterial?.InventoryCount ?? 0;
	}

	public async ValueTask<decimal> InventoryInquiryByCentersAsync(int materialId, int? wareHouseId = null)
	{
		// With a warehouse id, this reads that one row's count. Without one, it sums the material
		// across every warehouse, using the same nullable-sum pattern so that no rows gives 0.
		if (wareHouseId != null)
		{
			var result = await _context.WareHouseMaterials.Where(x => x.MaterialId == materialId && x.WarehouseId == wareHouseId)
														.Select(x => new { InventoryCount = x.InventoryCount })
														.FirstOrDefaultAsync();

			return result?.InventoryCount ?? 0;
		}
		else
		{
			var result = await _context.WareHouseMaterials.Where(x => x.MaterialId == materialId)
				.SumAsync(x => (decimal?)x.InventoryCount);
			return result ?? 0;
		}
	}

	public async Task<IEnumerable<int>> WareHousesReachedOrderLimitAsync(int materialId, int? clinicId, int? officeId)
	{
		// Finds stock rows of the material at or below their OrderLimit within the given clinic
		// and office; rows with no OrderLimit are excluded. The returned Ids belong to the
		// WareHouseMaterials rows, not to the warehouses.
		var wareHouseMaterial = await _context.WareHouseMaterials.Where(x => x.MaterialId == materialId && x.Warehouse.ClinicId == clinicId &&
																																					 x.Warehouse.OfficeId == officeId &&
																																					 x.OrderLimit != null &&
																																					 x.InventoryCount <= x.OrderLimit)
																															.Select(x => x.Id)
																															.ToListAsync();

		return wareHouseMaterial;
	}

	public async Task AddWareHouseTransactionAsync(AddWareHouseTransactionDto warehouseTransaction, bool saveNow = false)
	{

		// The row is only staged unless saveNow is true. The inventory methods rely on this and
		// persist it with their own stock change.
		var dto = warehouseTransaction.Adapt<WarehouseTransaction>();
		await _context.WarehouseTransactions.AddAsync(dto);

		if (saveNow)
			await _context.SaveChangesAsync();

	}

	public async Task RollBackWareHouseOperationAsync(RollbackWarehouseOperationDto request)
	{
		// Selects every logged movement for the material whose reception, purchase factor, sale
		// factor, transfer and release ids all equal the request's.
		var transactionList = await _context.WarehouseTransactions.Where(x => x.MaterialId == request.MaterialId && x.ReceptionId == request.ReceptionId
																														&& x.PurchaseFactorId == request.PurchaseFactorId
																														&& x.SaleFactorId == request.SaleFactorId
																														&& x.WareHouseTransferId == request.WareHouseTransferId
																														&& x.WareHouseReleaseId == request.WareHouseReleaseId)
															.ToListAsync();

		// The logged rows are removed, and the calls below pass ignoreTransaction, so the undo
		// writes no new log rows.
		_context.WarehouseTransactions.RemoveRange(transactionList);

		foreach (var transaction in transactionList)
		{
			// An Outgoing row is put back with an increase. Any other row is taken off with a
			// decrease that skips the stock check, so stock already used is clamped at zero
			// instead of failing the rollback.
			if (transaction.TransactionType == WareHouseTransactionType.Outgoing)
			{
				await IncreaseMaterialInventoryCountAsync(new UpdateMaterialInventoryCountDto
				{
					MaterialId = transaction.MaterialId,
					WareHouseId = transaction.WareHouseId,
					SubUnitCount = transaction.Count,
					ReceptionId = request.ReceptionId,
					PurchaseFactorId = request.PurchaseFactorId,
					SaleFactorId = request.SaleFactorId,
					WareHouseTransferId = request.WareHouseTransferId,
					WareHouseReleaseId = request.WareHouseReleaseId,
				}, true, true);
			}
			else
			{
				await DecreaseMaterialInventoryCountAsync(new UpdateMaterialInventoryCountDto
				{
					MaterialId = transaction.MaterialId,
					WareHouseId = transaction.WareHouseId,
					SubUnitCount = transaction.Count,
					ReceptionId = request.ReceptionId,
					PurchaseFactorId = request.PurchaseFactorId,
					SaleFactorId = request.SaleFactorId,
					WareHouseTransferId = request.WareHouseTransferId,
					WareHouseReleaseId = request.WareHouseReleaseId,
				}, true, true, true);
			}
		}

		// Each inventory call already saves, which also persists the removals; this final save
		// writes anything still pending.
		await _context.SaveChangesAsync();
	}

}
