// Stand-in of the game's Config for its rules on the server side: the one value GameRules reads (NumberPlateNumber's fallback).
namespace LorleMex
{
    internal static class Config
    {
        public const string AppName = "Cones";
    }
}
