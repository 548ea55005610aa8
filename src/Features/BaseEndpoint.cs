/*
 * Gives endpoint classes shared helpers that wrap each response body in ApiResponse and return it
 * through TypedResults, so success and error replies share one shape.
 */
using System.Net;
using FluentValidation.Results;
using SyreRel.API.Common;

namespace SyreRel.API.Features;
public abstract class BaseEndpoint
{
    protected IResult Ok(string message)
    {
        return TypedResults.Ok(new ApiResponse(message, HttpStatusCode.OK));
    }

    protected IResult Ok(object data)
    {
        return TypedResults.Ok(new ApiResponse(data));
    }
    
    protected IResult BadRequest(string message)
    {
        return TypedResults.BadRequest(new ApiResponse(message, HttpStatusCode.BadRequest));
    }
    
    protected IResult BadRequest(string[] message)
    {
        return TypedResults.BadRequest(new ApiResponse(message));
    }
    
    protected IResult BadRequest(ValidationResult result)
    {
        // Flattens FluentValidation failures to their messages and reuses the string-array
        // overload, so clients get an array of error texts.
        return BadRequest(result.Errors.Select(x => x.ErrorMessage).ToArray());
    }

    protected IResult Unauthorized()
    {
        return TypedResults.Unauthorized();
    }
}
