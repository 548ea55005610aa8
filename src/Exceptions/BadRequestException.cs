namespace SyreRel.API.Exceptions;

/// <summary>
/// A rule of the request was broken; Message carries the user-facing text.
/// </summary>
public class BadRequestException(string message) : Exception(message);
