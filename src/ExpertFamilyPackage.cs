/// <summary>
/// The goods of the EXPERT family package tier: the beginner tier's goods with this tier's packageType.
/// </summary>
public class ExpertFamilyPackage : BeginnerFamilyPackage {
	protected override FamilyPackageManager.TYPE packageType {
		get { return FamilyPackageManager.TYPE.EXPERT; }
	}
}
