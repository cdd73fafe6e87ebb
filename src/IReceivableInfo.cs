/// <summary>
/// Holds an IPlayer reference that is fixed once at construction.
/// </summary>
public class IReceivableInfo {
    public readonly IPlayer Player;

    public IReceivableInfo(IPlayer player) {
        Player = player;
    }
}
