/// <summary>The tutorial battle's interface: the wave gauge and buttons of the tower interface, on the tutorial prefab.</summary>
public class TutorialBattleInterface : TowerBattleInterface
{
}
