// Stand-in for the Beebyte obfuscator's attributes: they mark what the obfuscator leaves alone, and do nothing in this build.
using System;

namespace Beebyte.Obfuscator {
	[AttributeUsage(AttributeTargets.All)]
	public class SkipAttribute : Attribute {
	}

	[AttributeUsage(AttributeTargets.All)]
	public class SkipRenameAttribute : Attribute {
	}
}
