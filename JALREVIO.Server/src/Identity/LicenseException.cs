/*
 * A subtype of InvalidOperationException that carries only a message, so callers can catch it
 * apart from other invalid operations.
 */
namespace JALREVIO.Server.Identity;

public class LicenseException(string message) : InvalidOperationException(message);
