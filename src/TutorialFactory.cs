/// <summary>
/// The steps of each tutorial that TutorialManager runs and stores as ints (in PlayerPrefs), and the
/// step content it shows. A step counts as done at or past the TUTOEND of its kind. No step content
/// of this client is known, so no step has a model and TutorialManager opens no dialog for it.
/// </summary>
public class TutorialFactory
{
	/// <summary>
	/// Names the callers use for the tutorial kinds of TutorialManager: the newbie tutorial, which
	/// holds the first battle, is its COMMON kind.
	/// </summary>
	public static class TUTORIALTYPE
	{
		public const TutorialManager.TUTORIAL_TYPE NEWBIE = TutorialManager.TUTORIAL_TYPE.COMMON;
		public const TutorialManager.TUTORIAL_TYPE First_Battle = TutorialManager.TUTORIAL_TYPE.COMMON;
	}

	/// <summary>Steps of the newbie tutorial; the numbers are those stored and logged per step.</summary>
	public enum TUTORIALSTEP
	{
		T0, T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17, T18, T19, T20, T21, T22, T23, T24, T25, T26, T27, T28, T29, T30, T31, T32, T33, T34, T35, T36, T37, T38, T39, T40, T41, T42, T43, T44, T45, T46, T47,
		TUTOEND,
	}

	public enum SLOTOPEN4STEP
	{
		TUTO0, TUTO1, TUTO2, TUTO3,
		TUTOEND,
	}

	public enum SLOTOPEN5STEP
	{
		TUTO0, TUTO1, TUTO2,
		TUTOEND,
	}

	public enum MISSIONSTEP
	{
		TUTO0, TUTO1, TUTO2, TUTO3, TUTO4,
		TUTOEND,
	}

	public enum RAIDSTEP
	{
		TUTO0, TUTO1, TUTO2, TUTO3, TUTO4, TUTO5, TUTO6, TUTO7, TUTO8, TUTO9, TUTO10,
		TUTOEND,
	}

	public enum CHALLENGETOWERSTEP
	{
		TUTO0, TUTO1, TUTO2, TUTO3,
		TUTOEND,
	}

	public enum PVPSTEP
	{
		TUTO0, TUTO1, TUTO2, TUTO3, TUTO4, TUTO5, TUTO6, TUTO7, TUTO8, TUTO9, TUTO10, TUTO11,
		TUTOEND,
	}

	public enum DAILYSTEP
	{
		TUTO0,
		TUTOEND,
	}

	public enum BLACKMARKETSTEP
	{
		TUTO0, TUTO1, TUTO2,
		TUTOEND,
	}

	public enum DEFEATSTEP
	{
		TUTO0, TUTO1,
		TUTOEND,
	}

	public enum DEFEAT2STEP
	{
		TUTO0, TUTO1, TUTO2,
		TUTOEND,
	}

	public enum DEFEAT3STEP
	{
		TUTO0, TUTO1, TUTO2,
		TUTOEND,
	}

	public enum DEFEAT4STEP
	{
		TUTO0, TUTO1,
		TUTOEND,
	}

	public enum DEFEATCOMPLETE1STEP
	{
		TUTO0, TUTO1,
		TUTOEND,
	}

	public enum DEFEATCOMPLETE2STEP
	{
		TUTO0, TUTO1,
		TUTOEND,
	}

	public enum TRAININGSTEP
	{
		TUTO0, TUTO1, TUTO2, TUTO3, TUTO4, TUTO5, TUTO6, TUTO7, TUTO8,
		TUTOEND,
	}

	public enum EQUIPMENTSTEP
	{
		TUTO0, TUTO1, TUTO2, TUTO3,
		TUTOEND,
	}

	public enum GUIDESTEP
	{
		TUTO0, TUTO1, TUTO2,
		TUTOEND,
	}

	public static TutorialModel getTutorialModel(TUTORIALSTEP step)
	{
		return null;
	}

	public static TutorialModel getSLOTOPEN4Model(SLOTOPEN4STEP step)
	{
		return null;
	}

	public static TutorialModel getSLOTOPEN5Model(SLOTOPEN5STEP step)
	{
		return null;
	}

	public static TutorialModel getMISSIONModel(MISSIONSTEP step)
	{
		return null;
	}

	public static TutorialModel getRAIDModel(RAIDSTEP step)
	{
		return null;
	}

	public static TutorialModel getCHALLENGETOWERModel(CHALLENGETOWERSTEP step)
	{
		return null;
	}

	public static TutorialModel getPVPModel(PVPSTEP step)
	{
		return null;
	}

	public static TutorialModel getDAILYModel(DAILYSTEP step)
	{
		return null;
	}

	public static TutorialModel getBLACKMARKETModel(BLACKMARKETSTEP step)
	{
		return null;
	}

	public static TutorialModel getDEFEATModel(DEFEATSTEP step)
	{
		return null;
	}

	public static TutorialModel getDEFEAT2Model(DEFEAT2STEP step)
	{
		return null;
	}

	public static TutorialModel getDEFEAT3Model(DEFEAT3STEP step)
	{
		return null;
	}

	public static TutorialModel getDEFEAT4Model(DEFEAT4STEP step)
	{
		return null;
	}

	public static TutorialModel getDEFEATCOMPLETE1Model(DEFEATCOMPLETE1STEP step)
	{
		return null;
	}

	public static TutorialModel getDEFEATCOMPLETE2Model(DEFEATCOMPLETE2STEP step)
	{
		return null;
	}

	public static TutorialModel getTRAININGModel(TRAININGSTEP step)
	{
		return null;
	}

	public static TutorialModel getEQUIPMENTModel(EQUIPMENTSTEP step)
	{
		return null;
	}

	public static TutorialModel getGUIDEModel(GUIDESTEP step)
	{
		return null;
	}
}
