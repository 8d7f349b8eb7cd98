/*
 * Logging contract through which DyClientPeer reports its messages at four levels.
 */
namespace DyGameClientLib
{
    public interface ILogger
    {
        void LogDebug(string message);
        void LogInfo(string message);
        void LogWarning(string message);
        void LogError(string message);
    }
}
