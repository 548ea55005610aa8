/*
 * Declares a select-list response type that carries no members.
 */
namespace SyreRel.API.DTOs.Responses;

public class SelectListResponseDto;
