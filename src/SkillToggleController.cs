/*
 * Empty skill controller subtype; all behavior comes from SkillController.
 */
using UnityEngine;
using Beebyte.Obfuscator;

public class SkillToggleController : SkillController
{
}
