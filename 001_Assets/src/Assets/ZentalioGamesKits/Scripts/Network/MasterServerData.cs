/// <summary>
/// Plain data classes that JSON is mapped into: master servers, each with its address info and the
/// game servers registered on it. A helper picks the master carrying the fewest games.
/// </summary>
public class InfoServer
{
    public string name;
    public string address;
    public int port;
}
public class GameServer
{
   public string guid;
    public string name;
    public string ip;
    public int port;
    public string comments;
    public int connected;
    public int limit;
    public InfoServer myMaster;
}
public class MasterServerData
{
    public InfoServer masterserver;
    public GameServer[] games;
    public MasterServerData()
    {
        games = null;
    }
}
public class AllMasterServerData
{
    public MasterServerData[] masterservers;
    public AllMasterServerData()
    {
    }
    public MasterServerData GetLessLoad()
    {
        // With no masters there is nothing to choose, so the caller gets null.
        if (masterservers == null || masterservers.Length == 0) return null;
        MasterServerData min = masterservers[0];
        for (int i = 1; i < masterservers.Length; i++) {
            // A null games array counts as zero. Only a strictly smaller count replaces the
            // current pick, so ties keep the earlier master; counts 3, 1, 1 select the second
            // entry.
            if ((min.games == null ? 0 : min.games.Length) > (masterservers[i].games == null ? 0 : masterservers[i].games.Length))
            {
                min = masterservers[i];
            }
        }
        return min;
    }
}
