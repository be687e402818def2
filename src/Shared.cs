// The namespaces of the game's shared server-protocol library that the personal raid screens import; none of
// their types is used, so the namespaces stand empty.
namespace Shared.Battle
{
}
namespace Shared.BattleData
{
}
namespace Shared.GamePlayData
{
}
namespace Shared.PVPData
{
}
namespace Shared.Sound
{
}
namespace Shared.eCharProperty
{
}
namespace Shared.eGamePlayType
{
}
namespace Shared.eReferee
{
}
namespace Shared.eResultCode
{
}
namespace Shared.eTutorialData
{
}
namespace Shared.eUnit
{
}
namespace Shared.eValue
{
}
namespace Shared.raid
{
}
