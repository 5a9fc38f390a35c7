// Stand-in of the Google Play Games plugin for Unity (GPGS 0.9.x): the types the game's GPGS fragments name; never signed in, nothing to call.
namespace GooglePlayGames.BasicApi
{
    public enum CommonStatusCodes
    {
    }

    public enum ResponseStatus
    {
    }

    public class PlayerStats
    {
    }
}

namespace GooglePlayGames.BasicApi.Events
{
    public interface IEvent
    {
    }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Invitation
    {
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public interface ISavedGameClient
    {
    }
}

namespace GooglePlayGames.OurUtils
{
    public static class PlatformUtils
    {
    }
}

namespace GooglePlayGames.Native.PInvoke
{
    public abstract class PlatformConfiguration
    {
    }
}

namespace GooglePlayGames.Native.Cwrapper
{
    public static class Types
    {
    }

    public static class TurnBasedManager
    {
    }
}
