using JALREVIO.Server.Data;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

#nullable disable

namespace JALREVIO.Server.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240910142102_Initial_V1.0")]
    public partial class Initial_V10 : Microsoft.EntityFrameworkCore.Migrations.Migration { }
}
