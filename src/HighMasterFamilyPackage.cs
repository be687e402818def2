/// <summary>
/// The goods of the HIGHMASTER family package tier: the beginner tier's goods with this tier's packageType.
/// </summary>
public class HighMasterFamilyPackage : BeginnerFamilyPackage {
	protected override FamilyPackageManager.TYPE packageType {
		get { return FamilyPackageManager.TYPE.HIGHMASTER; }
	}
}
