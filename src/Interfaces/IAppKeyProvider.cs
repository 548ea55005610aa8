/*
 * Supplies newly generated application keys as strings through one method.
 */
namespace SyreRel.API.Interfaces;

public interface IAppKeyProvider
{
    string GenerateKey();
}
