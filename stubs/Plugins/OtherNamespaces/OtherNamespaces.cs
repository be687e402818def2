// Namespaces that using lines in src/ name, whose package is not known and from which nothing is used: declared so that those lines compile.
namespace SBS {
	internal static class NamespaceMarker {
	}
}
namespace PN {
	internal static class NamespaceMarker {
	}
}
namespace LegacyWOS {
	internal static class NamespaceMarker {
	}
}
namespace WOSDataTable {
	internal static class NamespaceMarker {
	}
}
namespace WOSBattleInterface {
	internal static class NamespaceMarker {
	}
}
namespace AssemblyCSharp {
	internal static class NamespaceMarker {
	}
}
namespace StructureLibrary {
	internal static class NamespaceMarker {
	}
}
namespace UnitSystemBasicAPI {
	internal static class NamespaceMarker {
	}
}
namespace PelrobexLibrary {
	internal static class NamespaceMarker {
	}
}
namespace GodJailBattleModels {
	internal static class NamespaceMarker {
	}
}
namespace CommonValues {
	internal static class NamespaceMarker {
	}
}
namespace CommonStruct {
	internal static class NamespaceMarker {
	}
}
namespace Battle {
	internal static class NamespaceMarker {
	}
}
namespace sh {
	internal static class NamespaceMarker {
	}
}
namespace plugins {
	internal static class NamespaceMarker {
	}
}
namespace WingsNetwork {
	internal static class NamespaceMarker {
	}
}
namespace WINGS.SkyWar.DataModel {
	internal static class NamespaceMarker {
	}
}
