// Stand-in for the in-app billing plug-in's namespace (OnePF): Gameplay has the using and calls nothing in it.
namespace OnePF
{
}
