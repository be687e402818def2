/// <summary>
/// Named steps of the common tutorial: step 24 comes after the third stage is cleared.
/// </summary>
public static class TUTORIAL_SCRIPT
{
	public const TutorialFactory.TUTORIALSTEP STAGE3_CLEAR24 = TutorialFactory.TUTORIALSTEP.T24;
}
