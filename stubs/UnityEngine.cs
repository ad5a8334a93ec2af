// Stand-in for the engine's namespace UnityEngine. ChannelBase imports it and uses nothing of it;
// the engine itself is not part of this project.
namespace UnityEngine
{
}
