/*
 * Extends the Identity user with an optional department link and a last e-mail error stored with a
 * maximum length of 1000.
 */
using System.ComponentModel.DataAnnotations;
using JALREVIO.Shared.Entities;
using Microsoft.AspNetCore.Identity;

namespace JALREVIO.Server.Identity;

public class ApplicationUser : IdentityUser
{
    public int? DepartmentId { get; set; }
    public Department? Department { get; set; }

    [MaxLength(1000)]
    public string? LastEmailError { get; set; }
}
