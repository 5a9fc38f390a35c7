// The network groups of a multiplayer race's RPCs: cars spawned by the server and by the clients.
public enum NetworkGroup
{
    SpawnFromServer = 1,
    SpawnFromClient = 2
}
