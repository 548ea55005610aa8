// Namespaces for the feature files that carry no usings of their own.
global using FluentValidation;
global using Mapster;
global using Microsoft.EntityFrameworkCore;
global using SyreRel.API.Abstractions;
global using SyreRel.API.Common;
global using SyreRel.API.Common.Model;
global using SyreRel.API.Data.Repository;
global using SyreRel.API.Entities;
global using SyreRel.API.Extensions;
global using SyreRel.API.Interfaces;
global using SyreRel.API.Models;
