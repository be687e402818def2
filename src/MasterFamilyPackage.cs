/// <summary>
/// The goods of the MASTER1 family package tier: the beginner tier's goods with this tier's packageType.
/// </summary>
public class MasterFamilyPackage : BeginnerFamilyPackage {
	protected override FamilyPackageManager.TYPE packageType {
		get { return FamilyPackageManager.TYPE.MASTER1; }
	}
}
