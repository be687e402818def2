/// <summary>
/// The goods of the MASTER2 family package tier: the beginner tier's goods with this tier's packageType.
/// </summary>
public class GrandMasterFamilyPackage : BeginnerFamilyPackage {
	protected override FamilyPackageManager.TYPE packageType {
		get { return FamilyPackageManager.TYPE.MASTER2; }
	}
}
