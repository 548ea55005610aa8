/*
 * Models an operation outcome as a success flag plus error text; static factories build plain or
 * data-carrying results, and IsFailure is just the negation of IsSuccess.
 */
namespace SyreRel.API.Common;

public class Result
{
    protected Result(bool isSuccess, string error)
    {
        // A success that carries a non-blank error throws, but a failure with an empty error
        // passes.
        if (isSuccess && !string.IsNullOrWhiteSpace(error))
            throw new ArgumentException("Invalid error", nameof(error));

        IsSuccess = isSuccess;
        ErrorMessage = error;
    }

    public bool IsSuccess { get; }

    public bool IsFailure => !IsSuccess;

    public string ErrorMessage { get; }

    public static Result Success() => new(true, string.Empty);

    public static Result Failure(string error) => new(false, error);

    public static Result<TData> Success<TData>(TData data) => new(data, true, string.Empty);

    public static Result<TData> Failure<TData>(string error) => new(default, false, error);
}

public partial class Result<TData> : Result
{
    public TData Data { get; set; }
}
