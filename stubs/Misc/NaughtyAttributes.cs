// Stand-in for the NaughtyAttributes package: the game's settings files import the namespace but use none
// of its attributes, so the namespace holds nothing public.
namespace NaughtyAttributes
{
    internal static class NaughtyAttributesPackage
    {
    }
}
