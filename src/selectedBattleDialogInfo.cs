// Which total the battle detail dialog lists: damage dealt, damage taken or healing.
public class selectedBattleDialogInfo {
	public enum Type {
		DAMAGE,
		HITEDDAMAGE,
		HEAL
	}
}
