/*
 * Returns a Serilog logger enriched with the calling member, source file path and line number. The
 * compiler fills these in through caller-info attributes when Here() is called without arguments.
 */
using System.Runtime.CompilerServices;
using Serilog;
using ILogger = Serilog.ILogger;

namespace JALREVIO.Server.Helpers;

public static class LoggerExtensions
{
    public static ILogger Here(
        this ILogger logger,
        [CallerMemberName] string memberName = "",
        [CallerFilePath] string sourceFilePath = "",
        [CallerLineNumber] int sourceLineNumber = 0)
    {
        return logger
            .ForContext("MemberName", memberName)
            .ForContext("FilePath", sourceFilePath)
            .ForContext("LineNumber", sourceLineNumber);
    }
}
