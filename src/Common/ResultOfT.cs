/*
 * Adds a constructor to Result<TData> that stores the data next to the base class's success flag
 * and error.
 */
namespace SyreRel.API.Common;

public partial class Result<TData>
{
    internal Result(TData? data, bool isSuccess, string error) : base(isSuccess, error)
    {
        Data = data!;
    }
}
