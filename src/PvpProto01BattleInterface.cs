/// <summary>The interface of the prototype PvP battle: the PvP interface on its own prefab.</summary>
public class PvpProto01BattleInterface : PvpBattleInterface
{
}
