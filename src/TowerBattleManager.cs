/// <summary>
/// The challenge tower's battle as units know it (TowerBattleManager_20150104 runs it): an enemy that
/// sees the team while the map still scrolls stops the scroll, so the wave is fought where it met.
/// </summary>
public abstract class TowerBattleManager : AbstractBattleManager
{
	private bool isDetectStopRequested;

	public void enemyDetectMineCallback(UnitManager enemy)
	{
		if (bgScrollManager.isScrolling() && !isDetectStopRequested) {
			isDetectStopRequested = true;
			stopMapScrollSlowly(0.5f);
		} else if (!bgScrollManager.isScrolling()) {
			isDetectStopRequested = false;
		}
	}
}
