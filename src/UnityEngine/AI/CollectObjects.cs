/*
 * Declares three options, All, Volume and Children, inside the UnityEngine.AI namespace.
 */
namespace UnityEngine.AI
{
    public enum CollectObjects
    {
        All,
        Volume,
        Children,
    }
}
