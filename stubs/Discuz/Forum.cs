// Stand-in for Discuz.Forum, the Discuz!NT forum that the shop can be joined to (a host program, not rebuilt).
// WebUtils.UseBBS() answers "0", so the shop runs without the forum; the members its pages call are added here
// as those pages come into the build.
namespace Discuz.Forum
{
}
