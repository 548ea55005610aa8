/*
 * Manages material unit types stored in ApplicationDbContext. Create and update first check that
 * any given parent exists. Reads return top-level units and reach their children through Mapster
 * projection. ToggleAsync flips a soft-delete flag, and DeleteAsync removes a row only when no
 * child unit or material refers to it. Each missing-row or invalid-parent case throws
 * BadRequestException, and each write is committed by its own SaveChangesAsync call.
 */
using Mapster;
using Microsoft.EntityFrameworkCore;
using SyreRel.API.Data;
using SyreRel.API.Exceptions;
using SyreRel.API.Interfaces;
using SyreRel.Api.DTOs.Requests.MaterialUnitType;

namespace SyreRel.API.Services
{
    public class MaterialUnitService(ApplicationDbContext context) : IMaterialUnitService
    {
        public async Task<Entities.AccountingObjects.Materials.MaterialUnitType> CreateAsync(CreateMaterialUnitTypeRequest request)
        {
            ArgumentNullException.ThrowIfNull(request);
            // Validation runs before mapping, so an unknown ParentId is rejected before anything
            // is added to the context.
            await ValidateAsync(request);

            var materialUnitType = request.Adapt<Entities.AccountingObjects.Materials.MaterialUnitType>();

            context.MaterialUnitTypes.Add(materialUnitType);
            await context.SaveChangesAsync();

            return materialUnitType;
        }

        public async Task UpdateAsync(UpdateMaterialUnitTypeRequest request)
        {
            ArgumentNullException.ThrowIfNull(request);
            // Update is validated through the create overload, so only the parent check runs; a
            // unit cannot be its own parent.
            await ValidateAsync(request);
            // This check comes after the parent lookup, so a ParentId equal to Id that names an
            // existing row passes validation and is caught only here.
            if (request.ParentId == request.Id)
                throw new BadRequestException("کد سرگروه صحیح نمی باشد");

            var oldMaterialUnitType = await context.MaterialUnitTypes.FirstOrDefaultAsync(x => x.Id == request.Id);
            if (oldMaterialUnitType == null)
                throw new BadRequestException("اطلاعات واحد کالا یافت نشد");

            // Mapster copies the request onto the tracked entity, so SaveChangesAsync writes the
            // changed columns without an explicit Update call.
            request.Adapt(oldMaterialUnitType);

            await context.SaveChangesAsync();
        }

        public async Task<IEnumerable<GetMaterialUnitTypeResponse>> GetAsync()
        {
            // Only top-level units with a null ParentId are selected, soft-deleted ones included,
            // and children come through the Children navigation rather than as separate rows.
            var result = await context.MaterialUnitTypes.Where(x => x.ParentId == null)
                .Include(x => x.Children)
                .ProjectToType<GetMaterialUnitTypeResponse>()
                .ToListAsync();

            return result;
        }

        public async Task<GetMaterialUnitTypeResponse> GetByIdAsync(int id)
        {
            // Any unit is found by Id, soft-deleted or not, and Children is not loaded.
            var result = await context.MaterialUnitTypes.FirstOrDefaultAsync(x => x.Id == id);

            if (result == null)
                throw new BadRequestException("اطلاعات واحد کالا یافت نشد");

            return result.Adapt<GetMaterialUnitTypeResponse>();
        }

        public async Task<IEnumerable<GetMaterialUnitTypeSelectListResponse>> GetSelectListAsync()
        {
            // Unlike GetAsync, soft-deleted units are left out here, though the IsDelete filter
            // applies only to the top-level rows.
            var result = await context.MaterialUnitTypes
                .Where(x => x.ParentId == null && !x.IsDelete)
                .Include(x => x.Children)
                .ProjectToType<GetMaterialUnitTypeSelectListResponse>()
                .ToListAsync();

            return result;
        }

        public async Task ToggleAsync(int id)
        {
            var materialUnitType = await context.MaterialUnitTypes.FirstOrDefaultAsync(x => x.Id == id);
            if (materialUnitType == null)
                throw new BadRequestException("اطلاعات واحد کالا یافت نشد");

            // Flipping the flag makes this a reversible soft delete: the row is kept, and a second
            // call restores it.
            materialUnitType.IsDelete = !materialUnitType.IsDelete;
            await context.SaveChangesAsync();
        }

        public async Task DeleteAsync(int id)
        {
            // Both collections are loaded so the checks below see the referring rows, and
            // soft-deleted children still count.
            var materialUnitType = await context.MaterialUnitTypes.Include(x => x.Materials).Include(x => x.Children)
                .FirstOrDefaultAsync(x => x.Id == id);
            if (materialUnitType == null)
                throw new BadRequestException("اطلاعات واحد کالا یافت نشد");

            if (materialUnitType.Children.Any())
                throw new BadRequestException("ابتدا اقدام به حذف مواردی کنید که این واحد کالا به عنوان گروه اصلی در آن استفاده شده است");

            if (materialUnitType.Materials.Any())
                throw new BadRequestException("اطلاعات این واحد کالا در کدینگ خدمات استفاده شده و قابل حذف نمی باشد");

            // Removed only after the checks: materials hold the unit through a restricted key, so
            // removing it first would fail before the checks could answer.
            context.MaterialUnitTypes.Remove(materialUnitType);
            await context.SaveChangesAsync();
        }


        private async Task ValidateAsync(CreateMaterialUnitTypeRequest request)
        {
            // A null ParentId marks a top-level unit and needs no query, and the existence check
            // ignores IsDelete, so a soft-deleted unit can still be a parent.
            if (request.ParentId != null)
            {
                var parentExists = await context.MaterialUnitTypes.AnyAsync(x => x.Id == request.ParentId.Value);
                if (!parentExists)
                    throw new BadRequestException("کد سرگروه صحیح نمی باشد");
            }
        }
    }
}
