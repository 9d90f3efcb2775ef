/*
 * Contract for a job that runs asynchronously for a given date.
 */
namespace JALREVIO.Server.Services.Cron
{
    public interface IRunDaily
    {
        Task Run(DateTime currentDate);
    }
}
