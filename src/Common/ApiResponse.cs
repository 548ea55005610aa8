using System.Net;

namespace SyreRel.API.Common;

public class ApiResponse : IResult
{
    /* if you wanna create an ApiResponse with a simple message
       in the first you should send a message in a parameter when
       you return an ApiResponse.
       then for example you can return ApiResponse("You're not Authorized.", HttpStatusCode.Unauthorized);

       if you wanna create an ApiResponse with a list of errors
       you should send that list when you return ApiResponse.
       then for example you can return ApiResponse(errors); */

    public ApiResponse(string message, HttpStatusCode status = HttpStatusCode.OK)
    {
        // Only an OK status keeps the text as Message; any other status turns it into the single
        // entry of Errors, leaving Message null.
        if (status == HttpStatusCode.OK)
            Message = message;
        else
            Errors = [message];
        StatusCode = (int)status;
    }
    
    public ApiResponse(object data)
    {
        Data = data;
        StatusCode = 200;
    }
    
    public ApiResponse(object data, string message)
    {
        Data = data;
        StatusCode = 200;
        Message = message;
    }

    /// <summary>
    /// A bare error list always answers 400, so use the full constructor when another status is
    /// needed.
    /// </summary>
    public ApiResponse(string[] errors)
    {
        Errors = errors;
        StatusCode = (int)HttpStatusCode.BadRequest;
    }

    public ApiResponse(string message, HttpStatusCode status, string[] errors, object data)
    {
        Message = message;
        StatusCode = (int)status;
        Errors = errors;
        Data = data;
    }

    public string Message { get; set; }
    public int StatusCode { get; set; }
    /// <summary>
    /// Defaults to an empty array so clients can read Errors without a null check; the full
    /// constructor can still set it to null.
    /// </summary>
    public string[] Errors { get; set; } = [];
    public object Data { get; set; }
    /// <summary>
    /// Only the body is written as JSON; StatusCode is serialized as a field and is not applied to
    /// the HTTP response status.
    /// </summary>
    public async Task ExecuteAsync(HttpContext httpContext)
    {
        await httpContext.Response.WriteAsJsonAsync(this);
    }
}
