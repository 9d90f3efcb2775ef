// Namespaces the report handlers use without using lines of their own.
global using JALREVIO.Server.Data;
global using JALREVIO.Shared.DTOs;
global using JALREVIO.Shared.Entities;
global using JALREVIO.Shared.FileEntries;
global using Microsoft.EntityFrameworkCore;
global using DTOs = JALREVIO.Shared.DTOs;
